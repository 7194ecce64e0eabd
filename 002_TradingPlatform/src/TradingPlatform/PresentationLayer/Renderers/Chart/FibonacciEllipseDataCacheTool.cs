/*
 * A two-point Fibonacci ellipse tool with a format for level labels and a label position. Settings
 * adds a "Format" selector named "Value" to the base settings, and the setter reads it back into
 * dataFormat. The outline pen is created on first use and then reused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Fibonacci ellipses: ellipses around the first point at the levels of the distance to the second.
    /// </summary>
    public class FibonacciEllipseDataCacheTool : BaseFibonacciDataCacheTool
    {
        /// <summary>
        /// The numbers are what the selector stores. Renumbering them changes how saved settings
        /// are read back.
        /// </summary>
        public enum DataFormat
        {
            None = 0,
            Percent = 1,
            Degree = 2
        }

        public override DrawingType Type => DrawingType.FiboEllipse;

        public DataFormat dataFormat = DataFormat.Percent;

        public ArcBilletlocation billetLocation = ArcBilletlocation.fixedTop;

        private Pen techicalPen;

        /// <summary>
        /// Wide invisible pen used to hit-test the ellipses' outlines.
        /// </summary>
        public Pen TechicalPen => this.techicalPen ??= new Pen(Color.Black, 10);

        public FibonacciEllipseDataCacheTool()
        {
            InitPoints(2);
        }

        protected override void InitBlock()
        {
            base.InitBlock();
            InitFibLines(this.FibonacciLevels);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;

        public override IList<SettingItem> Settings
        {
            get
            {
                // The base list comes first, and the format selector is appended last.
                var list = base.Settings;
                var format = new List<SelectItem>
                {
                    new SelectItem(loc._("None"), (int)DataFormat.None),
                    new SelectItem(loc._("Percent"), (int)DataFormat.Percent),
                    new SelectItem(loc._("Angle"), (int)DataFormat.Degree)
                };
                // The current format is preselected. Degree is shown with the caption "Angle".
                list.Add(new SettingItemSelectorLocalized("Value", format.GetItemByValue((int)this.dataFormat), format, 5) { Text = loc._("Format") });
                return list;
            }
            set
            {
                base.Settings = value;
                // The base settings are applied first. If "Value" is missing or does not hold a
                // SelectItem, dataFormat keeps its value. Picking "Angle" stores 2, which casts to
                // Degree.
                if (new SettingsHolder(value).TryGetValue("Value", out SettingItem formatSetting) && formatSetting.Value is SelectItem selected)
                    this.dataFormat = (DataFormat)selected.Value;
            }
        }
    }
}
