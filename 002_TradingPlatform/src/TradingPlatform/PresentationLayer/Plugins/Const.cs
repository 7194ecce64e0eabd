namespace TradingPlatform.PresentationLayer.Plugins
{
    using System;
    using System.IO;
    public static class Const
    {
        /// <summary>
        /// The folder that holds the running program's files.
        /// </summary>
        public static readonly string EXECUTING_FOLDER = Path.GetDirectoryName(typeof(Const).Assembly.Location) ?? AppDomain.CurrentDomain.BaseDirectory;
    }
}
