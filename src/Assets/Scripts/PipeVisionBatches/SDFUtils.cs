/// <summary>Signed-distance helpers of pipe vision; PipeVision imports it and uses none yet.</summary>
public static class SDFUtils
{
}
