/*
 * Base for a scalper ladder control: it owns a Level2 model, an ordered list of renderers and a
 * buffered graphic whose image Render hands back. Native mouse events are wrapped in
 * ScalperMouseNativeEventArgs and offered to the renderers in list order. The first renderer that
 * reports handling stops the loop, and its result marks the buffer dirty or sets needUpdateLevel2.
 * Symbol quote, last and level2 events only set that flag; Initialize starts a long-running task
 * that calls InstanceOnTimer1BackgrEvent, which recalculates the model, drives continuous
 * scrolling and counts auto-scroll ticks. Subclasses build the model and renderers through
 * InitDataModel and InitRenderers, so Initialize must run after construction.
 */
#nullable enable
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.Renderers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;


namespace TradingPlatform.PresentationLayer.Renderers.Scalper
{
    public abstract class ScalperControlBase : Renderer, ICustomizable
    {
        #region Constants

        /// <summary>
        /// Tick limit for AutoScrollData; each background iteration adds one, and once the value
        /// exceeds this limit the counter falls back to idle (-1).
        /// </summary>
        protected const int AUTOSCROLL_DELAY = 30;

        #endregion Constants

        #region Fields

        /// <summary>
        /// List order is both dispatch order for input and paint order, so a later renderer draws
        /// over an earlier one and only sees an event if no earlier renderer handled it.
        /// </summary>
        protected readonly List<ScalperRendererBase> Renderers;
        protected readonly DataLatencyObserver dataLatencyObserver;
        protected readonly ScalperGeneralSettings GeneralSettings;
        /// <summary>
        /// Calls Draw into an off-screen buffer whenever IsDirty is set; Render returns its current
        /// image.
        /// </summary>
        private readonly BufferedGraphic renderingControl;
        private int lastWidth;
        private int lastHeight;
        /// <summary>
        /// -1 means idle; 0 and above counts background iterations since the last wheel, key or
        /// scroll action. Example: the counter is set to 0, reaches 31 at the end of the 31st
        /// iteration, and the next iteration sees 31 &gt; 30 and resets it to -1.
        /// </summary>
        private protected int AutoScrollData;
        /// <summary>
        /// Set from input handlers and symbol events; the background loop clears it and then calls
        /// RecalculateItems, so bursts of events cost one recalculation.
        /// </summary>
        protected bool needUpdateLevel2;
        protected Point lastMouseLocation;
        protected Level2ModelBase? model;
        /// <summary>
        /// Writing this field directly skips the LayoutRenderers call made by the TopMargin setter.
        /// </summary>
        public int topMargin;
        protected IGetOrderParameters visualTradingController;
        private bool abbreviateVolumes;
        /// <summary>
        /// Fallback menu source, used by ShowContextMenu only when no renderer supplies menu items.
        /// </summary>
        public Func<ScalperMouseNativeEventArgs, IEnumerable<NativeMenuItem>>? ContextMenuRequested;
        /// <summary>
        /// Cancels the background loop started by Initialize; Dispose cancels it and sets it to
        /// null.
        /// </summary>
        private CancellationTokenSource? _source;
        #endregion Fields

        #region Properties

        public int TopMargin
        {
            get => this.topMargin;
            set
            {
                // Renderers are laid out again so the new margin takes effect right away.
                this.topMargin = value;
                this.LayoutRenderers();
            }
        }

        /// <summary>
        /// Write-only. Does nothing until InitDataModel has created a model. It moves the quote,
        /// last and level2 subscriptions from the old symbol to the new one, drops queued
        /// animations, resets the scale and flags a recalculation.
        /// </summary>
        public virtual Symbol? Symbol
        {
            set
            {
                if (this.model is null)
                    return;

                // Handlers are detached from the old symbol first, so its events no longer raise
                // the flag on this control.
                this.UnsubscribeFromSymbolEvents(this.model.Symbol);

                this.model.Symbol = value;
                this.dataLatencyObserver.CurrentSymbol = value;

                this.model.animationQueue.Clear();

                this.SubscribeToSymbolEvents(this.model.Symbol);

                this.ResetScale();

                // ResetScale clears the flag after recalculating, so it is set again here to have
                // the background loop recalculate once more.
                this.needUpdateLevel2 = true;
            }
        }

