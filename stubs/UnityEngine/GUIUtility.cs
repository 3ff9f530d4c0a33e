// Stand-in for Unity's UnityEngine.GUIUtility: only the clipboard, kept in memory (there is no
// system clipboard to reach here).
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }
}
