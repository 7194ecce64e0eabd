/*
 * Shows a color swatch with a label and text. The user changes the color either through a nested
 * clear button, which sets Color.Empty, or by opening a picker plugin placed under the control.
 * The picker receives the current color and a callback, OnColorSelected, that writes the chosen
 * color back through the Color setter. Every change repaints the swatch as an rgba-style CSS value
 * and calls OnValueChanged. The clear button is created in the constructor and is initialized,
 * populated, subscribed and disposed together with this controller.
 */
using System;
using System.Drawing;
using System.Globalization;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class ColorPickerViewController : ViewController
    {
        private string label;
        private string text;
        private Color color;
        private readonly string pickerElementId;
        private readonly string textId;
        private readonly string colorId;
        private readonly string pickerButtonId;
        private ButtonViewController clearButton;
        /// <summary>
        /// Shared formatter for the alpha text, set up once in the static constructor with the
        /// decimal separator from j.ll.겭().
        /// </summary>
        private static readonly NumberFormatInfo numberFormat;

        public string Label
        {
            get => label;
            set
            {
                if (label == value)
                    return;
                label = value;
                BindedObject.UpdateHtml(LabelId, HtmlAction.SetInnerHtml, label);
            }
        }

        public string Text
        {
            get => text;
            set
            {
                if (text == value)
                    return;
                text = value;
                BindedObject.UpdateHtml(textId, HtmlAction.SetInnerHtml, text);
            }
        }

        public Color Color
        {
            get => color;
            set
            {
                // System.Drawing.Color equality compares more than the ARGB value, so Color.Red
                // and Color.FromArgb(255, 0, 0) count as different and trigger a repaint.
                if (color == value)
                    return;
                color = value;
                Color_Changed();
                OnValueChanged(null);
            }
        }

        protected override string MainElementId => pickerElementId;

        public ColorPickerViewController(IHtmlBindable bindedObject, string elementId)
          : base(bindedObject, elementId)
        {
            pickerElementId = ElementId + j.ll.겕걪();
            textId = ElementId + j.ll.겕걭();
            colorId = ElementId + j.ll.겕걹();
            pickerButtonId = ElementId + j.ll.겕겂();
            // The clear button gets its own element id derived from ElementId and shares this
            // controller's binding host.
            clearButton = new ButtonViewController(bindedObject, ElementId + j.ll.겕게());
        }

        static ColorPickerViewController()
        {
            NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
            numberFormatInfo.NumberDecimalSeparator = j.ll.겭();
            numberFormat = numberFormatInfo;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            clearButton.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            clearButton.Populate();
            // Populate resets Text to the string from j.ll.걤걃() and repaints the swatch from the
            // current Color, even if Color has not changed.
            Text = j.ll.걤걃();
            Color_Changed();
        }

        protected override void SubscribeEvents()
        {
            // The clear button reports through its Click event, while the picker button is a DOM
            // element handled directly.
            clearButton.Click += OnClearClick;
            BindedObject.AddEventHandler(pickerButtonId, j.ll.겕걵(), OnPickerClick, true);
        }

        protected override void UnsubscribeEvents()
        {
            clearButton.Click -= OnClearClick;
            BindedObject.RemoveEventHandler(pickerButtonId, j.ll.겕걵(), OnPickerClick);
        }

        protected override void UpdateEnability()
        {
            IHtmlBindable html = BindedObject;
            string mainElementId = MainElementId;
            HtmlAction action = Enabled ? HtmlAction.RemoveClass : HtmlAction.AddClass;
            string str = j.ll.겕걥();
            html.UpdateHtml(mainElementId, action, str);
        }

        private void OnClearClick(object a, EventArgs b)
        {
            if (!Enabled)
                return;
            // Color.Empty has every component at 0, so the swatch is repainted with red, green and
            // blue at 0 and alpha text "0".
            Color = Color.Empty;
        }

        private void OnPickerClick(string a, object b)
        {
            if (!Enabled)
                return;
            // The picker opens at the control's left edge, three pixels below its bottom; for
            // Bounds with X 100 and Bottom 40, the point is (100, 43).
            Rectangle bounds = Bounds;
            PluginParameters pluginParameters = new PluginParameters()
                .Add(j.ll.걉(), Color)
                .Add(j.ll.걼겓(), new Action<Color>(OnColorSelected))
                .Add(j.ll.겵(), new Point(bounds.X, bounds.Bottom + 3));
            // The plugin is named by the string from j.ll.겕겲(); its result comes back only through
            // the OnColorSelected callback in the parameters.
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = j.ll.겕겲(),
                Parameters = pluginParameters
            });
        }

        private void OnColorSelected(Color a)
        {
            // Goes through the Color setter, so picking the current color causes no repaint and no
            // OnValueChanged.
            Color = a;
        }

        private void Color_Changed()
        {
            IHtmlBindable bindedObject = BindedObject;
            // Alpha is scaled from 0–255 to 0–1 as a decimal, so A = 128 gives about 0.50196. It
            // is formatted with numberFormat, so the separator does not depend on the current
            // culture.
            string alpha = (Color.A / 255m).ToString(numberFormat);
            // The red, green and blue bytes are inserted as integers from 0 to 255, with strings
            // from j.ll between them, followed by the alpha text.
            string rgba = $"{j.ll.겕걾()}{Color.R}{j.ll.겕겛()}{Color.G}{j.ll.겕겛()}{Color.B}{j.ll.겕겛()}{alpha}{j.ll.걤걦()}";
            bindedObject.UpdateHtml(colorId, HtmlAction.SetBackgroundColor, rgba);
        }

        public override void Dispose()
        {
            // The clear button is disposed first, then the base.
            clearButton.Dispose();
            base.Dispose();
        }
    }
}
