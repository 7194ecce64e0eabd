/*
 * Open-file dialog with a plain Show and a Show that takes filter, extensions, file name and start
 * folder; both return a string.
 */
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IOpenFileDialogNative
    {
        string Show();

        string Show(string filter, List<string> extensions, string fileName, string initialDirectory);
    }
}
