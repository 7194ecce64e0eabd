namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.IO;
    public static class Paths
    {
        /// <summary>
        /// Combines the executing folder with Plugins again on every read.
        /// </summary>
        public static string PluginsDirectory => Path.Combine(Const.EXECUTING_FOLDER, "Plugins");
    }
}
