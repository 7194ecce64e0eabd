using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The colour picker that a colour field opens: the colour it is given as text (#rrggbb, or a
    /// colour's name); the colour typed there goes back through the callback it is given.
    /// </summary>
    internal sealed class ColorPickerPlugin : PagePlugin
    {
        private TextBoxViewController text;

        public override Size DefaultSize => new Size(300, 240);

        public override void Populate(PluginParameters args = null)
        {
            base.Populate(args);
            var callback = Find<Action<Color>>(args);
            Color color = args?.Values.OfType<Color>().FirstOrDefault() ?? Color.Empty;
            this.text = new TextBoxViewController(this.Page, "color");
            this.text.Initialize();
            this.text.Label = loc._("Colour (#rrggbb or name)");
            string shown = this.text.Text = color.IsEmpty ? string.Empty : ColorTranslator.ToHtml(Color.FromArgb(color.ToArgb()));
            bool restoring = false;
            this.text.ValueChanged += sender =>
            {
                if (restoring)
                    return;
                Color picked;
                try
                {
                    picked = ColorTranslator.FromHtml(this.text.Text.Trim());
                }
                catch (Exception)
                {
                    this.text.SetError(loc._("Not a colour"));
                    return;
                }
                callback?.Invoke(Color.FromArgb(color.IsEmpty ? 255 : color.A, picked));
                this.Window.Close(PluginClosingContext.User);
            };
            // As a number box does: on blur a text that is not a colour gives way to the setting's colour.
            this.Page.AddEventHandler("color.Value", HtmlEvent.Blur, (id, a) =>
            {
                if (string.IsNullOrEmpty(this.text.Error))
                    return;
                restoring = true;
                this.text.Text = shown;
                restoring = false;
                this.text.SetError(string.Empty);
            });
        }

        public override void Dispose()
        {
            this.text?.Dispose();
            base.Dispose();
        }
    }
}
