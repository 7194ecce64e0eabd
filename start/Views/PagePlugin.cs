using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.Start
{
    /// <summary>
    /// A plugin that draws an HTML view: its window's page (the stand-in browser) holds what it shows.
    /// It opens at the position it is given, if any, with its default size.
    /// </summary>
    internal abstract class PagePlugin : Plugin
    {
        protected IHtmlBindable Page => this.Window.Browser;

        public override void Populate(PluginParameters args = null)
        {
            base.Populate(args);
            Point? position = args?.Values.OfType<Point>().Cast<Point?>().FirstOrDefault();
            var bounds = new Rectangle(position ?? Point.Empty, this.DefaultSize);
            if (position.HasValue)
            {
                // Kept on the screen, as a popup near the screen's edge opens towards its middle.
                Rectangle screen = System.Windows.Forms.Screen.FromPoint(position.Value).WorkingArea;
                bounds.X = Math.Max(screen.Left, Math.Min(bounds.X, screen.Right - bounds.Width));
                bounds.Y = Math.Max(screen.Top, Math.Min(bounds.Y, screen.Bottom - bounds.Height));
            }
            this.Window.RestoreBoundsNative = bounds;
        }

        /// <summary>
        /// The first parameter of the given type, whatever its key (the openers name their keys
        /// differently, some with hidden strings).
        /// </summary>
        protected static T Find<T>(PluginParameters args) where T : class => args?.Values.OfType<T>().FirstOrDefault();

        /// <summary>
        /// An element of the page with the text that runs the action on a click.
        /// </summary>
        protected void AddButton(string id, string text, Action action)
        {
            this.Page.UpdateHtml(id, HtmlAction.SetInnerHtml, text);
            this.Page.AddEventHandler(id, HtmlEvent.Click, (e, a) => action());
        }
    }
}
