/*
 * A chart button that, on click, asks SettingItemFactory for a setting item and, for integer or
 * double items, lists eleven evenly spaced values from Minimum to Maximum in a native context
 * menu. Choosing an entry raises the private valueChanged event with the value boxed as int or
 * double. Handlers can join only through AddValueChangedHandler. The menu goes to Chart, or to the
 * event's chart when Chart is null. A null factory or another item type shows no menu, but
 * base.OnClick still runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A button that shows a number; a click opens a menu of values from the range of the setting
    /// item its factory gives, and the chosen value goes to the value-changed handlers.
    /// </summary>
    public class UINumericLabel : UIButton
    {
        private const int Steps = 10;

        private event Action<object> valueChanged;

        public Func<SettingItem> SettingItemFactory { get; set; }

        /// <summary>
        /// Chart that shows the values' menu.
        /// </summary>
        public Chart Chart { get; set; }

        public void AddValueChangedHandler(Action<object> handler)
        {
            this.valueChanged += handler;
        }

        protected override void OnClick(ChartMouseNativeEventArgs e)
        {
            var items = new List<NativeMenuItem>();
            switch (this.SettingItemFactory?.Invoke())
            {
                case SettingItemInteger integer:
                    for (int i = 0; i <= Steps; i++)
                    {
                        // The span is computed in double, so Maximum minus Minimum cannot overflow
                        // int. For example, Minimum 0 and Maximum 5 give 0, 0, 1, 2, 2, 2, 3, 4,
                        // 4, 4, 5, because Math.Round rounds halves to even. The values run in one
                        // direction, so comparing each with the last item added leaves 0 to 5 once
                        // each.
                        int value = integer.Minimum + (int)Math.Round((integer.Maximum - (double)integer.Minimum) * i / Steps);
                        if (items.Count == 0 || !Equals(items[items.Count - 1].Tag, value))
                            items.Add(this.CreateItem(value.ToString(CultureInfo.CurrentCulture), value));
                    }
                    break;
                case SettingItemDouble number:
                    for (int i = 0; i <= Steps; i++)
                    {
                        double value = Math.Round(number.Minimum + (number.Maximum - number.Minimum) * i / Steps, number.DecimalPlaces);
                        items.Add(this.CreateItem(value.ToString(CultureInfo.CurrentCulture), value));
                    }
                    break;
            }

            if (items.Count > 0)
                this.ShowMenu(this.Chart ?? e.Chart as Chart, new NativeContextMenu(items.ToArray()));
            base.OnClick(e);
        }

        private NativeMenuItem CreateItem(string text, object value)
        {
            return new NativeMenuItem
            {
                Text = text,
                Tag = value,
                Action = _ => this.valueChanged?.Invoke(value)
            };
        }
    }
}
