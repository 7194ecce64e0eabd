/*
 * Extends the Fibonacci price-extension view so that levels with Ixvevio options can also draw a
 * second, extension price. After the base class draws a level, the override converts the level
 * price and the extension price to screen rows. It then draws a line at each row, a box between
 * them and two labels. IsLevelVisible lets those options hide the base level line. AppendMenu adds
 * menu items that switch the extension or base flag for every level at once.
 */
using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Represents FIbonacci extension price tool view.
    /// </summary>
    public class IxvevioFibonacciPriceExtensionToolView : FibonacciPriceExtensionToolView
    {
        /// <inheritdoc />
        public override string Title => DrawingType.FibonacciPriceExtension.GetDescription();

        public IxvevioFibonacciPriceExtensionToolView(DataCacheTool dataCacheTool) : base(dataCacheTool) { }

        /// <inheritdoc />
        protected override void DrawFibLevelAdditionalInfo(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param, FibonacciLevelOptions level)
        {
            // The base drawing for the level runs first, so the extension parts are painted over
            // it. Levels without Ixvevio options, with ShowExtension off, or with an extension
            // level of 0 get nothing more.
            base.DrawFibLevelAdditionalInfo(gr, ww, param, level);

            var mfLevel = level as IxvevioFibonacciLevelOptions;
            if (mfLevel is null || !mfLevel.ShowExtension || mfLevel.ExtensionLevel == 0)
                return;

            SolidBrush backBrush = new SolidBrush(mfLevel.ExtensionBackColor);

            Pen pen = new Pen(mfLevel.ExtensionBorderColor);

            var tool = dataCacheTool as FibonacciRetracementDataCacheTool;
            var points = dataCacheTool.Points;

            // Both levels go through the same retracement tool, so p1 is the price of the ordinary
            // level and p2 the price of the extension level.
            var p1 = tool.CalculatePriceByLevel(level.Level);
            var p2 = tool.CalculatePriceByLevel(mfLevel.ExtensionLevel);

            int y1 = 0;
            double y2 = 0;

            // Only the main window follows the chart's series scale; any other window maps the
            // prices as absolute values.
            ChartCashItemSeriesDataType type = ww.IsMainWindow ? param.EvnorixChart.cashItemSeriesSettings.DataType : ChartCashItemSeriesDataType.Absolute;

            var clientRect = ww.ClientRectangle;

            // The lines reach at most five anchor spans to the right of the left anchor and stop
            // at the window's right edge. With anchors at x = 100 and x = 140, the span is 40 and
            // rightBorder is min(300, clientRect.Right).
            var rectWidth = Math.Abs(screenPoints[1][0] - screenPoints[0][0]);

            var leftBorder = Math.Min(screenPoints[0][0], screenPoints[1][0]);
            var rightBorder = Math.Min(rectWidth * 5 + leftBorder, clientRect.Right);

            // Relative and Log modes first pass the price through the chart's matching converter
            // before mapping it to a row; any other mode leaves y1 and y2 at 0.
            switch (type)
            {
                case ChartCashItemSeriesDataType.Absolute:
                    y1 = (int)ww.PointsConverter.GetScreenY(p1);
                    y2 = (int)ww.PointsConverter.GetScreenY(p2);
                    break;

                case ChartCashItemSeriesDataType.Relative:
                    y1 = (int)ww.PointsConverter.GetScreenY(param.EvnorixChart.cashItemSeriesSettings.relativeDataConverter.Calculate(p1));
                    y2 = (int)ww.PointsConverter.GetScreenY(param.EvnorixChart.cashItemSeriesSettings.relativeDataConverter.Calculate(p2));
                    break;

                case ChartCashItemSeriesDataType.Log:
                    y1 = (int)ww.PointsConverter.GetScreenY(param.EvnorixChart.cashItemSeriesSettings.logDataConverter.Calculate(p1));
                    y2 = (int)ww.PointsConverter.GetScreenY(param.EvnorixChart.cashItemSeriesSettings.logDataConverter.Calculate(p2));
                    break;
            }

            int startX = Math.Min(screenPoints[0][0], screenPoints[1][0]);
            int endX = Math.Max(screenPoints[0][0], screenPoints[1][0]);

            // The first line is drawn at the base price y1, the second at the extension price y2.
            if (y1 > clientRect.Y && y1 < clientRect.Y + clientRect.Height)
                DrawLineWithRay(gr, ww, leftBorder, y1, rightBorder, y1, DrawingRayType.NoRay, pen, pen, false, dataCacheTool.PenHalo);

            // The extension line starts at the right anchor, where the box begins. Each line is
            // drawn only when its row lies strictly inside the window.
            if (y2 > clientRect.Y && y2 < clientRect.Y + clientRect.Height)
                DrawLineWithRay(gr, ww, endX, (int)y2, rightBorder, (int)y2, DrawingRayType.NoRay, pen, pen, false, dataCacheTool.PenHalo);

            // The box starts at the right anchor, is as wide as the anchor span, and spans from
            // the upper of the two levels down by |y2 - y1|.
            Rectangle rectangle = new Rectangle(endX, Math.Min((int)y2, y1), endX - startX, (int)Math.Abs((int)y2 - y1));

            // An empty back color skips the fill; the border is drawn in every case.
            if (!backBrush.Color.IsEmpty)
                gr.FillRectangle(backBrush, rectangle);

            gr.DrawRectangle(pen, rectangle);

            StringFormat format = new StringFormat()
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Far
            };

            var extFont = new Font("Arial", 7);

            // With far alignment, the label ends at x = endX + (endX - startX), the box's right
            // edge, and is centred 10 pixels below the base row.
            gr.DrawString(mfLevel.ExtensionLabel, extFont, pen.Brush, endX + endX - startX, (float)y1 + 10, format);

            // The caption follows the tool's display setting: the formatted price of p2, the
            // extension level's Fibonacci text with a percent sign, or both. Any other setting
            // gives an empty caption.
            string strLvl;
            var price = dataCacheTool.Symbol.FormatPrice(p2);
            switch (((FibonacciRetracementDataCacheTool)dataCacheTool).displayVariants)
            {
                case DataDisplayVariants.Price:
                    strLvl = price;
                    break;
                case DataDisplayVariants.Percent:
                    {
                        strLvl = ToolView.FormatFibonacciText(mfLevel.ExtensionLevel, points, dataCacheTool.Symbol.Name) + "%";
                        break;
                    }
                case DataDisplayVariants.PricePercent:
                    {
                        strLvl = ToolView.FormatFibonacciText(mfLevel.ExtensionLevel, points, dataCacheTool.Symbol.Name) + " (" + price + ")";
                        break;
                    }
                default:
                    strLvl = string.Empty;
                    break;
            }

            // The caption is measured in the level's caption font so that it ends 14 pixels left
            // of the left border, 5 pixels below the extension row.
            var strSize = Size.Round(gr.MeasureString(strLvl, level.CaptionFont));
            var lblPoint = new Point(leftBorder - strSize.Width - 14, (int)y2 + 5);

            DrawFibonacciText(gr, ww, lblPoint.X, lblPoint.Y, strLvl, level.CaptionFont, mfLevel.ExtensionBorderColor);
        }

        /// <inheritdoc />
        protected override bool IsLevelVisible(FibonacciLevelOptions level)
        {
            var mfLevel = level as IxvevioFibonacciLevelOptions;
            // Levels of another option type are always shown; Ixvevio levels follow
            // ShowBaseLevel.
            return mfLevel is null || mfLevel.ShowBaseLevel;
        }

        /// <inheritdoc />
        internal override NativeContextMenu AppendMenu(NativeContextMenu preSet)
        {
            // The base menu's items come first; the items below are appended after a separator.
            NativeContextMenu contextMenu = base.AppendMenu(preSet);

            contextMenu.Items.Add(new NativeMenuSeparator());

            // Each Show/Hide item is enabled only when at least one level is in the opposite
            // state. Every level is cast to IxvevioFibonacciLevelOptions, so another level type
            // here would throw.
            contextMenu.Items.Add(new NativeMenuItem()
            {
                Text = "Show Extension",
                Enabled = (((IxvevioFibonacciPriceExtensionDataCacheTool)dataCacheTool).levelsOptions.Count(lvl => !((IxvevioFibonacciLevelOptions)lvl).ShowExtension) > 0),
                Action = new NativeMenuItemHandler((item) => { ((IxvevioFibonacciPriceExtensionDataCacheTool)dataCacheTool).levelsOptions.ToList().ForEach(lvl => ((IxvevioFibonacciLevelOptions)lvl).ShowExtension = true); })
            });

            // Enabled is evaluated once, while the menu is built. The action copies the levels to
            // a list and sets the flag on each of them.
            contextMenu.Items.Add(new NativeMenuItem()
            {
                Text = "Hide Extension",
                Enabled = (((IxvevioFibonacciPriceExtensionDataCacheTool)dataCacheTool).levelsOptions.Count(lvl => ((IxvevioFibonacciLevelOptions)lvl).ShowExtension) > 0),
                Action = new NativeMenuItemHandler((item) => { ((IxvevioFibonacciPriceExtensionDataCacheTool)dataCacheTool).levelsOptions.ToList().ForEach(lvl => ((IxvevioFibonacciLevelOptions)lvl).ShowExtension = false); })
            });

            contextMenu.Items.Add(new NativeMenuSeparator());

            // These items drive ShowBaseLevel, which IsLevelVisible reads to decide whether the
            // ordinary level is drawn.
            contextMenu.Items.Add(new NativeMenuItem()
            {
                Text = "Show Base",
                Enabled = (((IxvevioFibonacciPriceExtensionDataCacheTool)dataCacheTool).levelsOptions.Count(lvl => !((IxvevioFibonacciLevelOptions)lvl).ShowBaseLevel) > 0),
                Action = new NativeMenuItemHandler((item) => { ((IxvevioFibonacciPriceExtensionDataCacheTool)dataCacheTool).levelsOptions.ToList().ForEach(lvl => ((IxvevioFibonacciLevelOptions)lvl).ShowBaseLevel = true); })
            });

            contextMenu.Items.Add(new NativeMenuItem()
            {
                Text = "Hide Base",
                Enabled = (((IxvevioFibonacciPriceExtensionDataCacheTool)dataCacheTool).levelsOptions.Count(lvl => ((IxvevioFibonacciLevelOptions)lvl).ShowBaseLevel) > 0),
                Action = new NativeMenuItemHandler((item) => { ((IxvevioFibonacciPriceExtensionDataCacheTool)dataCacheTool).levelsOptions.ToList().ForEach(lvl => ((IxvevioFibonacciLevelOptions)lvl).ShowBaseLevel = false); })
            });

            return contextMenu;
        }
    }
}
