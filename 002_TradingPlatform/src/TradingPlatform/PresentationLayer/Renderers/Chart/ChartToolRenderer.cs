/*
 * Draws a chart's drawing tools and handles the mouse input that selects, hovers, moves and clones
 * them. Each drawing in chart.Drawings whose symbol matches Instrument gets a ToolView in the
 * tools list. That list is rebuilt when Instrument is set and kept current by the Added and
 * Removed events. A left press updates the selection and may start a MovingDrawingsChartCommand,
 * mouse moves then either drag the moving tools or update HoverTool, and a left release ends the
 * move. Draw walks the same list, filtered by SkipTool and by background or foreground pass, while
 * copy and paste share one static clipboard across every instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Drawing=System.Drawing;
using Drawing2D=System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// An instance belongs to one chart and chart id. It creates and disposes the ToolView objects
    /// it holds, and it reacts only to drawings whose symbol name and connection id match
    /// Instrument.
    /// </summary>
    public class ChartToolRenderer : ChartBaseRenderer, IReadableData , ISnapToCandle, ILifeless, IInstrumentableRenderer
    {
        /// <summary>
        /// Read in ProcessSelectionList, where holding exactly Control turns a press into a
        /// selection toggle.
        /// </summary>
        private IModifierKeys modifierKeys;
        /// <summary>
        /// Passed to ToolView.CreateToolView for every view this renderer builds.
        /// </summary>
        public long chartID;
        private Symbol symbol;
        private Chart chart;

        /// <summary>
        /// Only stored here; the value range itself comes from FindMinMax.
        /// </summary>
        private bool useInAutoScale;
        
        /// <summary>
        /// Returns the live list, not a copy. RepopulateTools replaces the list object, so a
        /// reference kept from before that call goes stale.
        /// </summary>
        public List<ToolView> AllTools { get { return tools; } }

        /// <summary>
        /// Set to false by Dispose and read through IsAlive.
        /// </summary>
        private bool isAlive = true;

        /// <summary>
        /// Order matters. Draw and ProcessSelectionList go first to last, while mouse-down and
        /// hover hit tests go last to first, so the last-drawn (topmost) tool wins a press.
        /// </summary>
        protected List<ToolView> tools =new List<ToolView>();

        public virtual Symbol Instrument
        {
            get
            {
                return symbol;
            }
            set
            {
                // Add and remove events are ignored while symbol is null, so the list is only
                // filled once this setter has run and rebuilt it.
                symbol = value;
                RepopulateTools();
            }
        }

        /// <summary>
        /// Nothing in this class adds to or removes from this list. ProcessMouseMove reads it to
        /// choose between dragging and hovering, and ProcessStopMoving issues one end-move command
        /// per entry.
        /// </summary>
        private List<ToolView> movingTools = new List<ToolView>();

        public List<ToolView> MovingTools
        {
            get { return movingTools; }
            private set { movingTools = value; }
        }

        public Chart Chart
        {
            get { return chart; }
        }

        public override bool UseInAutoScale
        {
            get
            {
                return useInAutoScale;
            }
            set
            {
                useInAutoScale = value;
            }
        }

        /// <summary>
        /// Returns false when the hovered tool refuses cursor tracking, or while a new tool that
        /// refuses it is being drawn by the new-tool strategy.
        /// </summary>
        public bool AllowTrackCursor
        {
            get
            {
                if (hoverTool != null && !hoverTool.AllowTrackCursor)
                    return false;

                if (newToolStrategy != null && newToolStrategy.ToolView != null 
                    && !newToolStrategy.ToolView.AllowTrackCursor && newToolStrategy.NewToolStrategy_CurrentTool != null)
                    return false;

                return true;
            }
        }

        private ChartNewToolRenderer newToolStrategy;
        private ToolView hoverTool;

        public ToolView HoverTool
        {
            get { return hoverTool; }
            // ToolHovered is raised only when the value actually changes; assigning the current
            // tool again raises nothing.
            set
            {
                if (hoverTool == value)
                    return;
                hoverTool = value;
                OnToolHovered();
            }
        }

        /// <summary>
        /// When true, Draw turns on antialiasing for the tools and switches SmoothingMode back to
        /// None afterwards.
        /// </summary>
        protected bool UseAntialiasForDrawing = true;
        /// <summary>
        /// Replaced by ApplyNewSnapMode. The constructor calls that method, so MoveTo always finds
        /// a converter.
        /// </summary>
        private IScreenPointsConverter SpointsConvertor;
        /// <summary>
        /// When false, MoveTo passes a null series to ProcessNewPosition instead of the chart's
        /// MainCashItemSeries.
        /// </summary>
        protected bool SupportDataConverter = true;
        /// <summary>
        /// While set, the next left press clones the first selected tool at the cursor instead of
        /// selecting or moving.
        /// </summary>
        public bool CloneMode = false;
        /// <summary>
        /// Static, so a copy made on one chart can be pasted on any other renderer, but only one
        /// whose chart symbol is the same.
        /// </summary>
        private static Symbol varClipboardInstrument;
        private static SettingItem varClipboardDrawings;

        public event Action<ToolView> ToolHovered;

        protected void OnToolHovered()
        {
            if (ToolHovered != null)
                ToolHovered(hoverTool);
        }

        /// <summary>
        /// Collects every tool whose selection state is not the enum's default, which takes in the
        /// hovered tool as well as selected ones. Unlike GetSelectedToolsList, SkipTool is not
        /// applied here.
        /// </summary>
        public List<ToolView> GetHoverAndSelectedToolsList()
        {
            var result = new List<ToolView>();

            for (int i = 0; i < tools.Count; i++)
            {
                var tool = tools[i];
                if (tool != null && tool.Selection.CurrentState != default(SelectionState))
                    result.Add(tool);
            }

            return result;
        }

        /// <summary>
        /// Only tools in the Selected state that SkipTool keeps on the current aggregation. No
        /// window is passed, so tools from every window are included.
        /// </summary>
        public List<ToolView> GetSelectedToolsList()
        {
            var result = new List<ToolView>();

            for (int i = 0; i < tools.Count; i++)
            {
                var tool = tools[i];
                if (tool != null && tool.Selection.CurrentState == SelectionState.Selected && !SkipTool(tool, false, null))
                    result.Add(tool);
            }

            return result;
        }

        /// <summary>
        /// Marks every tool selected, including those SkipTool would hide.
        /// </summary>
        public void SelectAllTools()
        {
            for (int i = 0; i < tools.Count; i++)
                tools[i].Selection.CurrentState = SelectionState.Selected;
        }

        /// <summary>
        /// The snap converter is set before subscribing. The tools list stays empty until
        /// Instrument is assigned.
        /// </summary>
        public ChartToolRenderer(long chartID, Chart chart, object fApp, ChartNewToolRenderer newToolRenderer, IModifierKeys modifierKeys)
        {
            this.chartID = chartID;
            this.chart = chart;
            this.modifierKeys = modifierKeys;
            this.newToolStrategy = newToolRenderer;
            ApplyNewSnapMode(false);
            Subscribe();
        }

        protected virtual void Subscribe()
        {
            chart.Drawings.Added += ToolsCache_OnAddTool;
            chart.Drawings.Removed += ToolsCache_OnRemoveTool;
        }

        protected virtual void Unsubscribe()
        {
            chart.Drawings.Added -= ToolsCache_OnAddTool;
            chart.Drawings.Removed -= ToolsCache_OnRemoveTool;
        }

        /// <summary>
        /// The view is looked up by its DataCacheTool. If it is hovered, HoverTool is cleared
        /// before disposal, so ToolHovered fires with null and no disposed view stays hovered.
        /// </summary>
        protected virtual void ToolsCache_OnRemoveTool(BusinessLayer.Chart.DrawingEventArgs drawingEventArgs)
        {
            if (symbol == null)
                return;
            var toolView = GetToolView((DataCacheTool)drawingEventArgs.Drawing);

            if (toolView == null)
                return;
            {
                tools.Remove(toolView);
                if (HoverTool == toolView)
                    HoverTool = null;
                toolView.Dispose();
            }
        }

        /// <summary>
        /// A linear search comparing each view's dataCacheTool with == ; it returns null when no
        /// view wraps the drawing.
        /// </summary>
        internal ToolView GetToolView(DataCacheTool dataCacheTool)
        {
            for (int i = 0; i < tools.Count; i++)
                if (tools[i].dataCacheTool == dataCacheTool)
                    return tools[i];
            return null;
        }

        /// <summary>
        /// Builds a view for a newly added drawing on this symbol and connection. Drawings in
        /// Default creation mode are selected at once, and all other selections are cleared. The
        /// exception is a Local-availability drawing that is not the chart's current new tool,
        /// which is added unselected.
        /// </summary>
        protected virtual void ToolsCache_OnAddTool(BusinessLayer.Chart.DrawingEventArgs drawingEventArgs)
        {
            if (symbol == null)
                return;
            DataCacheTool dataCacheTool = drawingEventArgs.Drawing as DataCacheTool;

            if (dataCacheTool == null)
                return;

            if (dataCacheTool.Symbol.Name != symbol.Name || dataCacheTool.Symbol.ConnectionId != symbol.ConnectionId)
                return;

            var toolView = ToolView.CreateToolView(dataCacheTool, chartID, chart);
            
            if (dataCacheTool.CreationMode == DrawingCreationMode.Default)
            {
                var allowSelect = true;

                if (dataCacheTool.Availability == DrawingAvailability.Local && chart.NewToolStrategy.CurrentTool != dataCacheTool)
                    allowSelect = false;

                if (allowSelect)
                {
                    toolView.Selection.CurrentState = SelectionState.Selected;
                    ProcessSelectionList(toolView, false);
                }
            }

            tools.Add(toolView);
            
            // Candle snapping is switched off for every view this renderer creates, here and in
            // RepopulateTools.
            if (toolView.MovementState != null)
                toolView.MovementState.CandleSnap = false;
            
            // Called only after the view is in the list.
            toolView.OnFinishCreationTool();
        }

        /// <summary>
        /// Builds a fresh list from all of the chart's drawings for the current symbol and swaps it
        /// in whole. Null results from CreateToolView are dropped.
        /// </summary>
        public virtual void RepopulateTools()
        {
            var list = chart.Drawings.GetAll(symbol).Cast<DataCacheTool>().ToList();
            var nt = new List<ToolView>();
            for (int i = 0; i < list.Count; i++)
            {
                var toolView = ToolView.CreateToolView(list[i], chartID, chart);

                if (toolView != null)
                {
                    if (toolView.MovementState != null)
                        toolView.MovementState.CandleSnap = false;
                    nt.Add(toolView);
                }
            }
            tools = nt;
        }

        /// <summary>
        /// advParams is cast directly, so callers must pass a ChartRendererDrawingAdvancedParams.
        /// Drawing is clipped to the window's client rectangle. Exceptions are logged inside the
        /// try, so ResetClip and the smoothing reset still run.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!Visible)
                return;

            ChartRendererDrawingAdvancedParams param = (ChartRendererDrawingAdvancedParams) advParams;
            var series = param.MainPriceRenderer.Series;

            if(UseAntialiasForDrawing)
                gr.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;
                
            gr.SetClip(window.ClientRectangle);

            try
            {
                DrawAllTools(gr, window, param);
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            gr.ResetClip();

            if(UseAntialiasForDrawing)
                gr.SmoothingMode = Drawing2D.SmoothingMode.None;
        }

        /// <summary>
        /// The pass type comes from the tag and defaults to Background. In the main window a tool
        /// is drawn only in the pass that matches its IsBackground flag; other windows draw every
        /// tool in each call.
        /// </summary>
        protected virtual void DrawAllTools(Graphics gr, ChartWindow window, ChartRendererDrawingAdvancedParams param)
        {
            ChartToolRendererDrawingType currentDrawingType = ChartToolRendererDrawingType.Background;
            
            if (param.Tag.ContainsKey(ChartRendererDrawingAdvancedParamsEnum.CurrentDrawingType))
                currentDrawingType = (ChartToolRendererDrawingType) param.Tag[ChartRendererDrawingAdvancedParamsEnum.CurrentDrawingType];
            var cashSeries = param.EvnorixChart.MainCashItemSeries;
            
            for (int i = 0; i < tools.Count; i++)
            {
                try
                {
                    var tool = tools[i];
                    // Before filtering, each tool's default aggregation is overwritten with the
                    // chart's current aggregation whenever it is null or differs.
                    if (tool.dataCacheTool.TimeFrameConfig.DefaultAggregation == null || !chart.Model.Aggregation.Equals(tool.dataCacheTool.TimeFrameConfig.DefaultAggregation))
                        tool.dataCacheTool.TimeFrameConfig.DefaultAggregation = chart.Model.Aggregation;
                    
                    if (SkipTool(tool, false, window)) continue;
                    
                    //drawing depends on toolview state
                    {
                        //check order
                        if (window.IsMainWindow)
                        {
                            if (tool.dataCacheTool.IsBackground && currentDrawingType == ChartToolRendererDrawingType.Foreground)
                                continue;

                            if (!tool.dataCacheTool.IsBackground && currentDrawingType == ChartToolRendererDrawingType.Background)
                                continue;
                        }
                    }


                    // Screen points are refreshed just before drawing, and the mouse hit tests and
                    // SelectToolsByRect work from these coordinates.
                    tool.UpdateScreenPoints(window, cashSeries);
                    tool.Draw(gr, window, param);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns true when the tool's timeframe config rejects the chart's aggregation, unless
        /// that check is turned off or there is no config. It also returns true when a window is
        /// given whose number differs from the tool's WinNum: for example window 1 with WinNum 0 is
        /// skipped.
        /// </summary>
        public virtual bool SkipTool(ToolView tool, bool ignoreTimeFrameCheck = false, IChartWindow window = null)
        {
            //check timeframes

            if (!ignoreTimeFrameCheck && tool.dataCacheTool.TimeFrameConfig  != null)
            {
                if (!tool.dataCacheTool.TimeFrameConfig.IsAllowed(this.Chart.Model.Aggregation))
                    return true;
            }

            //window number check

            if (window != null && window.WindowNumber != tool.dataCacheTool.WinNum)
                return true;

            return false;
        }

        /// <summary>
        /// Unsubscribes before disposing the views, so no new view can be added mid-teardown. Each
        /// view's disposal error is swallowed. After chart is nulled, members that dereference
        /// chart must not be called.
        /// </summary>
        public override void Dispose()
        {
            IsAlive = false;

            Unsubscribe();

            foreach (var toolView in AllTools)
            {
                try
                {
                    toolView.Dispose();
                }
                catch
                {

                }
            }

            chart = null;

            base.Dispose();
        }
        /// <summary>
        /// The getter appends a hidden "Visible" boolean to the base settings. The setter reads it
        /// back and applies it only if the stored value is a bool.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                var baseSettings = base.Settings;
                baseSettings
                    .Add(new SettingItemBoolean("Visible", Visible)
                    {
                        VisibilityMode = VisibilityMode.Hidden
                    });

                return baseSettings;
            }
            set
            {
                base.Settings = value;

                var visible = value.GetItemByName("Visible")?.Value;

                if (visible is bool)
                {
                    bool isVisible = (bool)visible;
                    base.Visible = isVisible;
                }
            }
        }

        /// <summary>
        /// False when there is no new-tool strategy. When true, the mouse handlers return early so
        /// the tool being drawn gets the input.
        /// </summary>
        private bool IsSelfChartActive(IChartWindow window, Point point)
        {
            return newToolStrategy != null && newToolStrategy.IsSelfChartActive(window as ChartWindow, point);
        }

        private bool IsSelfChartActive(ChartMouseNativeEventArgs args)
        {
            return IsSelfChartActive(args.Window, args.Location);
        }

        /// <summary>
        /// Always returns false, so the event is never consumed here. Redraws are requested through
        /// e.NeedRedraw by MoveTo and TryHover.
        /// </summary>
        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            try
            {
                if (!Visible || IsSelfChartActive(e)) return false;

                int x = e.Location.X;
                int y = e.Location.Y;

                // While tools are moving, hover is not updated, and moves are applied only while
                // the cursor is inside the window's client rectangle.
                if (movingTools.Count > 0)
                {
                    if (CheckValidRange(e, x, y))
                        MoveTo(e, x, y);
                }
                else
                {
                    ProcessHoverTool(e, x, y);
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            return false;
        }

        public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
        {
            try
            {
                if (!Visible || IsSelfChartActive(e)) return false;

                // Only the left button ends a move, matching the left press that starts one.
                if (e.Button == NativeMouseButtons.Left)
                {
                    ProcessStopMoving();
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            return false;
        }

        /// <summary>
        /// Only a left press is handled. Presses on the chart's main toolbar are left alone.
        /// Returns true when the press cloned a tool or started a move, which consumes it.
        /// </summary>
        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            if (!Visible || IsSelfChartActive(e) || e.Window == null)
                return false;

            if (e.Button == NativeMouseButtons.Left)
            {
                try
                {
                    int x = e.Location.X;
                    int y = e.Location.Y;

                    if (this.chart.MainToolbarRenderer != null && this.chart.MainToolbarRenderer.IsRendererArea(e.Location))
                        return false;

                    if (CloneMode)
                    {
                        // Only the first selected tool is cloned. CloneMode stays on only when the
                        // new-tool strategy stays in drawing mode. The press is consumed even if
                        // nothing was selected.
                        var toolsFromSelectedWindow = GetSelectedToolsList();

                        if (toolsFromSelectedWindow.Count > 0)
                            CloneTool(toolsFromSelectedWindow[0], (ChartWindow)e.Window, e.Location.X, e.Location.Y);

                        if (this.newToolStrategy == null || !this.newToolStrategy.StayInDrawingMode)
                            CloneMode = false;

                        return true;
                    }

                    
                    //activation and move pre function
                    
                    ProcessSelectionList(x, y, e.Window.ClientRectangle);

                    var selectedToolsList = GetSelectedToolsList();
                        
                    // Selected tools are tried before the full list, so a selected tool wins a
                    // press over an unselected one drawn above it.
                    for (int i = selectedToolsList.Count - 1; i >= 0; i--)
                    {
                        var tool = selectedToolsList[i];

                        if (SkipTool(tool, false, e.Window))
                            continue;

                        if (tool.ProcessActivate(x, y, e.Window.ClientRectangle))
                        {
                            // No move starts when BilletIsSelectCheck reports a hit at the press
                            // or the tool is already moving. The command gets true here and false
                            // from ProcessStopMoving.
                            if (!tool.BilletIsSelectCheck(e.Location.X, e.Location.Y) && MovingTools.All(q => q != tool))
                            {
                                tool.PreProcessMouseDown(e);
                                this.chart.CommandProcessor.ExecuteCommand(new MovingDrawingsChartCommand(tool.dataCacheTool.GetRelatedCollection(this.chart), this, tool, true));
                                return true;
                            }
                        }
                    }
                    // A second pass over all tools, topmost first, for presses not taken by a
                    // selected tool.
                    for (int i = tools.Count - 1; i >= 0; i--)
                    {
                        var tool = tools[i];

                        if (SkipTool(tool, false, e.Window))
                            continue;

                        if (tool.ProcessActivate(x, y, e.Window.ClientRectangle))
                        {
                            if (!tool.BilletIsSelectCheck(e.Location.X, e.Location.Y) && MovingTools.All(q => q != tool))
                            {
                                tool.PreProcessMouseDown(e);
                                this.chart.CommandProcessor.ExecuteCommand(new MovingDrawingsChartCommand(tool.dataCacheTool.GetRelatedCollection(this.chart), this, tool, true));
                                return true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }

            return false;
        }
        
        public override void ProcessMouseLeave(NativeMouseEventArgs e)
        {

        }

        #region static

        /// <summary>
        /// The right and bottom edges are excluded. For a rectangle with X 10 and Width 100, x from
        /// 10 to 109 is inside and 110 is outside.
        /// </summary>
        internal static bool PointInsideChartClientRect(IChartWindow w, int x, int y)
        {
            if (w == null)
                return false;
            Rectangle windowRectangle = w.ClientRectangle;
            return x >= windowRectangle.X && x < (windowRectangle.X + windowRectangle.Width) && y >= windowRectangle.Y && y < (windowRectangle.Y + windowRectangle.Height);
        }

        #endregion

        protected bool CheckValidRange(ChartMouseNativeEventArgs e, int x, int y)
        {
            if (e == null)
                return false;

            IChartWindow window = e.Window;

            if (window == null)
                return false;

            return PointInsideChartClientRect(window, x, y);
        }

        /// <summary>
        /// Only an exact Control modifier counts, so Control with Shift does not. A press on a
        /// selected tool, or on one with a selected point, returns at once and keeps the whole
        /// selection. Otherwise the first hit tool in list order is selected, or unselected when
        /// Control is held and it was already selected.
        /// </summary>
        protected virtual void ProcessSelectionList(int x, int y, Rectangle screenRect)
        {
            var ignoreActivation = modifierKeys.ModifierKeys == NativeModifierKeys.Control;

            var toolsFromSelectedWindow = GetSelectedToolsList();

            for (int i = 0; i < toolsFromSelectedWindow.Count; i++)
            {
                var tool = toolsFromSelectedWindow[i];

                if (tool.IsSelectCheck(x, y, screenRect) || tool.MovementState.SelectedPointIndex != -1)
                    return;
            }
            
            ToolView lastHoverTool = null;

            for (int i = 0; i < tools.Count; i++)
            {
                var tool = tools[i];

                if (tool.IsSelectCheck(x, y, screenRect) || tool.MovementState.SelectedPointIndex != -1)
                {
                    lastHoverTool = tool;
                    if (tool.Selection.CurrentState == SelectionState.Selected && ignoreActivation)
                    {
                        tool.Selection.MarkUnselected();
                        tool.ProcessMoveFinish();
                    }
                    else
                    {
                        tool.Selection.CurrentState = SelectionState.Selected;
                    }
                    
                    break;
                }
            }

            // Runs even when nothing was hit, with null, which clears the whole selection.
            ProcessSelectionList(lastHoverTool, ignoreActivation);
        }


        /// <summary>
        /// Unselects and finishes the move of every selected tool except selectedTool. This step is
        /// skipped only when a tool was hit with Control held, which is how Control adds to a
        /// selection. A Control press on empty space still clears everything.
        /// </summary>
        private void ProcessSelectionList(ToolView selectedTool, bool ignoreActivation)
        {
            if (selectedTool == null || !ignoreActivation)
            {
                for (int i = 0; i < tools.Count; i++)
                {
                    var checkTool = tools[i];
                    if (checkTool != selectedTool && checkTool.Selection.CurrentState == SelectionState.Selected)
                    {
                        checkTool.Selection.MarkUnselected();
                        checkTool.ProcessMoveFinish();
                    }
                }
            }
        }

        /// <summary>
        /// Issues the end-move command, with false, once for each tool in MovingTools.
        /// </summary>
        protected void ProcessStopMoving()
        {
            if (!movingTools.Any())
                return;
                
            for (int i = 0; i < MovingTools.Count; i++)
            {
                this.chart.CommandProcessor.ExecuteCommand(new MovingDrawingsChartCommand(MovingTools[i].dataCacheTool.GetRelatedCollection(this.chart), this, MovingTools[i], false));
            }
        }

        /// <summary>
        /// Locked tools are skipped. The screen point goes through the snap converter, but the
        /// start threshold is checked on the raw integer position. The second if is not an else, so
        /// the event that first passes the threshold also applies the new position.
        /// </summary>
        private void MoveTo(ChartMouseNativeEventArgs a, int x, int y)
        {
            for (int k = 0; k < MovingTools.Count; k++)
            {
                ToolView movedTool = MovingTools[k];
                if(movedTool.Locked)
                    continue;
                    
                Movement movementState = movedTool.MovementState;
                double fx = x;
                double fy = y;
                SpointsConvertor.Convert(a.Window as ChartWindow, ref fx, ref fy);

                if (!movementState.Moving)
                {
                    if (movedTool.CheckMinDistanceForStartMoving(x, y))
                    {
                        movedTool.ProcessMoveStart(fx, fy);
                    }
                }
                if (movementState.Moving)
                {
                    movedTool.ProcessNewPosition(a.Window as ChartWindow, fx, fy, SupportDataConverter && this.Chart != null ? this.Chart.MainCashItemSeries : null);
                    a.NeedRedraw = true;
                }
            }
        }

        /// <summary>
        /// Tools are tried topmost first. A tool is hovered when it passes both IsHover and
        /// IsSelectCheck in the event's window, or when it has a selected point, or when
        /// BilletIsSelectCheck hits. Returns whether any tool was found.
        /// </summary>
        protected bool ProcessHoverTool(ChartMouseNativeEventArgs e, int x, int y)
        {
            bool finished = false;

            for (int i = tools.Count-1; i >= 0; i--)
            {
                var tool = tools[i];

                if (SkipTool(tool, false, e.Window))
                    continue;
               
                if ((e.Window != null && tool.IsHover(x, y, e.Window.ClientRectangle) && tool.IsSelectCheck(x, y, e.Window.ClientRectangle)) ||
                    (tool.MovementState.SelectedPointIndex != -1 || tool.BilletIsSelectCheck(x, y)))
                {
                    finished = true;

                    // TryHover runs while HoverTool still holds the old tool, so it unhovers the
                    // old tool and hovers the new one, or sends a hover-move when they are the same.
                    TryHover(e, tool, x, y);

                    HoverTool = tool;

                    break;
                }
            }

            if (!finished)
            {
                // With no tool under the cursor, TryHover unhovers the old tool before HoverTool
                // is cleared.
                TryHover(e, null, x, y);
                HoverTool = null;
            }

            return finished;
        }

        /// <summary>
        /// When both the old and the new tool are null, nothing happens. A hover-move on the same
        /// tool does not ask for a redraw, while any change between tools does.
        /// </summary>
        private void TryHover(ChartMouseNativeEventArgs a, ToolView to, int x, int y)
        {
            if (HoverTool != null || to != null)
            {
                if (HoverTool == null && to != null)
                {
                    to.ProcessHover(a);
                    a.NeedRedraw = true;
                }
                else
                {
                    if (HoverTool != null && to == null)
                    {
                        HoverTool.ProcessUnHover(a);
                        a.NeedRedraw = true;
                    }
                    else
                    {
                        if (HoverTool == to)
                        {
                            to.ProcessHoverMouseMove(a);
                        }
                        else
                        {
                            HoverTool.ProcessUnHover(a);
                            to.ProcessHover(a);
                            a.NeedRedraw = true;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns true whenever a tool is hovered in a window, even if that tool refuses the
        /// double click and no settings command is run.
        /// </summary>
        public override bool ProcessMouseDoubleClick(ChartMouseNativeEventArgs e)
        {
            if (IsSelfChartActive(e)) return false;

            bool isDouble = false;
            if (HoverTool != null && this.Chart != null && e.Window != null)
            {
                if (HoverTool.AllowProcessDoubleClick(e))
                    this.Chart.CommandProcessor.ExecuteCommand(new ShowSelectedDrawingSettingsChartCommand(this.Chart, HoverTool));

                isDouble = true;
            }

            return isDouble;
        }

        /// <summary>
        /// Every tool is unselected first, then selected if any of its screen points falls in rect.
        /// The test depends on SelectionMode. All uses Rectangle.Contains, while X and Y test
        /// strictly between the edges on one axis. For rect (0,0,100,50) and point (50,200), All
        /// fails and X passes. SkipTool is not applied.
        /// </summary>
        public void SelectToolsByRect(Rectangle rect)
        {
            if(tools == null)
                return;
            
            foreach(var tl in tools)
            {
                tl.Selection.MarkUnselected();
                
                foreach(int[] arr in tl.screenPoints)
                {
                    bool check = false;
                    
                    switch(tl.dataCacheTool.SelectionMode)
                    {
                        case DrawingSelectionMode.All:
                            check = rect.Contains(arr[0], arr[1]);
                            break;
                        case DrawingSelectionMode.X:
                            check = rect.Left < arr[0] && rect.Right > arr[0];
                            break;
                        case DrawingSelectionMode.Y:
                            check = rect.Top < arr[1] && rect.Bottom > arr[1];
                            break;
                    }
                    
                    if(check)
                    {
                        tl.Selection.CurrentState = SelectionState.Selected;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the price coordinate (index 1) of each point of the tools in this window and
        /// passes it through the active converter when there is one. Returns true in every case;
        /// with no matching tools, min stays double.MaxValue and max stays double.MinValue.
        /// </summary>
        public override bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            min = double.MaxValue;
            max = double.MinValue;

            foreach (var tool in tools)
            {
                if (tool != null
                    && tool.dataCacheTool != null
                    && tool.dataCacheTool.WinNum == window.WindowNumber)
                {
                    var converter = this.Chart.cashItemSeriesSettings.ActiveConverter;
                    
                    for (int p = 0; p < tool.dataCacheTool.Points.Length; p++)
                    {
                        double point = tool.dataCacheTool.Points[p][1];
                        
                        if (converter != null)
                            point = converter.Calculate(point);
                        
                        if (point > max)
                            max = point;
                        if (point < min)
                            min = point;
                    }
                }
            }
            return true;

        }

        /// <summary>
        /// Shifts every point of the clone by the screen offset from its first point to the click,
        /// then converts back to data. For example, a first point at screen (200,150) and a click
        /// at (250,130) give an offset of (50,-20), so a point at (300,180) moves to (350,160).
        /// </summary>
        public virtual void CloneTool(ToolView tool, ChartWindow ww, int x, int y)
        {
            DataCacheTool cloneTool = tool.dataCacheTool.Clone() as DataCacheTool;

            if(cloneTool == null)
                return;

            var cashItemSettings = chart.cashItemSeriesSettings;
            var fx = x - ww.PointsConverter.GetScreenX(cloneTool.Points[0][0]);
            double fy =  y - ww.PointsConverter.GetScreenY(cloneTool.Points[0][1]);

            foreach (var point in cloneTool.Points)
            {
                double graphX = ww.PointsConverter.GetDataX(ww.PointsConverter.GetScreenX(point[0]) + fx);
                double graphY = ww.PointsConverter.GetDataY(ww.PointsConverter.GetScreenY(point[1]) + fy);

                double dx = graphX;
                double dy = 0;

                // A screen Y maps to a displayed value, and relative and log display are reverted
                // so the stored price matches the drawing's original scale.
                switch (cashItemSettings.DataType)
                {
                    case ChartCashItemSeriesDataType.Absolute:

                        dy = graphY;
                        break;
                    case ChartCashItemSeriesDataType.Relative:

                        dy = cashItemSettings.relativeDataConverter.Revert(graphY);
                        break;
                    case ChartCashItemSeriesDataType.Log:

                        dy = cashItemSettings.logDataConverter.Revert(graphY);
                        break;
                }
                point[0] = dx;
                point[1] = dy;
            }
            // The clone goes through the chart's command processor. The new view then arrives
            // through ToolsCache_OnAddTool like any other added drawing.
            chart.CommandProcessor.ExecuteCommand(new AddDrawingChartCommand(cloneTool.GetRelatedCollection(this.chart), cloneTool));
        }

        public void TickAsync()
        {
            foreach (var tool in tools)
            {
                tool.TickAsync();
            }
        }

        /// <summary>
        /// Works on the same set as GetHoverAndSelectedToolsList. With an empty set nothing
        /// changes.
        /// </summary>
        public void ChangeLockStateSelectedTools()
        {
            var selectedToolsList = new List<ToolView>();
            var setAll = false;

            for (int i = 0; i < tools.Count; i++)
            {
                var tool = tools[i];
                if (tool != null && tool.Selection.CurrentState != default(SelectionState))
                {
                    selectedToolsList.Add(tool);
                    // The hovered tool counts with the selected ones, as in the menu's Lock entry.
                    // When any of them is unlocked, all are locked. Only when every one is already
                    // locked are they all unlocked.
                    if (!tools[i].Locked)
                        setAll = true;
                }
            }

            for (int i = 0; i < selectedToolsList.Count; i++)
            {
                selectedToolsList[i].dataCacheTool.State = setAll ? DrawingState.Locked : DrawingState.Unlocked;
            }
        }

        /// <summary>
        /// With no hovered tool, the base menu is returned. Moves are ended before the menu is
        /// built. Settings, templates and the tool's own items appear only when exactly one tool is
        /// hovered or selected; remove and lock are always present.
        /// </summary>
        public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
        {
            if (HoverTool == null)
                return base.GetContextMenu(e, chart);

            ProcessStopMoving();

            var nativeMenuItems = new List<NativeMenuItem>();

            var toolsFromSelectedWindow  = GetHoverAndSelectedToolsList();

            if (toolsFromSelectedWindow.Count == 1)
            {
                nativeMenuItems.Add(new ShowSelectedDrawingSettingsChartCommand(this.Chart, this.HoverTool).ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));
                
                // The first two entries cover the hovered drawing itself, followed by one submenu
                // per drawing element for its type.
                var set = new NativeMenuItem
                {
                    Text = loc._("SetAsDefault", null, nameof(ChartToolRenderer)),
                    Items = new List<NativeMenuItem>
                    {
                        new SetAsDefaultChartCommand(HoverTool?.dataCacheTool).ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close),
                        new NativeMenuItem
                        {
                            Text = loc._("Customize", null, nameof(ChartToolRenderer)), 
                            Tag = HoverTool, 
                            Action = delegate(NativeMenuItem selectedItem)
                            {
                                var drawing = selectedItem.Tag as ToolView;
                                if (drawing != null)
                                {
                                    TradingManager.Instance.ShowDrawingSettingsForm(drawing.dataCacheTool);
                                }
                            }
                        },
                        new NativeMenuSeparator(),
                    }
                };

                var toolElements = TradingManager.Instance.GetDrawingElements(HoverTool.dataCacheTool.Type);
                // Each lambda captures that iteration's t, because a foreach variable is new on
                // each pass in C#.
                foreach (var t in toolElements)
                {
                    set.Items.Add(new NativeMenuItem
                    {
                        Text = t.Name,
                        Items = new List<NativeMenuItem>
                        {
                            new NativeMenuItem
                            {
                                Text = loc._("Customize", null, nameof(ChartToolRenderer)),
                                Tag = HoverTool, 
                                Action = delegate(NativeMenuItem selectedItem)
                                {
                                    var drawing = selectedItem.Tag as ToolView;
                                    if (drawing != null)
                                    {
                                        TradingManager.Instance.ShowDrawingSettingsForm(t, drawing.dataCacheTool);
                                    }
                                }
                            },
                            new NativeMenuItem
                            {
                                Text = loc._("Create", null, nameof(ChartToolRenderer)), 
                                Action = delegate(NativeMenuItem selectedItem)
                                {
                                    TradingManager.Instance.AddNewTemplate(t);
                                }
                            },
                            new NativeMenuItem
                            {
                                Text = loc._("Apply", null, nameof(ChartToolRenderer)),
                                Action = delegate(NativeMenuItem selectedItem)
                                {
                                    TradingManager.Instance.ApplyTemplateToDrawingPanel(t);
                                }
                            }
                        }
                    });
                }

                nativeMenuItems.Add(set);
            }
            
            nativeMenuItems.Add(new RemoveMultipleDrawingsChartCommand(this.Chart, false).ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));
            nativeMenuItems.Add(new NativeMenuSeparator());
            nativeMenuItems.Add(new LockSelectedDrawingsChartCommand(this.Chart).ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));
            
            // Offered when at least one listed tool supports global availability.
            if (toolsFromSelectedWindow.Count > 0 && toolsFromSelectedWindow.Any(x => x.dataCacheTool.SupportGlobalAvailability))
            {
                nativeMenuItems.Add(new NativeMenuItem
                {
                    Text = loc.key("Availability.Key"),
                    Items = new List<NativeMenuItem>
                    {
                        new SetDrawingsAvailabilityChartCommand(this.Chart, DrawingAvailability.Global ).ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close),
                        new SetDrawingsAvailabilityChartCommand(this.Chart, DrawingAvailability.Local).ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close),
                    }
                });
            }

            var menu = new NativeContextMenu();
            menu.Items = nativeMenuItems;

            if (toolsFromSelectedWindow.Count == 1)
                menu = this.HoverTool.AppendMenu(menu);

            return menu;
        }
        
        public override void Localize()
        {
            base.Localize();
            if(tools == null)
                return;
            
            foreach(var tool in tools)
            {
                tool.Localize();
            }
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            tools.ForEach(tool => tool.OnThemeChanged());
        }

        /// <summary>
        /// Only the converter is swapped; tools already moving use the new one from their next
        /// mouse move.
        /// </summary>
        public virtual void ApplyNewSnapMode(bool useSnap)
        {
            SpointsConvertor = ScreenPointsConverterFactory.GetScreenPointsConverter(useSnap);
        }
        
        /// <summary>
        /// No cursor is offered while the chart lacks correct data, even over a tool.
        /// </summary>
        internal override NativeCursors GetCursor(ChartMouseNativeEventArgs a)
        {
            if (!this.Chart.HasCorrectData)
                return NativeCursors.None;

            if (this.HoverTool != null)
                return this.HoverTool.GetNativeCursor(a);

            return NativeCursors.None;
        }

        public bool IsAlive { get { return isAlive; } private set { isAlive = value; } }

        /// <summary>
        /// Copies selected tools from every window of the chart, keeping only Global-availability
        /// drawings. Both clipboard fields are cleared if saving throws.
        /// </summary>
        public void CopySelectedTools()
        {
            if (chart.AllWindowsSelectedTools.Count == 0)
            {
                return;
            }
            try
            {
                ChartToolRenderer.varClipboardInstrument = chart.Model.Symbol;

                if (chart.Drawings is CompositeToolsCache manager)
                    varClipboardDrawings =
                        manager.SaveDrawings(chart.AllWindowsSelectedTools.Select(x => x.dataCacheTool)
                            .Where(y => y.Availability == DrawingAvailability.Global));
            }
            catch
            {
                varClipboardInstrument = null;
                varClipboardDrawings = null;
            }
        }

        /// <summary>
        /// The saved drawings are wrapped in a SettingsHolder and loaded through the chart's
        /// CompositeToolsCache; errors are logged.
        /// </summary>
        public void PasteTools()
        {
            if (!IsPasteToolsAllowed())
                return;

            try
            {
                SettingsHolder settings = new SettingsHolder(new List<SettingItem> { ChartToolRenderer.varClipboardDrawings });

                if (chart.Drawings is CompositeToolsCache dataCacheManager)
                    dataCacheManager.LoadDrawings(settings);
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Paste needs saved drawings and a chart symbol that equals, by ==, the symbol at copy
        /// time.
        /// </summary>
        public bool IsPasteToolsAllowed()
        {
            return ChartToolRenderer.varClipboardDrawings != null && ChartToolRenderer.varClipboardInstrument == chart.Model.Symbol;
        }
    }
}
