/*
 * A toolbar button with a dropdown of six line widths, from 10 down to 1, for the selected
 * drawing. GetItems wraps each entry of the string-to-width table as a menu item, and IsSelected
 * matches an item's value against the tool's Width. Changed writes the chosen width as a
 * LineOptions record that keeps the tool's Color and Style. The button is hidden for eleven
 * drawing types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;
using TradingPlatform.PresentationLayer.Renderers.Chart;
namespace 걤 {
    internal class LineWidthToolButton: ToolButtonWithCommand, IComparer<object>, ToolButtonWithContext {
        private const string LineWidthIcon = "\uE953";

        private readonly Dictionary<string, int> _thicknesses = new Dictionary<string, int> {
            { j.ll.걢걪(), 10 },
            { j.ll.걢걭(), 8 },
            { j.ll.걢걹(), 6 },
            { j.ll.걢겂(), 4 },
            { j.ll.걢게(), 2 },
            { j.ll.걢걵(), 1 }
        };

        private bool _isContextMenuExpanded = false;

        protected override string TooltipKey => _thisTooltip;

        /// <summary>
        /// Returns null while ToolView is unset instead of reading through it.
        /// </summary>
        protected override string DefaultImage => ToolView == null ? null : j.ll.걢걌();

        public override bool IsVisible {
            get {
                DrawingType type = ToolView.dataCacheTool.Type;
                return !(type == DrawingType.HorizontalLine || type == DrawingType.SpeedFanVertical || type == DrawingType.VerticalLine || type == DrawingType.SpeedArc || type == DrawingType.SpeedFan || type == DrawingType.SpeedLine || type == DrawingType.FibRetracement || type == DrawingType.FibExtension || type == DrawingType.FibLine || type == DrawingType.TotalView || type == DrawingType.HighlightSession);
            }
        }

        public bool IsContextMenuExpanded {
            get => _isContextMenuExpanded;
            set => _isContextMenuExpanded = value;
        }

        public IEnumerable<DrawingToolTypeItem> GetItems() =>
                        _thicknesses.Select(x => new DrawingToolTypeItem(x.Key, x.Value));

        /// <summary>
        /// k is unboxed as int, so a boxed long or double here throws InvalidCastException; the
        /// widths in _thicknesses are ints.
        /// </summary>
        public virtual void Changed(object k) {
            UpdateSetting(j.ll.걤걹(), new LineOptions {
                Color = ToolView.dataCacheTool.Color,
                LineStyle = ToolView.dataCacheTool.Style,
                Width = (int) k,
                WithCheckBox = false
            });
        }

        public bool IsSelected(DrawingToolTypeItem k) =>
                        (int) k.Value == ToolView.dataCacheTool.Width;

        public int Compare(object x, object y) {
            if (x == null || y == null) {
                return -1;
            }

            // Compares the boxed widths numerically: Compare(2, 10) is negative, whereas a text
            // comparison would put "10" first.
            return ((int) x).CompareTo((int) y);
        }

        private readonly string _thisTooltip = loc.key(j.ll.걢겺());
    }
}