        /// <summary>
        /// Write-only; the value is dropped if no model exists yet.
        /// </summary>
        public virtual Account? Account
        {
            set
            {
                if (this.model != null)
                    this.model.Account = value;
            }
        }

        public virtual bool AbbreviateVolumes
        {
            get => this.abbreviateVolumes;
            set => this.abbreviateVolumes = value;
        }

        public int DataLatencyLimitMs
        {
            get => dataLatencyObserver.DataLatencyLimitMs;
            set => dataLatencyObserver.DataLatencyLimitMs = value;
        }

        /// <summary>
        /// Reads the model directly, so it is only valid after InitDataModel has assigned one.
        /// </summary>
        public bool IsTradingAllowed => this.model.IsTradingAllowed;

        /// <summary>
        /// Subclasses can override this to change how many background iterations the auto-scroll
        /// counter runs.
        /// </summary>
        protected virtual int AutoScrollDelay => AUTOSCROLL_DELAY;
        public Point CurCursorLocation => this.lastMouseLocation;

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Wires native mouse events and the buffered graphic, but the model and renderers are
        /// still absent, so Initialize must be called before the control is useful.
        /// </summary>
        public ScalperControlBase(IRenderingNativeControl native, IGetOrderParameters visualTradingController, IFormattedValueProvider formattedValueProvider) : base(native)
        {
            _source = new CancellationTokenSource();
            this.dataLatencyObserver = new DataLatencyObserver { IsActive = true };
            this.NativeControl = native;
            this.NativeControl.MouseDownNative += this.Native_MouseDown;
            this.NativeControl.MouseMoveNative += this.Native_MouseMove;
            this.NativeControl.MouseUpNative += this.NativeControlOnMouseUp;
            this.NativeControl.MouseWheelNative += this.NativeControlOnMouseWheel;
            this.NativeControl.MouseClickNative += this.NativeControlOnMouseClick;
            this.NativeControl.MouseEnterNative += this.NativeControlOnMouseEnter;
            this.NativeControl.MouseLeaveNative += this.NativeControlOnMouseLeave;

            // Draw is the paint callback. The buffer may render on its own thread, which is why
            // Draw takes the model's lock.
            this.renderingControl = new BufferedGraphic(this.Draw, this.Refresh, native.DisposeImage, native.IsDisplayed, BufferedGraphicRequiredThreadType.SeparateThreadIfAvailable);

            this.Renderers = new List<ScalperRendererBase>();

            this.GeneralSettings = new ScalperGeneralSettings() { FormattedValueProvider = formattedValueProvider };

            this.visualTradingController = visualTradingController;

            this.AutoScrollData = -1;
        }

