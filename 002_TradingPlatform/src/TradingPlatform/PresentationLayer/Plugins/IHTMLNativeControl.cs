namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.IO;
    /// <summary>
    /// The page that a plugin's window shows: it loads the plugin's HTML and resources and is the
    /// IHtmlBindable that the view controllers fill.
    /// </summary>
    public interface IHTMLNativeControl : IHtmlBindable
    {
        /// <summary>
        /// True while an element of the page has the keyboard focus.
        /// </summary>
        bool FocusedNative { get; }

        void LoadHTML(string templatePath, string html = null, string pluginFolderName = null);

        void RegisterResource(string path, Stream stream);

        void Redraw();
    }
}
