/// <summary>
/// Creates and refreshes a tooltip element; the visibility flags are Normal unless an implementer
/// overrides getVisibilityFlags.
/// </summary>
public interface TooltipProvider
{
    TooltipElement createTooltip();
    void updateTooltip(TooltipElement tooltip);
    TooltipVisibilityFlags getVisibilityFlags() => TooltipVisibilityFlags.Normal;
}
