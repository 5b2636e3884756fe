// Stand-in for Unity packages, written for this project: not Unity. Visual Scripting's string helper; DOTween's namespace.
namespace Unity.VisualScripting
{
    public static class StringUtility
    {
        public static string FirstCharacterToUpper(this string s) => string.IsNullOrEmpty(s) ? s : char.ToUpperInvariant(s[0]) + s.Substring(1);
    }
}

namespace DG.Tweening
{
    /// <summary>Only gives the namespace that the game imports a type: nothing in it is used.</summary>
    public static class DOTween { }
}
