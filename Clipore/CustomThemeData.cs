/*
 * Holds the currently loaded custom theme as nine process-wide static strings. There is no logic
 * here, so each value stays null until other code assigns it.
 */
namespace Clipore
{
    /// <summary>
    /// 当前读取的自定义主题数据
    /// </summary>
    static class CustomThemeData
    {
        public static string ThemeBrush;
        public static string ThemeBackground;
        public static string ThemeFont;
        public static string ThemeFontHistory;
        public static string SelectionColor;
        public static string SelectedColor;
        public static string BackgroundImageTop;
        public static string BackgroundImageInside;
        public static string BackgroundImageMinMode;
    }
}
