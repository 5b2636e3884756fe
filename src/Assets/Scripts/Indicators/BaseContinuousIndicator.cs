/*
 * Shows a fraction as lit steps: the fraction is clamped to 0–1, multiplied by the child count and
 * rounded to the step count that BaseStepIndicator shows.
 */
using System;

public class BaseContinuousIndicator : BaseStepIndicator
{
    public void SetState(float fraction)
    {
        base.SetState((int)Math.Round(Math.Clamp(fraction, 0f, 1f) * transform.childCount));
    }
}
