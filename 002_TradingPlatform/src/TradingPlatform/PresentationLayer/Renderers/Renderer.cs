/*
 * Base for controls that are drawn into an image and handed to a native control. A subclass
 * overrides Render, and Refresh passes its result to the control. The constructor hooks the
 * control's resize and theme events, which re-raise Resize and rebuild the no-data brushes.
 * DrawNoData centers an optional glyph, message and comment, leaving out any part that doesn't
 * fit. ShowMainRendererMenu builds the context menu from the renderer's own items and the common
 * items, then raises ContextMenuReady so handlers can adjust it.
 */
namespace TradingPlatform.PresentationLayer.Renderers
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
	
	using TradingPlatform.BusinessLayer.DataBinding;
	using TradingPlatform.BusinessLayer.Utils;
    using TradingPlatform.PresentationLayer.Renderers.Chart;
    using TradingPlatform.PresentationLayer.Plugins;


    public class Renderer : BindableEntity, IRenderer, IThemeChanged, IDisposable
    {
        #region Fields

        #region Control

        private readonly IList<NativeMenuItem> _contextMenuItems;
        private readonly NativeContextMenu _mainContextMenu;
        private readonly IEnumerable<NativeMenuItem> _commonMenuItems;


        #endregion

        #region Drawing

        /// <summary>
        /// Null until OnThemeChanged first runs, and DrawNoData draws with these brushes, so
        /// OnThemeChanged must have run before any no-data drawing.
        /// </summary>
        private Brush _noDataInfoBrush;
        private Brush _noDataMessageBrush;
        private Brush _noDataCommentBrush;
        private readonly Font _noDataFont;
        private readonly Font _noDataCommentFont;
        private readonly Font _noDataGlyphFont;

        #endregion

        #endregion

        #region Events

        public event Action<NativeContextMenu> ContextMenuReady;
        public event Action<TableFilterMenu> TableFilterMenuReady;
        public event Action<object[]> OnDoDragDrop;
        public event Action Resize;

        #endregion

        #region Properties

        #region Drawing

        public string NoDataGlyph { get; set; }

        #endregion

        #region Control


        public IList<NativeMenuItem> ContextMenuItems { get { return this._contextMenuItems; } }

        public INativeLayout Layout => NativeControl?.Layout;

        /// <summary>
        /// Unlike Layout, this reads NativeControl with no null check.
        /// </summary>
        public Rectangle Bounds => NativeControl.Bounds;

        protected NativeContextMenu MainContextMenu
        {
            get { return _mainContextMenu; }
        }


        /// <summary>
        /// Subclasses can override this to supply the items placed after the renderer's own items
        /// in the main menu.
        /// </summary>
        protected virtual IEnumerable<NativeMenuItem> CommonMenuItems { get { return this._commonMenuItems; } }

        protected IRenderingNativeControl NativeControl { get; set; }


        #endregion

        #endregion

        /// <summary>
        /// The control must not be null, because its events are subscribed here.
        /// </summary>
        protected Renderer(IRenderingNativeControl renderingNativeControl)
        {
            this.NativeControl = renderingNativeControl;
            this.NativeControl.Resize += OnResize;
            this.NativeControl.OnThemeChangedEvent += this.OnThemeChanged;

            this._contextMenuItems = new List<NativeMenuItem>();
            this._commonMenuItems = new List<NativeMenuItem>();
            this._mainContextMenu = new NativeContextMenu(new NativeMenuItem[0]);

            this._noDataFont = Resources.Fonts.UbuntuMedium18;
            this._noDataCommentFont = Resources.Fonts.UbuntuMedium12;
            this._noDataGlyphFont = Resources.Fonts.NoDataFont72;
        }

        #region Methods
        public bool Focus()
        {
            return this.NativeControl.Focus();
        }

        public Point PointToScreen(int x, int y)
        {
            return this.NativeControl.PointToScreen(x, y);
        }

        /// <summary>
        /// Creates new brushes from the current theme on each call. The glyph and the comment use
        /// the secondary text color, and the message uses the primary.
        /// </summary>
        public virtual void OnThemeChanged()
        {
            _noDataInfoBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
            _noDataMessageBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            _noDataCommentBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Rebuilds the menu on each call. It adds the renderer's own items and a separator only
        /// when there are any, then adds the common items. For example, two own items and three
        /// common items give own, own, separator, then the three common items.
        /// </summary>
        protected void ShowMainRendererMenu(Point position)
        {
            if (_mainContextMenu == null)
            {
                return;
            }
            this._mainContextMenu.Position = position;
            this._mainContextMenu.Items.Clear();

            IList<NativeMenuItem> contextMenuItems = this.ContextMenuItems;
            if ((contextMenuItems != null) && (contextMenuItems.Count > 0))
            {
                this._mainContextMenu.Items.AddRange(this.ContextMenuItems);
                this._mainContextMenu.Items.Add(new NativeMenuSeparator());
            }

            this._mainContextMenu.Items.AddRange(CommonMenuItems);

            this.CallContextMenuReady(this._mainContextMenu);
        }
        #endregion

        #region Methods Drawing

        /// <summary>
        /// The base returns zero; subclasses return the image handle the native control should
        /// show.
        /// </summary>
        public virtual IntPtr Render()
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Renders on the calling thread and passes the result straight to the native control.
        /// </summary>
        protected void Refresh()
        {
            IntPtr bits = this.Render();
            this.NativeControl.RenderImage(bits);
        }

        /// <summary>
        /// Holds the graphics, the bounds and the height already claimed. It is passed by ref so
        /// that each MeasureNoDataPart call sees the space used by earlier calls.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct RenderNoDataData
        {
            public Graphics Gr;

            public Rectangle Rect;
            public float UsedHeight;
        }

        /// <summary>
        /// Returns empty for null or empty text, and also when the text plus a 10-pixel margin
        /// won't fit in the height left; otherwise it claims the text's height. For example, with
        /// bounds 100 high and 40 already used, a part 55 high needs 105 and is left out.
        /// </summary>
        private static SizeF MeasureNoDataPart(string text, Font font, ref RenderNoDataData rd)
        {
            if (string.IsNullOrEmpty(text))
            {
                return SizeF.Empty;
            }

            SizeF textSize = rd.Gr.MeasureString(text, font);
            if (rd.Rect.Height < rd.UsedHeight + textSize.Height + 10)
            {
                return SizeF.Empty;
            }

            rd.UsedHeight += textSize.Height;
            return textSize;
        }

        /// <summary>
        /// Draws the specified message in the center of this RendererControl if there is no data.
        /// </summary>
        /// <param name="gr">Graphics object.</param>
        /// <param name="noDataMessage">The message to draw.</param>
        /// <param name="noDataComment">The 'comment'.</param>
        protected void DrawNoData(Graphics gr, string noDataMessage, string noDataComment)
        {
            RenderNoDataData rd;
            rd.Gr = gr;
            rd.Rect = this.Bounds;
            rd.UsedHeight = 0;

            // Parts are measured in the order message, comment, glyph, so when space runs short
            // the glyph is dropped first, even though it is drawn on top.
            SizeF s1 = MeasureNoDataPart(noDataMessage, this._noDataFont, ref rd);
            SizeF s2 = MeasureNoDataPart(noDataComment, this._noDataCommentFont, ref rd);
            SizeF s3 = MeasureNoDataPart(this.NoDataGlyph, this._noDataGlyphFont, ref rd);

            // Centers the whole block vertically: with bounds 200 high and 80 used, y is 60.
            float y = (rd.Rect.Height - rd.UsedHeight) / 2;

            if (s3 != SizeF.Empty)
            {
                rd.Gr.DrawString(this.NoDataGlyph, this._noDataGlyphFont, this._noDataInfoBrush,
                                 (rd.Rect.Width - s3.Width) / 2, y);
                y += s3.Height;
            }

            if (s1 != SizeF.Empty)
            {
                rd.Gr.DrawString(noDataMessage, this._noDataFont, this._noDataMessageBrush, (rd.Rect.Width - s1.Width) / 2, y);
                y += s1.Height;
            }

            if (s2 != SizeF.Empty)
            {
                // The comment is placed differently from the other parts. It uses
                // Utils.StringFormatCenterCenter at the horizontal midpoint and half its height
                // below y, instead of a computed left edge.
                rd.Gr.DrawString(noDataComment, this._noDataCommentFont, this._noDataCommentBrush, rd.Rect.Width / 2f, y + s2.Height / 2, Utils.StringFormatCenterCenter);
            }
        }


        #endregion

        #region Implementaition of IRenderer

        /// <summary>
        /// Used before creation of menu, so we can give to application chanсe to attach own menu items/events.
        /// </summary>
        protected void CallContextMenuReady(NativeContextMenu nativeContextMenu)
        {
            this.ContextMenuReady?.Invoke(nativeContextMenu);
        }
        public void CallFilterMenuReady(TableFilterMenu tableFilterMenu)
        {

            this.TableFilterMenuReady?.Invoke(tableFilterMenu);
        }

        protected void CallOnDoDragDrop(object[] data)
        {
            OnDoDragDrop?.Invoke(data);
        }

        /// <summary>
        /// Called through the control's Resize event, which the constructor hooked up. Overrides
        /// should call the base so the Resize event still fires.
        /// </summary>
        public virtual void OnResize()
        {
            this.Resize?.Invoke();
        }

        #endregion
    }
}
