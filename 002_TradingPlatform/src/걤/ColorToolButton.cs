/*
 * Base for the toolbar's color buttons: each subclass supplies a Color whose getter reads the
 * selected drawing and whose protected setter writes it back. Draw paints the current Color as a
 * swatch over the base icon. ProcessAction opens a color-picker plugin and hands it
 * OnColorSelected as an Action<Color>, so a color passed back reaches the subclass's setter.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;
using TradingPlatform.PresentationLayer.Renderers.Chart;
namespace 걤 {
    internal abstract class ColorToolButton: ToolButtonWithCommand, TradingPlatform.PresentationLayer.Renderers.Chart.Internals.IColorProvider {
        private const int ColorBoxSize = 11;
        private const string ColorIcon = "\uE952";

        public abstract Color Color { get; protected set; }

        protected override string TooltipKey => loc.key(j.ll.걢갾());

        protected override string DefaultImage => j.ll.걢걎();

        public override void Draw(Graphics gr, Rectangle rect, bool isHovered) {
            base.Draw(gr, rect, isHovered);
            using SolidBrush brush = new SolidBrush(Color);
            // The swatch is an 11×11 square offset 9 right and 10 down from the button's corner;
            // for a rect at (100, 50) it covers x 109–119 and y 60–70.
            gr.FillRectangle(brush, new Rectangle(rect.Location.X + 9, rect.Location.Y + 10, ColorBoxSize, ColorBoxSize));
        }

        public override void ProcessAction() {
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin {
                Name = j.ll.겕겲(),
                Parameters = new PluginParameters()
                            .Add(j.ll.걼겓(), new Action<Color>(OnColorSelected))
                            .Add(j.ll.걉(), Color)
                            .Add(j.ll.겵(), Renderer.GetPopupLocation(new Size(240, 330), Renderer.Chart))
            });
        }

        private void OnColorSelected(Color color) {
            Color = color;
        }
    }
}
