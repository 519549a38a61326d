/*
 * Shared Color32 values (red, green, blue, alpha bytes) and ColorBlock presets for buttons. The
 * correct and wrong presets use one colour in every state, so a disabled button keeps showing its
 * result; the neutral preset is gray when normal or disabled and blue when highlighted or pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ProgramColors
{
    public static Color32 blueButtonColor = new Color32(70, 113, 168,255);
    public static Color32 grayButtonColor = new Color32(106, 100,94,255);
    /// <summary>
    /// Alpha 0 makes this fully transparent.
    /// </summary>
    public static Color32 fullTransparent = new Color32(0, 0, 0, 0);
    public static Color32 wrongColor = new Color32(199,17,46,255);
    public static Color32 correctColor = new Color32(25,149,59,255);
    public static Color32 White = new Color32(255,255,255,255);
    public static Color32 LineWhiteColor = new Color32(255, 255, 255, 255);
    public static Color32 redColor = new Color32(199, 17, 46, 255);
    public static Color32 greenColor = new Color32(25, 149, 59, 255);
    public static Color32 yellowColor = new Color32(255, 255, 0, 255);
    /// <summary>
    /// Static fields initialize in textual order, so correctColor, wrongColor and the button
    /// colours are already set when these blocks read them.
    /// </summary>
    public static ColorBlock ButtonCorrect = new ColorBlock
    {
        colorMultiplier = 1,
        normalColor = correctColor,
        highlightedColor = correctColor,
        pressedColor = correctColor,
        disabledColor = correctColor
    };
    public static ColorBlock ButtonWrong = new ColorBlock
    {
        colorMultiplier = 1,
        normalColor = wrongColor,
        highlightedColor = wrongColor,
        pressedColor = wrongColor,
        disabledColor = wrongColor
    };
    public static ColorBlock ButtonNeutral = new ColorBlock
    {
        colorMultiplier = 1,
        normalColor = grayButtonColor,
        highlightedColor = blueButtonColor,
        pressedColor = blueButtonColor,
        disabledColor = grayButtonColor
    };
}
