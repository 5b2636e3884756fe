/*
 * Builds a grid maze with a seeded depth-first walk, prints it to the console, then opens extra
 * walls so the maze has loops. Each cell stores only its right and bottom walls, so setOpen and
 * getOpen turn Left and Up into the flags of the neighbouring cell. generate must run before draw,
 * getOpen, width or height, because they all read the map it allocates.
 */
using System;
using System.Runtime.CompilerServices;

public class LevelGeneratorSystem
{
    private UnManagedArray2D<Cell> map;

    public int width => map.width;
    public int height => map.height;

    public unsafe void generate(int width, int height)
    {
        map = new UnManagedArray2D<Cell>(width,height);
        // Zeroing leaves every cell unvisited and every wall closed before the walk starts.
        map.zeroMemory();

        // A fixed seed makes each call with the same size produce the same maze.
        var random = new Random(12345);
        // The recursion goes as deep as the longest path of the walk, which can be up to one frame
        // per cell.
        void run(int x, int y)
        {
            var directions = new Direction[] { Direction.Up, Direction.Down, Direction.Left, Direction.Right };
            map.get(x,y)->visited = true;
            SUtil.shuffle(directions, random);
            foreach (var direction in directions)
            {
                var x2 = x;
                var y2 = y;
                switch (direction) {
                    case Direction.Up:
                        y2--;
                        break;
                    case Direction.Down:
                        y2++;
                        break;
                    case Direction.Right:
                        x2++;
                        break;
                    case Direction.Left:
                        x2--;
                        break;
                }
                // Opening the wall before recursing carves the passage. Because visited cells are
                // skipped, each cell is entered once, so the carved passages form a tree with no
                // loops.
                if(this.map.isPointValid(x2, y2) && !this.map.get(x2, y2)->visited)
                {
                    setOpen(x, y, direction, true);
                    run(x2, y2);
                }
            }
        }
        run(0,0);

        draw();

        var removeRandomWallCount = 0;
        // The last row and column are skipped because their bottom and right walls are the outer
        // border. For example, a 10x10 grid checks only 9x9 cells.
        for(int y = 0;y<map.height-1;y++)
        {
            for(int x = 0;x<map.width-1;x++)
            {
                Cell* currentCell = map.get(x,y);
                if(!currentCell->openBottom)
                {
                    removeRandomWallCount++;
                }
                if(!currentCell->openRight)
                {
                    removeRandomWallCount++;
                }
            }
        }

        // About 30% of the closed inner walls are removed. For example, 100 closed walls gives a
        // cycleCount of 30.
        int cycleCount = (int)((float)removeRandomWallCount*0.3f);
        // i grows only when a wall is actually opened; picking a wall that is already open
        // retries. Next(width - 1) keeps x off the last column, so the border never opens.
        for(int i=0;i<cycleCount;)
        {
            var x = random.Next(map.width - 1);
            var y = random.Next(map.height - 1);
            var direction = random.Next(2);
            var cell = map.get(x,y);
            if(direction == 0)
            {
                if(cell->openRight)
                {
                    continue; // try again
                }
                else
                {
                    cell->openRight = true;
                }
            }
            else
            {
                if(cell->openBottom)
                {
                    continue; // try again
                }
                else
                {
                    cell->openBottom = true;
                }
            }
            i++;
        }
    }

    /// <summary>
    /// Left and Up throw at the edge because no neighbour cell exists to hold that wall.
    /// </summary>
    private unsafe void setOpen(int x, int y, Direction direction, bool value)
    {
        switch (direction) {
            case Direction.Right:
                map.get(x,y)->openRight = value;
                break;
            case Direction.Down:
                map.get(x,y)->openBottom = value;
                break;
            case Direction.Left:
                if(!map.isPointValid(x-1, y)){
                    throw new Exception();
                }
                map.get(x-1,y)->openRight = value;
                break;
            case Direction.Up:
                if(!map.isPointValid(x, y-1)){
                    throw new Exception();
                }
                map.get(x,y-1)->openBottom = value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each cell prints as two text rows: first a space and then its right wall, then its bottom
    /// wall and then a corner '#'.
    /// </summary>
    public unsafe void draw()
    {
        for(int y = 0;y<map.height;y++)
        {
            for(int x = 0;x<map.width;x++)
            {
                Console.Write(' ');
                Console.Write(map.get(x,y)->openRight ? ' ' : '#');
            }
            Console.WriteLine();

            for(int x = 0;x<map.width;x++)
            {
                Console.Write( map.get(x,y)->openBottom ? ' ' : '#');
                Console.Write('#');

            }
            Console.WriteLine();
        }
        Console.WriteLine();
    }

    /// <summary>
    /// Left and Up off the grid report false, while Right and Down at the edge read the cell's own
    /// flag.
    /// </summary>
    public unsafe bool getOpen(int x, int y, Direction direction) {
        switch (direction) {
            case Direction.Right:
                return map.get(x,y)->openRight;
            case Direction.Down:
                return map.get(x,y)->openBottom;
            case Direction.Left:
                if(!map.isPointValid(x-1, y)) {
                    return false;
                }
                return map.get(x-1,y)->openRight;
            case Direction.Up:
                if(!map.isPointValid(x, y-1)) {
                    return false;
                }
                return map.get(x,y-1)->openBottom;
        }
        // Reached only for a direction value outside the four handled cases.
        throw new System.Exception();
    }
}
