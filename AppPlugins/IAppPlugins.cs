using System.Windows;

namespace AppPlugins
{
    /// <summary>
    /// 是否将插件处理后的剪贴数据保存到软件
    /// </summary>
    public enum AppSaveResult
    {
        /// <summary>
        /// SAVE keeps the clipboard data that PluginFunc returns, and DONTSAVE discards it. The
        /// plugin reports its choice through the ref parameter.
        /// </summary>
        SAVE,
        DONTSAVE
    }

    /// <summary>
    /// Clipore插件接口，插件以Plugins\插件名\PluginFunc.dll的形式放置
    /// </summary>
    public interface IAppPlugins
    {
        /// <summary>
        /// 初始化插件
        /// </summary>
        /// <param name="PluginPath">PluginFunc.dll的完整路径</param>
        void InitializePlugin(string PluginPath);

        /// <summary>
        /// 处理剪贴数据，返回处理后的剪贴数据
        /// </summary>
        string PluginFunc(string ClipboardResult, ref AppSaveResult appSaveResult);

        /// <summary>
        /// 插件设置窗口
        /// </summary>
        Window PluginSettingWindow();
    }
}
