/// <summary>
/// Kinds of level connection; Door is the only member and the default.
/// </summary>
public enum LevelConnectionType
{
    Door,
}
