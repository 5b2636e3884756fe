using System;

/// <summary>Shows a 0..1 fill as the nearest number of its children switched on.</summary>
public class BaseContinuousIndicator : BaseStepIndicator
{
    public void SetState(float fraction)
    {
        base.SetState((int)Math.Round(Math.Clamp(fraction, 0f, 1f) * transform.childCount));
    }
}
