using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Root renderer of a chart. It owns the window containers and the off-screen buffer, and
    /// routes native input to the containers in list order.
    /// </summary>
    public class ChartBase : Renderer, ILocalizable
    {
        /// <summary>
        /// Font of chart
        /// </summary>
        public virtual Font Font { get; set; }

        /// <summary>
        /// List of windows containers
        /// </summary>
        public List<ChartWindowsContainerBase> WindowsContainers;

        /// <summary>
        /// The buffered graphic
        /// </summary>
        public BufferedGraphic bg;

        /// <summary>
        /// Advanced modifier keys (shortcuts)
        /// </summary>
        public IModifierKeys ModifierKeys => NativeControl;

        /// <summary>
        /// Disable painting update flag
        /// </summary>
        public bool DisablePainting;

        /// <summary>
        /// The context menu instance
        /// </summary>
        public NativeContextMenu contextMenu;

        /// <summary>
        /// Chart width
        /// </summary>
        protected int w;
        /// <summary>
        /// Chart height
        /// </summary>
        protected int h;

        /// <summary>
        /// Window where mouse cursor is on
        /// </summary>
        public ChartWindow HoverWindow;

        /// <summary>
        /// Actual mouse cursor position
        /// </summary>
        public Point CursorPosition;

        /// <summary>
        /// Data Y value under the mouse cursor
        /// </summary>
        public double HoverWindowYValue;

        /// <summary>
        /// Data X value under the mouse cursor
        /// </summary>
        public double HoverWindowXValue;

        /// <summary>
        /// Actual mouse BarIndex position
        /// </summary>
        public double HoverBarIndexValue;

        /// <summary>
        /// Tooltip string
        /// </summary>
        protected string Tooltip;

        private ChartWindow _MainWindow;
        /// <summary>
        /// Chart main window
        /// </summary>
        public ChartWindow MainWindow
        {
            get
            {
                return _MainWindow;
            }
            protected set
            {
                _MainWindow = value;
            }
        }

        /// <summary>
        /// Message is shown if no data is available (data is not correct).
        /// Can be changed in chart class
        /// </summary>
        public string NoDataMessage = Loc._No_data_available;

        /// <summary>
        /// Message is shown if no data is available (data is not correct).
        /// Can be changed in chart class
        /// </summary>
        public string NoDataDescription = Loc._Please_wait_for_loading_data___;

        /// <summary>
        /// Mouse position is somewhere inside the charts boundaries
        /// </summary>
        public bool MouseIn;

        /// <summary>
        /// ChartBase constructor
        /// </summary>
        public ChartBase(IRenderingNativeControl native) : base(native)
        {
            // Native input handlers are subscribed before WindowsContainers and bg exist. An input
            // event arriving before the constructor finishes would find them null.
            Init(native);
            WindowsContainers = new List<ChartWindowsContainerBase>();
            // The buffer draws through DrawBitmap on the charts thread and calls OnThreadDrawBegin
            // to present the current image.
            bg = new BufferedGraphic(DrawBitmap, OnThreadDrawBegin, native.DisposeImage, native.IsDisplayed, BufferedGraphicRequiredThreadType.ChartsThread);
            Font = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.TableDefault;
        }

        #region Subscribe events to NativeControl

        /// <summary>
        /// Events for Native Control
        /// </summary>
        /// <param name="renderingNativeControl"></param>
        private void Init(IRenderingNativeControl renderingNativeControl)
        {
            renderingNativeControl.MouseDownNative += renderingNativeControl_MouseDownNative;
            renderingNativeControl.MouseMoveNative += renderingNativeControl_MouseMoveNative;
            renderingNativeControl.MouseUpNative += renderingNativeControl_MouseUpNative;
            renderingNativeControl.MouseWheelNative += renderingNativeControl_MouseWheelNative;
            renderingNativeControl.MouseClickNative += renderingNativeControl_MouseClickNative;
            renderingNativeControl.MouseEnterNative += renderingNativeControl_MouseEnterNative;
            renderingNativeControl.MouseLeaveNative += renderingNativeControl_MouseLeaveNative;
        }
        #endregion
        #region Events
        #region Private
        /// <summary>
        /// Single mouse click
        /// </summary>
        /// <param name="e"></param>
        private void renderingNativeControl_MouseDownNative(NativeMouseEventArgs e)
        {
            // A press with more than one click goes only to the double-click path. MouseDown
            // subscribers never see it, and ProcessMouseDown is not called for it.
            if (e.Clicks > 1)
            {
                var doubleClickArgs = ImproveArgs(e);
                ProcessMouseDoubleClick(doubleClickArgs);
                // A double click repaints only when a handler asked for it through NeedRedraw.
                // Unlike the other handlers, it runs outside the try block, so an exception here
                // is not logged and propagates to the native control.
                bg.IsDirty = doubleClickArgs.NeedRedraw;
                return;
            }

            try
            {
                var ev = ImproveArgs(e);
                ChartMouseDown(ev);

                // A subscriber that marks the event Handled stops container processing. Its
                // NeedRedraw alone then decides the repaint.
                if (ev.Handled)
                {
                    bg.IsDirty = ev.NeedRedraw;
                    return;
                }

                this.ProcessMouseDown(ev);

                bg.IsDirty = true;

            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        private void renderingNativeControl_MouseUpNative(NativeMouseEventArgs e)
        {
            try
            {
                if (e.Button == NativeMouseButtons.Right)
                {
                    // A right-button release first gives the chart a chance to cancel its current
                    // action. If that succeeds, no MouseUp event is raised and the containers get
                    // nothing. The base CancelAction always returns false.
                    if (CancelAction(CancelReason.MouseRightButtonClick))
                        return;
                }

                var ev = ImproveArgs(e);
                ChartMouseUp(ev);

                if (ev.Handled)
                {
                    bg.IsDirty = ev.NeedRedraw;
                    return;
                }
                this.ProcessMouseUp(ev);

                bg.IsDirty = true;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Single mouse click. It makes event arguments `handled` if no other single mouse events on current chart were called before
        /// </summary>
        /// <param name="e"></param>
        private void renderingNativeControl_MouseClickNative(NativeMouseEventArgs e)
        {
            try
            {

                var ev = ImproveArgs(e);
                ChartMouseClick(ev);


                if (ev.Handled)
                {
                    bg.IsDirty = ev.NeedRedraw;
                    return;
                }
                // The context menu is offered only when no container consumed the click.
                if (!this.ProcessMouseClick(ev))
                {

                    if (e.Button == NativeMouseButtons.Right)
                    {
                        if (NeedDisplayContextMenu(e))
                        {
                            var cont = GetContextMenu(e, this);
                            if (cont != null)
                            {
                                // The menu position is converted from control coordinates to
                                // screen coordinates before the menu is handed on.
                                cont.Position = NativeControl.PointToScreen(e.X, e.Y);
                                CallContextMenuReady(cont);
                            }
                        }
                    }
                }
                bg.IsDirty = true;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }


        protected virtual bool NeedDisplayContextMenu(NativeMouseEventArgs e)
        {
            return true;
        }


        /// <summary>
        /// Does all required chart window logic when the mouse moves or mouse buttons are clicked.
        /// </summary>
        /// <param name="e"></param>
        private void renderingNativeControl_MouseMoveNative(NativeMouseEventArgs e)
        {
            try
            {
                var ev = ImproveArgs(e);
                ChartMouseMove(ev);

                if (!ev.Handled)
                    this.ProcessMouseMove(ev);

                // Moves repaint only on request, never unconditionally, so plain cursor motion
                // does not redraw the chart every time.
                bg.IsDirty = ev.NeedRedraw;

            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Defines what is need to be done with chart when mouse wheel is scrolled
        /// </summary>
        /// <param name="e"></param>
        private void renderingNativeControl_MouseWheelNative(NativeMouseEventArgs e)
        {
            try
            {
                var ev = ImproveArgs(e);
                ChartMouseWheel(ev);

                if (ev.Handled)
                {
                    bg.IsDirty = ev.NeedRedraw;
                    return;
                }

                // The raw native arguments are passed here, not the enriched ones, so containers
                // compute hover data themselves.
                ProcessMouseWheel(e);
                this.RedrawBuffer();
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Defines what is need to be done with chart when mouse enters chart windows area
        /// </summary>
        /// <param name="e"></param>
        private void renderingNativeControl_MouseEnterNative(NativeMouseEventArgs e)
        {
            try
            {
                // MouseIn must be set before ImproveArgs, otherwise GetHoverWindow returns null
                // for the entering event.
                MouseIn = true;
                var ev = ImproveArgs(e);
                ChartMouseEnter(ev);

                if (ev.Handled)
                {
                    bg.IsDirty = ev.NeedRedraw;
                    return;
                }

                ProcessMouseEnter(e);
                bg.IsDirty = true;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Defines what is need to be done with chart when mouse leaves chart windows area
        /// </summary>
        /// <param name="e"></param>
        private void renderingNativeControl_MouseLeaveNative(NativeMouseEventArgs e)
        {
            try
            {
                // Hover state is reset before the args are built, so MouseLeave subscribers see no
                // hover window and a bar index of -1. HoverWindowXValue is not reset here, but
                // ImproveArgs then sets it to 0.
                OnMouseLeaveActions();
                var ev = ImproveArgs(e);
                ChartMouseLeave(ev);

                if (ev.Handled)
                {
                    bg.IsDirty = ev.NeedRedraw;
                    return;
                }

                ProcessMouseLeave(e);
                bg.IsDirty = true;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }


        #endregion
        #region Protected

        private EventHandler<ChartMouseNativeEventArgs> _MouseDown;

        public event EventHandler<ChartMouseNativeEventArgs> MouseDown
        {
            add
            {
                _MouseDown += value;
            }
            remove
            {
                _MouseDown -= value;
            }
        }

        /// <summary>
        /// Fires when mouse down native event occurs
        /// </summary>
        /// <param name="e">Chart mouse native event arguments</param>
        private void ChartMouseDown(ChartMouseNativeEventArgs e)
        {
            _MouseDown?.Invoke(this, e);
        }

        private EventHandler<ChartMouseNativeEventArgs> _MouseUp;

        public event EventHandler<ChartMouseNativeEventArgs> MouseUp
        {
            add
            {
                _MouseUp += value;
            }
            remove
            {
                _MouseUp -= value;
            }
        }

        /// <summary>
        /// Fires when mouse up native event occurs
        /// </summary>
        /// <param name="e">Chart mouse native event arguments</param>
        private void ChartMouseUp(ChartMouseNativeEventArgs e)
        {
            _MouseUp?.Invoke(this, e);
        }

        private EventHandler<ChartMouseNativeEventArgs> _MouseClick;

        public event EventHandler<ChartMouseNativeEventArgs> MouseClick
        {
            add
            {
                _MouseClick += value;
            }
            remove
            {
                _MouseClick -= value;
            }
        }

        /// <summary>
        /// Fires when mouse click native event occurs
        /// </summary>
        /// <param name="e">Chart mouse native event arguments</param>
        private void ChartMouseClick(ChartMouseNativeEventArgs e)
        {
            _MouseClick?.Invoke(this, e);
        }

        private EventHandler<ChartMouseNativeEventArgs> _MouseMove;

        public event EventHandler<ChartMouseNativeEventArgs> MouseMove
        {
            add
            {
                _MouseMove += value;
            }
            remove
            {
                _MouseMove -= value;
            }
        }

        /// <summary>
        /// Fires when mouse move native event occurs
        /// </summary>
        /// <param name="e">Chart mouse native event arguments</param>
        private void ChartMouseMove(ChartMouseNativeEventArgs e)
        {
            _MouseMove?.Invoke(this, e);
        }

        private EventHandler<ChartMouseNativeEventArgs> _MouseWheel;

        public event EventHandler<ChartMouseNativeEventArgs> MouseWheel
        {
            add
            {
                _MouseWheel += value;
            }
            remove
            {
                _MouseWheel -= value;
            }
        }

        /// <summary>
        /// Fires when mouse wheel native event occurs
        /// </summary>
        /// <param name="e">Chart mouse native event arguments</param>
        private void ChartMouseWheel(ChartMouseNativeEventArgs e)
        {
            _MouseWheel?.Invoke(this, e);
        }

        private EventHandler<ChartMouseNativeEventArgs> _MouseEnter;

        public event EventHandler<ChartMouseNativeEventArgs> MouseEnter
        {
            add
            {
                _MouseEnter += value;
            }
            remove
            {
                _MouseEnter -= value;
            }
        }

        /// <summary>
        /// Fires when mouse enter native event occurs
        /// </summary>
        /// <param name="e">Chart mouse native event arguments</param>
        private void ChartMouseEnter(ChartMouseNativeEventArgs e)
        {
            _MouseEnter?.Invoke(this, e);
        }

        private EventHandler<ChartMouseNativeEventArgs> _MouseLeave;

        public event EventHandler<ChartMouseNativeEventArgs> MouseLeave
        {
            add
            {
                _MouseLeave += value;
            }
            remove
            {
                _MouseLeave -= value;
            }
        }

        /// <summary>
        /// Fires when mouse leave native event occurs
        /// </summary>
        /// <param name="e">Chart mouse native event arguments</param>
        private void ChartMouseLeave(ChartMouseNativeEventArgs e)
        {
            _MouseLeave?.Invoke(this, e);
        }
        #endregion
        #endregion

        #region Overrides

        /// <summary>
        /// Returns current image of the buffer
        /// </summary>
        public override nint Render()
        {
            return bg.CurrentImage;
        }

        /// <summary>
        /// Disposes the buffer and all windows containers
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // The buffer is disposed first, and any failure is swallowed so the containers are
                // still disposed.
                if (bg != null)
                    bg.Dispose();
            }
            catch { }
            try
            {
                for (int i = 0; i < WindowsContainers.Count; i++)
                {
                    WindowsContainers[i].Dispose();
                }
                WindowsContainers.Clear();
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            // The base class is disposed even if container disposal fails.
            base.Dispose();
        }

        /// <summary>
        /// Define this property, if you need to display something on the chart or just force error on it. 
        /// If it's false, than error message is "No data available" in renderer will be shown 
        /// </summary>
        public virtual bool HasCorrectData => true;

        /// <summary>
        /// Resize event handler. 
        /// First - reinitializes all charts arrangement on the window;
        /// Second - calls base method;
        /// </summary>
        public override void OnResize()
        {
            w = this.Bounds.Width;
            h = this.Bounds.Height;

            // A zero or negative size, such as a minimized control, skips layout and buffer
            // resize, but the new size is still stored in w and h.
            if (w > 0 && h > 0)
            {
                LayoutWindowsContainers();
                bg.Resize(w, h);
                bg.IsDirty = true;
            }

            base.OnResize();
        }

        /// <summary>
        /// Lays out windows of every container and marks the buffer for repaint
        /// </summary>
        public virtual void LayoutWindowsContainers()
        {
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                WindowsContainers[i].LayoutWindows();
            }
            bg.IsDirty = true;
        }

        /// <summary>
        /// Recalculate all containers
        /// </summary>
        public virtual void CalculateMinMax()
        {
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                WindowsContainers[i].CalculateMinMax();
            }
        }

        /// <summary>
        /// Forces repaint of chart on the next buffer verification (on the next tick)
        /// </summary>
        public void RedrawBuffer()
        {
            bg.IsDirty = true;
        }

        #endregion


        /// <summary>
        /// This method renders buffer's image to the screen
        /// </summary>
        private void OnThreadDrawBegin()
        {
            var i = Render();
            NativeControl.RenderImage(i);
        }

        /// <summary>
        /// Recalculate min, max, forms, calls every container and window, then draws all renderers for every container and window.
        /// </summary>
        /// <param name="gr"></param>
        public virtual void DrawBitmap(Graphics gr)
        {
            // The no-data message takes precedence over DisablePainting. While data is incorrect,
            // the message is drawn even when painting is disabled.
            if (!HasCorrectData)
            {
                DrawNoData(gr);
                return;
            }

            if (this.DisablePainting)
                return;

            // Min and max are recalculated on every frame before drawing, so containers scale to
            // the current data.
            this.CalculateMinMax();

            object advanced = this.GetAdvancedParamsForRenderer(gr);

            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                WindowsContainers[i].Draw(gr, advanced);
            }

            // The main-thread renderers draw last, on top of the containers, with fresh advanced
            // params that are queried again.
            this.OnMainThreadDrawing(gr);
        }

        protected virtual void DrawNoData(Graphics gr)
        {
            DrawNoData(gr, NoDataMessage, NoDataDescription);
        }

        protected virtual object GetAdvancedParamsForRenderer(Graphics gr)
        {
            return null;
        }

        protected virtual void OnMainThreadDrawing(Graphics gr)
        {
            try
            {
                // Checked again because subclasses can call this outside DrawBitmap.
                if (!HasCorrectData)
                    return;

                var advanced = this.GetAdvancedParamsForRenderer(gr);

                for (int i = 0; i < this.WindowsContainers.Count; i++)
                {
                    for (int j = 0; j < WindowsContainers[i].Windows.Count; j++)
                    {
                        if (WindowsContainers[i].Windows[j].Visible)
                        {
                            foreach (var renderer in WindowsContainers[i].Windows[j].MainThreadRenderers)
                            {
                                renderer.Draw(gr, WindowsContainers[i].Windows[j], WindowsContainers[i], advanced);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Return all selected renderers (if possible)
        /// </summary>
        /// <returns></returns>
        public List<ISelectableRenderer> GetAllSelectedRenderers()
        {
            List<ISelectableRenderer> selectedRenderers = new List<ISelectableRenderer>();

            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                AddToSelectedList(WindowsContainers[i].Renderers, selectedRenderers);

                for (int j = 0; j < WindowsContainers[i].Windows.Count; j++)
                {
                    AddToSelectedList(WindowsContainers[i].Windows[j].Renderers, selectedRenderers);
                    AddToSelectedList(WindowsContainers[i].Windows[j].MainThreadRenderers, selectedRenderers);
                }
            }

            return selectedRenderers;
        }

        private void AddToSelectedList(List<ChartBaseRenderer> renderers, List<ISelectableRenderer> selectedRenderers)
        {
            for (int i = 0; i < renderers.Count; i++)
            {
                // Renderers that are not selectable are skipped. Renderers attached both at
                // container and window level are collected from each list they appear in.
                if (renderers[i] is ISelectableRenderer renderer && renderer.IsSelected)
                    selectedRenderers.Add(renderers[i] as ISelectableRenderer);
            }
        }

        #region Mouse


        /// <summary>
        /// Fills all required hover fields and creates chart event arguments
        /// </summary>
        /// <param name="e"></param>
        public ChartMouseNativeEventArgs ImproveArgs(NativeMouseEventArgs e)
        {
            CursorPosition = e.Location;
            HoverWindow = GetHoverWindow(e.Location);

            if (HoverWindow != null)
            {
                HoverWindowXValue = HoverWindow.PointsConverter.GetDataX(CursorPosition.X);
                HoverWindowYValue = HoverWindow.PointsConverter.GetDataY(CursorPosition.Y);
                HoverBarIndexValue = HoverWindow.PointsConverter.GetBarIndexByScreenX(CursorPosition.X);
            }
            else
            {
                HoverWindowYValue = 0;
                HoverWindowXValue = 0;
                // -1 marks "no bar under the cursor"; the data values fall back to 0.
                HoverBarIndexValue = -1;
            }

            // The this as IChart cast yields null when a subclass does not implement IChart, and
            // the args then carry no chart.
            return new ChartMouseNativeEventArgs(this as IChart, HoverWindow, e);
        }


        /// <summary>
        /// Makes all mouse registers invalid
        /// </summary>
        protected void OnMouseLeaveActions()
        {
            HoverWindow = null;
            CursorPosition = Point.Empty;

            HoverWindowYValue = 0;
            MouseIn = false;
        }

        /// <summary>
        /// Drags container 
        /// </summary>
        /// <param name="e"></param>
        public virtual bool ProcessChartDragging(ChartMouseNativeEventArgs e)
        {
            bool result = false;

            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                result = WindowsContainers[i].ProcessChartDragging(e);
                if (result)
                    return result;
            }

            return result;
        }

        /// <summary>
        /// Processes every mouse move
        /// </summary>
        public virtual bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            try
            {
                bool result = false;

                for (int i = 0; i < WindowsContainers.Count; i++)
                {
                    // Containers are asked in order, and the first one that reports handling stops
                    // the rest, so earlier containers take priority. The same rule applies to
                    // down, double click, click, wheel, drag, cursor and context menu.
                    result = WindowsContainers[i].ProcessMouseMove(e);
                    if (result)
                        return result;
                }

                return result;
            }
            finally
            {
                UpdateCursor(e);
                UpdateTooltip(e);
            }
        }

        /// <summary>
        /// Processes every mouse down
        /// </summary>
        public virtual bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            bool result = false;

            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                result = WindowsContainers[i].ProcessMouseDown(e);
                if (result)
                    return result;
            }

            return result;
        }

        /// <summary>
        /// Processes every mouse up
        /// </summary>
        public virtual bool ProcessMouseUp(ChartMouseNativeEventArgs e)
        {
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                if (WindowsContainers[i].ProcessMouseUp(e))
                {
                    // The cursor and tooltip are refreshed only when a container consumed the
                    // release.
                    UpdateCursor(e);
                    UpdateTooltip(e);
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Processes mouse leave event
        /// </summary>
        public virtual void ProcessMouseLeave(NativeMouseEventArgs e)
        {
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                WindowsContainers[i].ProcessMouseLeave(e);
            }
            UpdateCursor();
            UpdateTooltip();
        }

        /// <summary>
        /// Processes mouse enter event
        /// </summary>
        public virtual void ProcessMouseEnter(NativeMouseEventArgs e)
        {
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                WindowsContainers[i].ProcessMouseEnter(e);
            }
        }

        /// <summary>
        /// Processes every mouse double click
        /// </summary>
        public virtual bool ProcessMouseDoubleClick(ChartMouseNativeEventArgs e)
        {
            bool result = false;

            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                result = WindowsContainers[i].ProcessMouseDoubleClick(e);
                if (result)
                    return result;
            }

            return result;
        }

        /// <summary>
        /// Processes every mouse click
        /// </summary>
        public virtual bool ProcessMouseClick(ChartMouseNativeEventArgs e)
        {
            bool result = false;

            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                result = WindowsContainers[i].ProcessMouseClick(e);
                if (result)
                    return result;
            }

            return result;
        }

        /// <summary>
        /// Processes mouse wheel
        /// </summary>
        public virtual bool ProcessMouseWheel(NativeMouseEventArgs e)
        {
            bool result = false;

            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                result = WindowsContainers[i].ProcessMouseWheel(e);
                if (result)
                    return result;
            }
            return result;
        }
        #endregion
        #region Keys
        /// <summary>
        /// Process keyboard presses
        /// </summary>
        public virtual void ProcessKeyDown(NativeKeyEventArgs e)
        {
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                WindowsContainers[i].OnKeyDown(e);
            }
            UpdateCursor();
        }

        /// <summary>
        /// Process keyboard presses
        /// </summary>
        public virtual void ProcessKeyUp(NativeKeyEventArgs e)
        {
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                WindowsContainers[i].OnKeyUp(e);
            }
            UpdateCursor();
        }
        #endregion
        /// <summary>
        /// Cancel current action. Returm true if cancelled
        /// </summary>
        public virtual bool CancelAction(CancelReason reason)
        {
            return false;
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                WindowsContainers[i].ThemeChanged(true);
            }
            // The no-data image is reloaded on a theme change so that it follows the new theme.
            NoDataGlyph = TradingPlatform.PresentationLayer.Plugins.Resources.Images.NoCandles256x256;
            bg.IsDirty = true;
        }

        public virtual void Localize()
        {
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                WindowsContainers[i].Localize();
            }
        }

        /// <summary>
        /// The first container that returns a menu wins.
        /// </summary>
        public virtual NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
        {
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                var res = WindowsContainers[i].GetContextMenu(e, chart);
                if (res != null)
                    return res;
            }
            // The chart-level menu is the fallback when no container supplies one, and it may be
            // null.
            return contextMenu;
        }

        public virtual void UpdateCursor(ChartMouseNativeEventArgs e = null)
        {
            if (e == null)
            {
                // Called without arguments (keys, mouse leave), the hover state is rebuilt from
                // the last known cursor position. This also overwrites HoverWindow and the hover
                // X, Y and bar index values.
                e = ImproveArgs(new NativeMouseEventArgs(NativeMouseButtons.None, 0, this.CursorPosition.X, this.CursorPosition.Y, 0));
            }

            NativeCursors cursor = NativeCursors.None;
            // GetCursor may throw; the finally block still applies the cursor, which then falls
            // back to None and clears any custom cursor on the control.
            try
            {
                cursor = GetCursor(e);
            }
            finally
            {
                var nativeControlCursor = this.NativeControl.CursorNative;
                // Write the cursor only when it changes: either a new non-None cursor differs from
                // the current one, or the control still shows a cursor while no container wants
                // one. A None result while the control is already None writes nothing and leaves
                // the buffer clean.
                if ((nativeControlCursor != cursor && cursor != NativeCursors.None) || (nativeControlCursor != NativeCursors.None && cursor == NativeCursors.None))
                {
                    bg.IsDirty = true;
                    NativeControl.CursorNative = cursor;
                }
            }
        }

        public virtual NativeCursors GetCursor(ChartMouseNativeEventArgs e)
        {
            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                var res = WindowsContainers[i].GetCursor(e);
                if (res != NativeCursors.None)
                    return res;
            }

            return NativeCursors.None;
        }


        public virtual void UpdateTooltip(ChartMouseNativeEventArgs e = null)
        {
            string newTooltip = null;
            try
            {
                // With no arguments the tooltip is always cleared to null, as on mouse leave.
                if (e != null)
                {
                    for (int i = 0; i < WindowsContainers.Count; i++)
                    {
                        for (int j = 0; j < WindowsContainers[i].Windows.Count; j++)
                        {
                            // Only containers are asked for a tooltip; the inner loop repeats the
                            // same call once per window of the container. The first non-null
                            // result ends the search, and the finally block still stores it.
                            newTooltip = WindowsContainers[i].GetTooltip(e);
                            if (newTooltip != null)
                                return;
                        }
                    }
                }
            }
            finally
            {

                if (Tooltip != newTooltip)
                {
                    Tooltip = newTooltip;
                }
            }
        }

        /// <summary>
        /// Gets window hover
        /// </summary>
        public ChartWindow GetHoverWindow(Point pt)
        {
            // Outside the chart no window is hovering, even if the point lies inside a window
            // rectangle. MouseIn is set on mouse enter and cleared in OnMouseLeaveActions.
            if (!MouseIn)
                return null;

            for (int i = 0; i < WindowsContainers.Count; i++)
            {
                for (int j = 0; j < WindowsContainers[i].Windows.Count; j++)
                {
                    // Hit testing uses Rectangle, while GetWindowByPoint uses ClientRectangle and
                    // ignores MouseIn. The two can return different windows for the same point.
                    if (WindowsContainers[i].Windows[j].Rectangle.Contains(pt))
                        return WindowsContainers[i].Windows[j];
                }
            }

            return null;
        }

        public ChartWindow GetWindowByPoint(int x, int y)
        {
            return GetWindowByPoint(new Point(x, y));
        }

        public ChartWindow GetWindowByPoint(Point pt)
        {
            // Unlike most members, this tolerates a null container list and null window lists.
            if (WindowsContainers == null)
                return null;
            foreach (var container in WindowsContainers)
            {
                if (container.Windows != null)
                {
                    foreach (var window in container.Windows)
                    {
                        if (window.ClientRectangle.Contains(pt))
                            return window;
                    }
                }
            }

            return null;
        }

        public virtual ChartPriceScaleLayoutInfo GetChartPriceScaleLayoutInfo(Graphics gr)
        {
            return null;
        }
    }
}
