using UnityEngine;

public static class ColorUtils
{
    /// <summary>
    /// 0xRRGGBB to a colour: 0xFCE864 gives (0.99, 0.91, 0.39).
    /// </summary>
    public static Color HexToColor(int hex, float alpha = 1f)
    {
        return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, alpha);
    }

    public static Color SetAlpha(Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    /// <summary>
    /// "RRGGBB", alpha dropped, as rich text colour tags take it.
    /// </summary>
    public static string ColorToHex(Color color)
    {
        return ColorUtility.ToHtmlStringRGB(color);
    }
}
