// Stand-in for TextMesh Pro: the game's files only import the TMPro namespace (no TMPro type is used).
namespace TMPro
{
    public static class TMP_Settings
    {
    }
}
