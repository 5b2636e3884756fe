/// <summary>
/// Holds player settings, here the last server address with a local default.
/// </summary>
public class Settings
{
    public string lastServerAddress = "127.0.0.1";
}
