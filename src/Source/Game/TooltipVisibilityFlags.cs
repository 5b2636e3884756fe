/*
 * Bit flags that choose the views in which a tooltip shows: normal, pipe.
 */
using System;

[Flags]
public enum TooltipVisibilityFlags
{
    Normal = 1,
    PipeView = 2,
}
