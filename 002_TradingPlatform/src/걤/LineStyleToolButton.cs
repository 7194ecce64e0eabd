/*
 * A toolbar button with a dropdown of five line styles for the selected drawing. GetItems turns
 * the string-to-style table into menu items, and IsSelected marks the item matching the tool's
 * current Style. Changed writes the chosen style back as a LineOptions record that keeps the
 * tool's Color and Width. IsContextMenuExpanded is a plain stored flag, and the button is hidden
 * for twelve drawing types.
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
    internal class LineStyleToolButton: ToolButtonWithCommand, IComparer<object>, ToolButtonWithContext {
        private const string LineStyleIcon = "\uE954";

        private readonly Dictionary<string, LineStyle> _styles = new Dictionary<string, LineStyle> {
            { j.ll.걢걡(), LineStyle.Solid },
            { j.ll.걢걯(), LineStyle.Dash },
            { j.ll.걢겚(), LineStyle.Dot },
            { j.ll.걢겥(), LineStyle.DashDot },
            { j.ll.걉걤(), LineStyle.DashDotDot },
        };

        private bool _isContextMenuExpanded = false;

        protected override string TooltipKey => _thisTooltip;

        protected override string DefaultImage => j.ll.걢겲();

        public override bool IsVisible {
            get {
                DrawingType type = ToolView.dataCacheTool.Type;
                // This is the same exclusion list as LineWidthToolButton plus EllipseAndRectangle,
                // so that shape keeps a width control but not a style control.
                return !(type == DrawingType.HorizontalLine || type == DrawingType.SpeedFanVertical || type == DrawingType.VerticalLine || type == DrawingType.SpeedArc || type == DrawingType.SpeedFan || type == DrawingType.SpeedLine || type == DrawingType.FibRetracement || type == DrawingType.FibExtension || type == DrawingType.FibLine || type == DrawingType.TotalView || type == DrawingType.HighlightSession || type == DrawingType.EllipseAndRectangle);
            }
        }

        public bool IsContextMenuExpanded {
            get => _isContextMenuExpanded;
            set => _isContextMenuExpanded = value;
        }

        public IEnumerable<DrawingToolTypeItem> GetItems() =>
                        _styles.Select(x => new DrawingToolTypeItem(x.Key, x.Value));

        /// <summary>
        /// k is cast to LineStyle, so it must hold a boxed style value such as an item's Value.
        /// </summary>
        public virtual void Changed(object k) {
            UpdateSetting(j.ll.걤걹(), new LineOptions {
                Color = ToolView.dataCacheTool.Color,
                LineStyle = (LineStyle) k,
                Width = ToolView.dataCacheTool.Width,
                WithCheckBox = false
            });
        }

        public bool IsSelected(DrawingToolTypeItem k) =>
                        ToolView.dataCacheTool.Style == (LineStyle) k.Value;

        /// <summary>
        /// Orders by the ordinal text of each argument; for LineStyle values that gives Dash,
        /// DashDot, DashDotDot, Dot, Solid.
        /// </summary>
        public int Compare(object x, object y) =>
                        string.CompareOrdinal(Convert.ToString(x), Convert.ToString(y));

        private readonly string _thisTooltip = loc.key(j.ll.걢걾());
    }
}
