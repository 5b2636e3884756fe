using System;

[Flags]
public enum TooltipVisibilityFlags
{
    None = 0,
    Normal = 1,
    PipeView = 2,
}
