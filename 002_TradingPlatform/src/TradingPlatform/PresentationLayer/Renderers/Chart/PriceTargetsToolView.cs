/*
 * Draws a price-targets tool: a horizontal middle line between points 0 and 1, with point 2 below
 * it on screen and point 3 above it marking the lower and upper targets. Each draw fits the points
 * into this frame: the targets stay at least 16 pixels off the middle line and are pinned to its
 * midpoint X. It then builds PriceTargetLines in chart coordinates and passes them to the
 * PriceTargetCalculator, whose up and down areas and label texts it paints. MoveScreenPoints
 * applies the same 16-pixel rule while dragging and moves both middle endpoints together. A
 * context submenu switches the label style.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Plugins;
    using Localization = TradingPlatform.BusinessLayer.Localization;
    using ToolHelpers;

    public class PriceTargetsToolView : ToolView
    {
        private const int NumberOfBilletsToDraw = 3;
        private Color beVlSt;
        private PriceTargetsDataCacheTool toolInstance;
        private 걼.PriceTargetCalculator toolViewControl;

        public override string Title
        {
            get
            {
                return Localization.StringTable.PriceTargetsTitle();
            }
        }

        public PriceTargetsToolView(DataCacheTool dataCacheTool)
            : base(dataCacheTool)
        {
            toolInstance = dataCacheTool as PriceTargetsDataCacheTool;
            BilletsCount = NumberOfBilletsToDraw;
            // The calculator receives the data cache tool at construction. Its chart context is
            // set on the first Draw that gets a non-null window and params.
            this.toolViewControl = new 걼.PriceTargetCalculator(toolInstance);
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            if (ww == null || param == null)
            {
                return;
            }

            if (!this.toolViewControl.HasContext())
            {
                this.toolViewControl.SetContext(ww, param);
            }

            // beVlSt caches the last applied tool color. When the tool color differs, the billet,
            // font and arrow colors are refreshed, so this runs on the first draw unless the tool
            // color is the default Color.
            if (!this.beVlSt.Equals(toolInstance.Color))
            {
                toolInstance.BilletColor = param.EvnorixChart.ArrowBackColor;
                toolInstance.FontColor = toolInstance.Color;
                toolInstance.ArrowPen.Color = toolInstance.Color;

                this.beVlSt = toolInstance.Color;
            }

            bool lowerPointClamped = false;
            bool upperPointClamped = false;

            // Only when PointsInitialized is 2, the lower target is pushed at least 16 pixels
            // below the middle line and the upper target at least 16 above it. The flags make the
            // line positions below use these clamped screen values instead of the data values.
            if (dataCacheTool.PointsInitialized == 2)
            {
                if (this.screenPoints[2][1] < this.screenPoints[0][1] + 16)
                {
                    this.screenPoints[2][1] = this.screenPoints[0][1] + 16;
                    lowerPointClamped = true;
                }

                if (this.screenPoints[3][1] > this.screenPoints[0][1] - 16)
                {
                    this.screenPoints[3][1] = this.screenPoints[0][1] - 16;
                    upperPointClamped = true;
                }
            }

            // Point 1 copies point 0's Y, so the middle line is always horizontal.
            this.screenPoints[1][1] = this.screenPoints[0][1];

            int minX = Math.Min(this.screenPoints[0][0], this.screenPoints[1][0]);
            int maxX = Math.Max(this.screenPoints[0][0], this.screenPoints[1][0]);
            // Both targets sit at the middle line's midpoint; e.g. X values 100 and 300 give minX
            // 100, maxX 300 and drawPoint 200.
            int drawPoint = minX + (Math.Abs(this.screenPoints[0][0] - this.screenPoints[1][0]) / 2);

            this.screenPoints[2][0] = drawPoint;
            this.screenPoints[3][0] = drawPoint;

            걼.PriceTargetLines pointsHolder = new 걼.PriceTargetLines
            {
                MiddleLineStart = new PointF(minX, (float)ww.CoordinatesConverter.GetChartY(dataCacheTool.Points[0][1])),
                MiddleLineEnd = new PointF(maxX, (float)ww.CoordinatesConverter.GetChartY(dataCacheTool.Points[0][1])),
                UpperLineStart = new PointF(minX, upperPointClamped ? this.screenPoints[3][1] : (float)ww.CoordinatesConverter.GetChartY(dataCacheTool.Points[3][1])),
                LowerLineStart = new PointF(minX, lowerPointClamped ? this.screenPoints[2][1] : (float)ww.CoordinatesConverter.GetChartY(dataCacheTool.Points[2][1])),
            };

            this.toolViewControl.Calculate(pointsHolder);

            ToolView.DrawLineWithRay(gr, ww, pointsHolder.MiddleLineStart.X, pointsHolder.MiddleLineStart.Y, pointsHolder.MiddleLineEnd.X, pointsHolder.MiddleLineEnd.Y, this.dataCacheTool.RayType, this.dataCacheTool.Pen, this.dataCacheTool.PenRay, false, this.dataCacheTool.PenHalo);

            if (this.Selection.CurrentState == SelectionState.Selected)
            {
                this.DrawAllPoints(gr, ww);
            }

            // While the tool is being moved, only the middle line and the points are drawn; areas
            // and labels are skipped.
            if (this.MovementState.Moving)
            {
                return;
            }

            PolygonFillHelper.Fill(gr, toolInstance.UpAreaBrush, this.Rectangle(this.toolViewControl.UpArea.TargetRectangle), this.toolViewControl.UpArea.TargetRectangle);
            PolygonFillHelper.Fill(gr, toolInstance.DownAreaBrush, this.Rectangle(this.toolViewControl.DownArea.TargetRectangle), this.toolViewControl.DownArea.TargetRectangle);

            // Cross areas and their arrows are drawn only for an area whose cross rectangle was
            // set.
            if (this.toolViewControl.UpArea.HasCross())
            {
                PolygonFillHelper.Fill(gr, toolInstance.UpAreaBrush, this.Rectangle(this.toolViewControl.UpArea.CrossRectangle), this.toolViewControl.UpArea.CrossRectangle);

                PointF start = this.toolViewControl.UpArea.Arrow.Start;
                PointF end = this.toolViewControl.UpArea.Arrow.End;

                ToolView.DrawLineWithRay(gr, ww, start.X, start.Y, end.X, end.Y, DrawingRayType.NoRay, toolInstance.ArrowPen, null, false, null);
            }

            if (this.toolViewControl.DownArea.HasCross())
            {
                PolygonFillHelper.Fill(gr, toolInstance.DownAreaBrush, this.Rectangle(this.toolViewControl.DownArea.CrossRectangle), this.toolViewControl.DownArea.CrossRectangle);
                PointF start = this.toolViewControl.DownArea.Arrow.Start;
                PointF end = this.toolViewControl.DownArea.Arrow.End;

                ToolView.DrawLineWithRay(gr, ww, start.X, start.Y, end.X, end.Y, DrawingRayType.NoRay, toolInstance.ArrowPen, null, false, null);
            }

            if (toolInstance.Billets != PriceTargetsDataCacheTool.BilletView.Off)
            {
                // The divider decides which part of the label sits at labelX. Centered uses half
                // the width. Left uses the whole width, so the label ends at minX. Right uses
                // 100000, so integer division gives 0 for any narrower label and it starts at
                // maxX. Example: an 80-pixel label gives X 160 centered at 200, X 20 with minX
                // 100, and X 300 with maxX 300.
                int labelX = drawPoint;
                int labelDivider = 2;

                if (toolInstance.LabelPosition == PriceTargetsDataCacheTool.LabelPositionType.Left)
                {
                    labelX = minX;
                    labelDivider = 1;
                }
                else if (toolInstance.LabelPosition == PriceTargetsDataCacheTool.LabelPositionType.Right)
                {
                    labelX = maxX;
                    labelDivider = 100000;
                }

                // The upper label sits 1.7 font heights above its line, the middle label 1/1.6 of
                // a font height above its line, and the lower label half a font height below its
                // line.
                Point topLabelPoint = new Point(labelX - (int)gr.MeasureString(this.toolViewControl.UpperLabelText, toolInstance.Font).Width / labelDivider, (int)pointsHolder.UpperLineStart.Y - (int)(toolInstance.Font.Height * 1.7));
                Point middleLabelPoint = new Point(labelX - (int)gr.MeasureString(this.toolViewControl.MiddleLabelText, toolInstance.Font).Width / labelDivider, (int)pointsHolder.MiddleLineStart.Y - (int)(toolInstance.Font.Height / 1.6));
                Point lowerLabelPoint = new Point(labelX - (int)gr.MeasureString(this.toolViewControl.LowerLabelText, toolInstance.Font).Width / labelDivider, (int)pointsHolder.LowerLineStart.Y + toolInstance.Font.Height / 2);

                this.DrawBilletWithText(gr, this.toolViewControl.UpperLabelText, toolInstance.Font, topLabelPoint, toolInstance.FontColor);
                this.DrawBilletWithText(gr, this.toolViewControl.MiddleLabelText, toolInstance.Font, middleLabelPoint, toolInstance.FontColor);
                this.DrawBilletWithText(gr, this.toolViewControl.LowerLabelText, toolInstance.Font, lowerLabelPoint, toolInstance.FontColor);
            }
        }

        protected override void MoveScreenPoints(ChartWindow ww, int pointNo, double newX, double newY
            , ChartCashItemSeries cashItemSeries = null, bool callFireUpdate = true, bool callUpdateAdditionalPoints = true)
        {
            // The clamp applies only while a point is selected for dragging, and only to the
            // middle-line points 0 and 1.
            if (this.MovementState.SelectedPointIndex != -1)
            {
                if (pointNo == 1 || pointNo == 0)
                {
                    // newY is kept 16 pixels above the lower target and 16 below the upper one.
                    // The upper rule runs last, so it wins when the gap is too small for both.
                    // Example: a lower target at 300 and newY 290 give 284.
                    if (this.screenPoints[2][1] <= newY + 16)
                    {
                        newY = this.screenPoints[2][1] - 16;
                    }

                    if (this.screenPoints[3][1] >= newY - 16)
                    {
                        newY = this.screenPoints[3][1] + 16;
                    }

                    // The other middle-line point is moved first, to the same Y at its own X, and
                    // then the requested point, so the line stays horizontal.
                    var pointNoLenth = pointNo == 1 ? 0 : 1;

                    base.MoveScreenPoints(ww, pointNoLenth, this.screenPoints[pointNoLenth][0], newY, cashItemSeries, callFireUpdate, callUpdateAdditionalPoints);
                }
            }

            base.MoveScreenPoints(ww, pointNo, newX, newY, cashItemSeries, callFireUpdate, callUpdateAdditionalPoints);
        }

        /// <summary>
        /// Corners are returned in the order top-left, bottom-left, bottom-right, top-right.
        /// </summary>
        private Point[] Rectangle(Rectangle toDraw)
        {
            return new Point[] { toDraw.Location, new Point(toDraw.X, toDraw.Y + toDraw.Height), new Point(toDraw.X + toDraw.Width, toDraw.Y + toDraw.Height), new Point(toDraw.X + toDraw.Width, toDraw.Y) };
        }

        internal override NativeContextMenu AppendMenu(NativeContextMenu nativeContextMenu)
        {
            // Adds one Labels submenu with three checkable items, and the checked item matches the
            // current Billets value. Each action only sets Billets, which Draw reads to decide
            // whether labels are drawn.
            nativeContextMenu.Items.Add(new NativeMenuItem()
            {
                Items = new System.Collections.Generic.List<NativeMenuItem>()
                {
                    new NativeMenuItem()
                    {
                        Text = loc._(Localization.StringTable.SimplifiedLabelsText(), null, Localization.StringTable.ChartToolsGroup()),
                        IsCheckable = true,
                        Checked = this.toolInstance.Billets == PriceTargetsDataCacheTool.BilletView.Simplified,
                        Action = this.SetSimplifiedLabels,
                    },
                    new NativeMenuItem()
                    {
                        Text = loc._(Localization.StringTable.ComplicatedLabelsText(), null, Localization.StringTable.ChartToolsGroup()),
                        IsCheckable = true,
                        Checked = this.toolInstance.Billets == PriceTargetsDataCacheTool.BilletView.Complicated,
                        Action = this.SetComplicatedLabels,
                    },
                    new NativeMenuItem()
                    {
                        Text = loc._(Localization.StringTable.LabelsOffText(), null, Localization.StringTable.ChartToolsGroup()),
                        IsCheckable = true,
                        Checked = this.toolInstance.Billets == PriceTargetsDataCacheTool.BilletView.Off,
                        Action = this.SetLabelsOff,
                    },
                },
                Text = loc._(Localization.StringTable.LabelsMenuText(), null, Localization.StringTable.ChartToolsGroup()),
            });

            return nativeContextMenu;
        }

        private void SetSimplifiedLabels(NativeMenuItem sender)
        {
            this.toolInstance.Billets = PriceTargetsDataCacheTool.BilletView.Simplified;
        }

        private void SetComplicatedLabels(NativeMenuItem sender)
        {
            this.toolInstance.Billets = PriceTargetsDataCacheTool.BilletView.Complicated;
        }

        private void SetLabelsOff(NativeMenuItem sender)
        {
            this.toolInstance.Billets = PriceTargetsDataCacheTool.BilletView.Off;
        }
    }
}
