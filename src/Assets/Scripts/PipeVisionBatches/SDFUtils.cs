/// <summary>
/// A static class that declares no members.
/// </summary>
public static class SDFUtils
{
}
