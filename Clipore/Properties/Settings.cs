/*
 * User-scoped settings stored through ApplicationSettingsBase: the theme name, a custom theme
 * string, the history cap index, the cleanup mode and a boolean flag. All code shares the single
 * Default instance, and each property reads or writes the base indexer under its own name.
 */
using System.Configuration;

namespace Clipore.Properties
{
    /// <summary>
    /// 用户设置：主题、自定义主题、清理设置与收藏夹复制后关闭
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access to it is synchronized across threads.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("蓝海")]
        public string Theme
        {
            get { return (string)this["Theme"]; }
            set { this["Theme"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CustomTheme
        {
            get { return (string)this["CustomTheme"]; }
            set { this["CustomTheme"] = value; }
        }

        //记录上限的序号：0-100 … 5-600
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int CWC
        {
            // MainWindow.SaveHistory turns this into a cap of (CWC + 1) * 100, so the default of 0
            // means 100 entries.
            get { return (int)this["CWC"]; }
            set { this["CWC"] = value; }
        }

        //清理方式：0-清理最早的记录 1-清理全部记录
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int CWC_Control
        {
            // SaveHistory trims only when this is 0 and clears the whole history for any other
            // value.
            get { return (int)this["CWC_Control"]; }
            set { this["CWC_Control"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CopyQuit
        {
            get { return (bool)this["CopyQuit"]; }
            set { this["CopyQuit"] = value; }
        }
    }
}
