/*
 * Save-file dialog, shown either plainly or with a filter and a file name.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ISaveFileDialogNative
    {
        string Show();

		string Show(string filter, string FileName);
    }
}
