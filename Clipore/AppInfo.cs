/*
 * Builds the fixed help text shown by the custom theme tool. Lines are joined with
 * Environment.NewLine, so the breaks match the running platform. The text covers each color
 * swatch, the three optional png or jpg background images, and the save, save-as and open actions.
 */
using System;

namespace Clipore
{
    class AppInfo
    {
        /// <summary>
        /// 自定义主题工具的主题说明
        /// </summary>
        public string GetCustomThemeDescription()
        {
            return "点击左边的颜色方块选择颜色：" + Environment.NewLine +
                "主题颜色 - 窗口的底色；背景颜色 - 剪贴记录区域的底色；" + Environment.NewLine +
                "字体颜色 - 标题与菜单的文字；记录字体颜色 - 剪贴记录的文字；" + Environment.NewLine +
                "悬停颜色 - 鼠标经过时的颜色；选中颜色 - 选中记录时的颜色。" + Environment.NewLine + Environment.NewLine +
                "图片（png或jpg格式，可不选）：" + Environment.NewLine +
                "外边图片 - 窗口的背景图片；里头图片 - 剪贴记录区域的背景图片；迷你图片 - 迷你模式的背景图片。" + Environment.NewLine + Environment.NewLine +
                "保存主题 - 保存到软件目录下的CustomTheme文件夹，之后可在主题设置的“自定义”中选择；" + Environment.NewLine +
                "另存主题 - 将主题保存到选择的文件夹；" + Environment.NewLine +
                "打开主题 - 打开已保存的自定义主题文件夹继续编辑。";
        }
    }
}
