/*
 * Command for opening a file: a filter, an extension list, a suggested file name and a starting
 * folder go in, and a path string comes back through callBack.
 */
using System;
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandOpenFile : ApplicationCommand
    {
        public string Filter;
        public List<string> extensions;

        public Action<string> callBack;

        public string FileName;
        public string InitialDirectory;

        public override ApplicationCommandType CommandType => ApplicationCommandType.OpenFile;
    }
}
