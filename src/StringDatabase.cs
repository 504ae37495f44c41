/// <summary>
/// Loading screen tips (shown through the translation, which keeps text it has no entry for) and
/// bot names, comma separated.
/// </summary>
public static class StringDatabase
{
    public static readonly string[] LIST_TIPS =
    {
        "Swallow small things first: the more you eat, the bigger your hole grows.",
        "A bigger hole can swallow a smaller one that is fully inside it.",
        "Keep away from bigger holes!",
        "Cars, buildings and animals give more points than people.",
        "Bigger holes move a little faster.",
    };

    public const string LIST_NAME = "Ace,Blaze,Bolt,Buddy,Captain,Cosmo,Dash,Echo,Flash,Ghost,Hunter,Jazz,King,Lucky,Max,Nova,Ninja,Orbit,Pixel,Rex,Rocket,Shadow,Sky,Spike,Storm,Titan,Viper,Whirl,Zed,Zoom";

    public const string LIST_NAME_CHINESE = "小龙,大黑,阿福,星星,小虎,飞飞,明明,豆豆";
}
