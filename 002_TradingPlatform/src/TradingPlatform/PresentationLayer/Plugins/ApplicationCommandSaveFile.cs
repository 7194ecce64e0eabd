/*
 * Command for saving a file: takes a filter and a suggested name and passes a path string back
 * through Callback.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandSaveFile : ApplicationCommand
    {
        public string Filter;
        public string FileName;

        public Action<string> Callback;

        public override ApplicationCommandType CommandType => ApplicationCommandType.SaveFile;
    }
}