        /// <summary>
        /// Builds the model before the renderers and then starts the background loop. Each call
        /// starts another loop that shares the same cancellation token.
        /// </summary>
        public void Initialize()
        {
            this.InitDataModel();
            this.InitRenderers();

            var t = _source.Token;
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // Cancellation is checked before and after each tick so that Dispose stops the
                    // loop without running an extra tick.
                    if (t.IsCancellationRequested)
                        break;

                    this.InstanceOnTimer1BackgrEvent();

                    if (t.IsCancellationRequested)
                        break;

                    // The delay has a 10 ms floor: a setting of 5 waits 10 ms and 50 waits 50 ms.
                    // With 0 or less, the loop runs with no pause. If cancellation comes during
                    // the wait, Wait throws and the task ends.
                    if (GeneralSettings.RedrawDelayMs > 0)
                        Task.Delay(Math.Max(10, GeneralSettings.RedrawDelayMs), t).Wait(t);
                }
            }, t, TaskCreationOptions.LongRunning, TaskScheduler.Default);

        }

        public virtual void Populate() { }

        protected virtual void InitDataModel() { }

        protected virtual void InitRenderers() { }

        protected virtual void LayoutRenderers() { }

        /// <summary>
        /// Row height comes from the main font: a font height of 12.4 px gives ceil(12.4) + 7 = 20
        /// px. The model must already exist. A renderer that throws is logged, and the others still
        /// get the theme change.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.GeneralSettings.ThemeChanged(true);
            this.model.Tick_HeightPixel = (int)Math.Ceiling(this.GeneralSettings.MainTextFont.GetHeight()) + 7;

            foreach (var r in this.Renderers)
            {
                try
                {
                    r.OnThemeChanged();
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
        }

        public virtual void Localize()
        {
            // Each renderer is localized separately, and a failure is logged without stopping the
            // rest.
            this.dataLatencyObserver.Localize();
            foreach (var r in this.Renderers)
            {
                try
                {
                    r.Localize();
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
        }

        /// <summary>
        /// Only marks the buffer dirty; BufferedGraphic calls Draw later.
        /// </summary>
        public void RedrawBuffer()
        {
            if (this.renderingControl != null)
                this.renderingControl.IsDirty = true;
        }

        /// <summary>
        /// With no model or no data, it paints the background and a placeholder message. Otherwise
        /// it paints the renderers in list order while holding the model's ObjectSynchronizer lock,
        /// logging any renderer failure. AnimateScrolling runs after the lock is released.
        /// </summary>
        public virtual void Draw(Graphics gr)
        {
            if (this.model == null || model.HasNoData)
            {
                gr.Clear(this.GeneralSettings.BackgroundColor.Color);
                DrawNoData(gr, loc._("No data"), loc._(" subscribed"));
                return;
            }

            lock (model.ObjectSynchronizer)
            {
                gr.Clear(this.GeneralSettings.BackgroundColor.Color);
                foreach (var r in this.Renderers)
                {
                    try
                    {
                        r.Draw(gr);
                    }
                    catch (Exception ex)
                    {
                        Core.Instance.Loggers.Log(ex);
                    }
                }
            }

            AnimateScrolling();
        }

        protected virtual void AnimateScrolling()
        {
        }

        public virtual void UpdateTradingEnability()
        {
        }

        /// <summary>
        /// When width or height is zero, the buffer is not resized, but layout still runs and a
        /// recalculation is still flagged. Exceptions are logged instead of propagating.
        /// </summary>
        public override void OnResize()
        {
            base.OnResize();

            try
            {
                this.lastWidth = this.Bounds.Width;
                this.lastHeight = this.Bounds.Height;
                if (this.lastWidth > 0 && this.lastHeight > 0)
                {
                    this.renderingControl.Resize(this.lastWidth, this.lastHeight);
                    this.renderingControl.IsDirty = true;
                }
                LayoutRenderers();
                this.needUpdateLevel2 = true;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }


        /// <summary>
        /// The first renderer that returns a cursor other than None wins, and the cursor is only
        /// assigned when it differs from the current one. If no renderer claims the point, the
        /// cursor falls back to Default.
        /// </summary>
        protected void UpdateCursor()
        {
            foreach (var r in this.Renderers)
            {
                var cursor = r.GetCursor(this.lastMouseLocation);
                if (cursor != NativeCursors.None)
                {
                    if (this.NativeControl.CursorNative != cursor)
                        this.NativeControl.CursorNative = cursor;
                    return;
                }
            }

            this.NativeControl.CursorNative = NativeCursors.Default;
        }

        #endregion Methods

        #region Handle messages

        protected void OnMouseWheel(ScalperMouseNativeEventArgs e)
        {
            this.ProcessMouseWheel(e);
        }

        protected void OnMouseMove(ScalperMouseNativeEventArgs e)
        {
            // The location is stored before dispatch so that UpdateCursor and CurCursorLocation
            // use the new point.
            this.lastMouseLocation = e.Location;
            this.ProcessMouseMove(e);
            this.UpdateCursor();
        }

        protected void OnMouseDown(ScalperMouseNativeEventArgs e)
        {
            this.ProcessMouseDown(e);
            this.UpdateCursor();
        }

        /// <summary>
        /// Mouse capture is released in every case. The context menu opens only for a right-button
        /// release that no renderer consumed.
        /// </summary>
        protected void OnMouseUp(ScalperMouseNativeEventArgs e)
        {
            var needRedraw = false;
            foreach (var r in this.Renderers)
            {
                try
                {
                    // The loop stops at the first renderer that returns true. A renderer that
                    // throws is logged, and the next one is tried.
                    needRedraw |= r.ProcessMouseUp(e);
                    if (needRedraw)
                        break;
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }

            this.NativeControl.ReleaseMouseCapture();

            if (needRedraw)
            {
                this.RedrawBuffer();
            }

            this.UpdateCursor();

            if (!needRedraw && e.Button == NativeMouseButtons.Right)
               ShowContextMenu(e);
        }

        /// <summary>
        /// Renderer items come first (the first non-empty set); only if none is found is
        /// ContextMenuRequested asked. The menu is placed at the screen position of the click, and
        /// nothing is shown when both sources give null.
        /// </summary>
        protected virtual void ShowContextMenu(ScalperMouseNativeEventArgs e)
        {
            var items = this.GetContextMenuItems(e);
            if (items == null)
                items = this.ContextMenuRequested?.Invoke(e);

            if (items != null)
            {
                var pos = this.NativeControl.PointToScreen(e.X, e.Y);
                var menu = new NativeContextMenu(Array.Empty<NativeMenuItem>())
                {
                    Position = pos,
                    Items = items.ToList()
                };
                CallContextMenuReady(menu);
            }
        }

        protected void OnMouseClick(ScalperMouseNativeEventArgs e)
        {
            var needRedraw = false;
            foreach (var r in this.Renderers)
            {
                try
                {
                    needRedraw |= r.ProcessMouseClick(e);
                    if (needRedraw)
                        break;
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }

            if (needRedraw)
            {
                // A renderer sets NeedRecalculateItems on the shared args when the click changed
                // what the ladder lists.
                if (e.NeedRecalculateItems)
                    this.needUpdateLevel2 = true;
                this.RedrawBuffer();
            }

            this.UpdateCursor();
        }

        protected void OnMouseEnter(EventArgs e)
        {
            this.ProcessMouseEnter(e);
            this.UpdateCursor();
        }

        protected void OnMouseLeave(EventArgs e)
        {
            this.ProcessMouseLeave(e);
            this.UpdateCursor();
        }

        #endregion Handle messages

        #region Handle actions

        /// <summary>
        /// The first renderer that handles the key stops dispatch. AutoScrollData is set to 0 to
        /// restart the auto-scroll count. No RedrawBuffer call is made here; the flag makes the
        /// next background iteration recalculate and mark the buffer dirty. The return value says
        /// whether any renderer handled the key.
        /// </summary>
        private bool ProcessKeyDownInternal(NativeKeyEventArgs a)
        {
            var needRefresh = false;
            foreach (var r in this.Renderers)
            {
                try
                {
                    needRefresh |= r.ProcessKeyDown(a);
                    if (needRefresh)
                    {
                        this.AutoScrollData = 0;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }

            if (needRefresh)
            {
                this.needUpdateLevel2 = true;
            }

            return needRefresh;
        }

        protected virtual void ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            var needRedraw = false;
            foreach (var r in this.Renderers)
            {
                try
                {
                    needRedraw |= r.ProcessMouseMove(e);
                    if (needRedraw)
                        break;
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }

            if (needRedraw)
            {
                if (e.NeedRecalculateItems)
                    this.needUpdateLevel2 = true;
                this.RedrawBuffer();
                // Mouse capture is taken only when a renderer handled the move and requested it on
                // the args.
                if (e.NeedMouseCapture)
                    this.NativeControl.CaptureMouse();
            }
        }

        protected virtual void ProcessMouseDown(ScalperMouseNativeEventArgs e)
        {
            var needRedraw = false;
            foreach (var r in this.Renderers)
            {
                try
                {
                    needRedraw |= r.ProcessMouseDown(e);
                    if (needRedraw)
                        break;
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }

            if (needRedraw)
            {
                if (e.NeedRecalculateItems)
                    this.needUpdateLevel2 = true;
                this.RedrawBuffer();
                if (e.NeedMouseCapture)
                    this.NativeControl.CaptureMouse();
            }
        }

        /// <summary>
        /// Every renderer is notified, with no early break, so each can clear its own hover state.
        /// The auto-scroll counter goes back to idle.
        /// </summary>
        protected virtual void ProcessMouseLeave(EventArgs e)
        {
            this.AutoScrollData = -1;

            var needRedraw = false;
            foreach (var r in this.Renderers)
            {
                try
                {
                    needRedraw |= r.ProcessMouseLeave(e);
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }

            if (needRedraw)
                this.RedrawBuffer();
        }

        protected virtual void ProcessMouseEnter(EventArgs e)
        {
        }

        public virtual bool ProcessKeyDown(NativeKeyEventArgs keyData) => ProcessKeyDownInternal(keyData);

        /// <summary>
        /// Handled the same way as keys: the first renderer to handle the wheel stops dispatch and
        /// restarts the auto-scroll count, and the redraw comes from the background loop.
        /// </summary>
        protected virtual void ProcessMouseWheel(ScalperMouseNativeEventArgs e)
        {
            var needRefresh = false;
            foreach (var r in this.Renderers)
            {
                try
                {
                    needRefresh |= r.ProcessMouseWheel(e);

                    if (needRefresh)
                    {
                        this.AutoScrollData = 0;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }

            if (needRefresh)
            {
                this.needUpdateLevel2 = true;
            }
        }
        #endregion Handle actions

        #region Symbol events subscription

        /// <summary>
        /// A null symbol is ignored, which covers the first assignment when the model has no symbol
        /// yet.
        /// </summary>
        private void UnsubscribeFromSymbolEvents(Symbol? symbol)
        {
            if (symbol is null)
                return;
            symbol.NewQuote -= Symbol_NewQuote;
            symbol.NewLast -= Symbol_NewLast;
            symbol.NewLevel2 -= Symbol_NewLevel2;
        }

        private void SubscribeToSymbolEvents(Symbol? symbol)
        {
            if (symbol is null)
                return;
            symbol.NewQuote += Symbol_NewQuote;
            symbol.NewLast += Symbol_NewLast;
            symbol.NewLevel2 += Symbol_NewLevel2;
        }

        /// <summary>
        /// Subscriptions are only made through the Symbol setter, which returns early without a
        /// model, so the model exists here. When IsNoQuoteOnResetScale is set, the scale is reset
        /// and recalculated on the thread that raised the quote.
        /// </summary>
        private void Symbol_NewQuote(Symbol symbol, Quote a1)
        {
            if (this.model.IsNoQuoteOnResetScale)
            {
                this.ResetScale();
            }

            this.needUpdateLevel2 = true;
        }

        private void Symbol_NewLevel2(Symbol symbol, Level2Quote level2Quote, DOMQuote domQuote)
        {
            this.needUpdateLevel2 = true;
        }

        private void Symbol_NewLast(Symbol symbol, Last a1)
        {
            this.needUpdateLevel2 = true;
        }
        #endregion Symbol events subscription

        #region ICustomizable


        /// <summary>
        /// The General and Level2 groups come first. Renderers that implement IGeneralRendererGroup
        /// are nested under a Rendering group keyed by renderer Name, and the items of all other
        /// renderers are added flat at the top level.
        /// </summary>
        public virtual IList<SettingItem> Settings
        {
            get
            {
                var allItems = new List<SettingItem>();

                if (this.GeneralSettings != null)
                    allItems.Add(new SettingItemGroup(sett.g_ml0.General, this.GeneralSettings.Settings, 0) { Text = loc._("General settings") });

                if (this.model != null)
                    allItems.Add(new SettingItemGroup(sett.g_ml0.Level2, this.model.Settings, 0) { Text = loc._("Level2 settings") });

                var rendererSettigns = new List<SettingItem>();

                foreach (var r in this.Renderers)
                    if (r is IGeneralRendererGroup)
                        rendererSettigns.Add(new SettingItemGroup(r.Name, r.Settings, 0) { Text = r.Name });

                    else
                        allItems.AddRange(r.Settings);

                allItems.Add(new SettingItemGroup(sett.g_ml0.Rendering, rendererSettigns, 0));

                return allItems;
            }
            // This reverses the getter's layout. Renderers outside the Rendering group receive the
            // whole list and take their own items from it, while grouped renderers are matched by
            // Name. Afterwards the row height is recomputed, which needs both the model and
            // GeneralSettings, and then layout and a redraw follow.
            set
            {
                var items = new SettingsHolder(value);

                if (items.TryGetValue(sett.g_ml0.General, out var general))
                {
                    if (this.GeneralSettings is not null)
                        this.GeneralSettings.Settings = (IList<SettingItem>)general.Value;
                }

                if (items.TryGetValue(sett.g_ml0.Level2, out var level2))
                {
                    if (this.model is not null)
                        this.model.Settings = (IList<SettingItem>)level2.Value;
                }

                foreach (var r in this.Renderers)
                    if (r is not IGeneralRendererGroup)
                        r.Settings = value;

                if (items.TryGetValue(sett.g_ml0.Rendering, out var rendering))
                {
                    var renderers = new SettingsHolder(rendering.Value as IList<SettingItem>);

                    foreach (var item in renderers)
                    {
                        // Matching is by Name: if two renderers share a name, only the first gets
                        // the group, and keys with no matching renderer are skipped.
                        var renderer = this.Renderers.FirstOrDefault(r => r.Name == item.Key);
                        if (renderer is not null)
                            renderer.Settings = item.Value.Value as IList<SettingItem>;
                    }
                }

                this.model.Tick_HeightPixel = (int)Math.Ceiling(this.GeneralSettings.MainTextFont.GetHeight()) + 7;

                this.LayoutRenderers();
                this.RedrawBuffer();
            }
        }

        /// <summary>
        /// Marks the buffer dirty and calls TickAsync on each renderer without awaiting the result.
        /// </summary>
        public void OnTimerTick()
        {
            renderingControl.IsDirty = true;
            foreach (var item in Renderers)
                item.TickAsync();

        }

        /// <summary>
        /// One background iteration: advance the model's timer, expire the auto-scroll counter,
        /// recalculate if flagged, scroll one step if ScrollMode is Up or Down (which restarts the
        /// counter), and mark the buffer dirty only after a recalculation.
        /// </summary>
        protected virtual void InstanceOnTimer1BackgrEvent()
        {
            if (model == null) return;

            model.TimerTick();

            if (this.AutoScrollData > this.AutoScrollDelay)
            {
                this.AutoScrollData = -1;
            }

            var needRedraw = false;
            if (this.needUpdateLevel2)
            {
                this.needUpdateLevel2 = false;
                this.model.RecalculateItems();
                needRedraw = true;
            }

            if (this.model.ScrollMode == ScrollMode.Up)
            {
                this.model.ScrollUp(1);
                this.AutoScrollData = 0;
            }
            else if (this.model.ScrollMode == ScrollMode.Down)
            {
                this.model.ScrollDown(1);
                this.AutoScrollData = 0;
            }

            if (needRedraw)
                this.renderingControl.IsDirty = true;

            if (this.AutoScrollData != -1)
                this.AutoScrollData++;
        }

        /// <summary>
        /// The flag is cleared before recalculating on the spot, because any pending recalculation
        /// is covered by this one; with no model, only the flag is cleared.
        /// </summary>
        public virtual void ResetScale()
        {
            this.model?.ResetScale();
            this.needUpdateLevel2 = false;
            this.model?.RecalculateItems();
        }
        #endregion ICustomizable

        /// <summary>
        /// Teardown order: symbol handlers, latency observer, cancel the background loop, then the
        /// buffer and renderers (each renderer failure is logged), then the native event handlers
        /// and finally the base class. It reads model.Symbol, so the model must exist.
        /// </summary>
        public override void Dispose()
        {

            this.UnsubscribeFromSymbolEvents(this.model.Symbol);
            this.dataLatencyObserver.Dispose();

            if (_source != null)
            {
                _source?.Cancel();
                _source.Dispose();
                _source = null;
            }

            if (this.renderingControl != null)
            {
                this.renderingControl.Dispose();
            }

            foreach (var r in this.Renderers)
            {
                try
                {
                    r.Dispose();
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
            this.Renderers.Clear();

            if (this.NativeControl != null)
            {
                this.NativeControl.MouseDownNative -= this.Native_MouseDown;
                this.NativeControl.MouseMoveNative -= this.Native_MouseMove;
                this.NativeControl.MouseUpNative -= this.NativeControlOnMouseUp;
                this.NativeControl.MouseWheelNative -= this.NativeControlOnMouseWheel;
                this.NativeControl.MouseClickNative -= this.NativeControlOnMouseClick;
                this.NativeControl.MouseEnterNative -= this.NativeControlOnMouseEnter;
                this.NativeControl.MouseLeaveNative -= this.NativeControlOnMouseLeave;
                this.NativeControl = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Returns the first non-empty item set from the renderers, in list order. A renderer that
        /// throws is logged and skipped, and null is returned when none supplies items.
        /// </summary>
        private IEnumerable<NativeMenuItem>? GetContextMenuItems(NativeMouseEventArgs a)
        {
            foreach (var item in this.Renderers)
            {
                try
                {
                    var items = item.GetMenuItems(a);
                    if (items != null && items.Count() > 0)
                        return items;
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }

            return null;
        }

        #region Mouse related

        /// <summary>
        /// Enter and leave discard the native arguments and pass EventArgs.Empty on to the
        /// handlers.
        /// </summary>
        private void NativeControlOnMouseLeave(NativeMouseEventArgs a) => this.OnMouseLeave(EventArgs.Empty);

        private void NativeControlOnMouseEnter(NativeMouseEventArgs a) => this.OnMouseEnter(EventArgs.Empty);

        private void NativeControlOnMouseWheel(NativeMouseEventArgs a) => OnMouseWheel(new ScalperMouseNativeEventArgs(a));

        private void NativeControlOnMouseUp(NativeMouseEventArgs a) => OnMouseUp(new ScalperMouseNativeEventArgs(a));

        /// <summary>
        /// Virtual so that subclasses can intercept native move events before they are wrapped and
        /// dispatched.
        /// </summary>
        protected virtual void Native_MouseMove(NativeMouseEventArgs obj) => OnMouseMove(new ScalperMouseNativeEventArgs(obj));

        private void Native_MouseDown(NativeMouseEventArgs a) => this.OnMouseDown(new ScalperMouseNativeEventArgs(a));

        private void NativeControlOnMouseClick(NativeMouseEventArgs a) => this.OnMouseClick(new ScalperMouseNativeEventArgs(a));
        #endregion Mouse related

        /// <summary>
        /// Returns the buffer's current image, whichever frame Draw last completed.
        /// </summary>
        public override IntPtr Render() => this.renderingControl.CurrentImage;
    }
}
