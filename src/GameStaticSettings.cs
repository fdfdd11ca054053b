/*
 * Fixed display colours and the formats that print a mod value with its sign, plain or as a
 * percent.
 */
using UnityEngine;

/// <summary>
/// Fixed settings of the game.
/// </summary>
public static class GameStaticSettings
{
    public static class UIStatics
    {
        public static readonly Color DISPLAY_SPEED_COLOR = new Color(0.95f, 0.35f, 0.2f);
        public static readonly Color DISPLAY_STABILITY_COLOR = new Color(0.25f, 0.55f, 0.95f);
        public static readonly Color DISPLAY_FUNCTION_COLOR = new Color(0.4f, 0.85f, 0.35f);

        /// <summary>
        /// The sign comes from the format, so pass the magnitude: formatting 5 with the negative
        /// format gives "-5".
        /// </summary>
        public const string MOD_VALUE_FORMAT_POSITIVE = "+{0}";
        public const string MOD_VALUE_FORMAT_NEGATIVE = "-{0}";
        public const string MOD_VALUE_FORMAT_POSITIVE_PERCENT = "+{0}%";
        public const string MOD_VALUE_FORMAT_NEGATIVE_PERCENT = "-{0}%";
    }
}
