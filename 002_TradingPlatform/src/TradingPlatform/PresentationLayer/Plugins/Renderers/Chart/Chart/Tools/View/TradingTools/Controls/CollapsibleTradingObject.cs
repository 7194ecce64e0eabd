/*
 * Base for chart trading plates that collapse to a compact form and raise a close event. The
 * constructor creates a shared price label and shadow, and Initialize gives the label its font and
 * vertical text offset. Setting IsCollapsed or IsHovered recomputes which controls are visible,
 * and IsCollapsed first lets the subclass reshape its glyph button's edges. A subclass wires its
 * buttons to GlyphButton_OnClick, which flips the collapsed state through the virtual property so
 * any override runs. It wires its close button to CloseGlyphButton_OnClick, which raises OnClose.
 */
using System;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
    public abstract class CollapsibleTradingObject : MouseProcessingObject, IThemeChanged
    {
        protected const string CloseCrossGlyph = "\uE945";
        protected const string UncollapseGlyph = "\uE904";
        protected const string CollapseGlyph = "\uE90C";
        protected const int SPACE_BETWEEN_CONTOLS = 5;

        private readonly string glyph;

        private System.Drawing.Point location;
        private bool errorMode;
        private bool isBodyHovered;
        private bool isMouseCaptured;
        private bool isCollapsed;
        private bool isHovered;

        protected InfoRectangleController priceController;
        protected ShadowController shadowController;

        private event EventHandler<EventArgs> closeAction;
        private event EventHandler<EventArgs> collapseStateChangedAction;

        public event EventHandler<EventArgs> OnClose
        {
            add => closeAction = (EventHandler<EventArgs>)Delegate.Combine(closeAction, value);
            remove => closeAction = (EventHandler<EventArgs>)Delegate.Remove(closeAction, value);
        }
        public event EventHandler<EventArgs> OnCollapseStateChanged
        {
            add => collapseStateChangedAction = (EventHandler<EventArgs>)Delegate.Combine(collapseStateChangedAction, value);
            remove => collapseStateChangedAction = (EventHandler<EventArgs>)Delegate.Remove(collapseStateChangedAction, value);
        }

        protected virtual string Glyph => glyph;
		public System.Drawing.Point Location { get => location; set => location = value; }
        public bool ErrorMode { get => errorMode; set => errorMode = value; }
        public bool IsBodyHovered { get => isBodyHovered; protected set => isBodyHovered = value; }
        public bool IsMouseCaptured { get => isMouseCaptured; protected set => isMouseCaptured = value; }
        /// <summary>
        /// Edges are updated before visibility, so both steps see the new value. There is no change
        /// check, so assigning the same value runs both updates again.
        /// </summary>
        public virtual bool IsCollapsed { get => isCollapsed; set { isCollapsed = value; UpdateGleyphButtonEdges(); UpdateControlsVisibility(); } }
        public virtual bool IsHovered { get => isHovered; set { isHovered = value; UpdateControlsVisibility(); } }

        public CollapsibleTradingObject()
        {
            shadowController = new ShadowController();
            priceController = new InfoRectangleController();
        }

        public virtual void Initialize()
        {
            priceController.Font = Resources.Fonts.UbuntuMedium10;
            priceController.TextYCorrection = -1;
        }
        protected abstract void UpdateGleyphButtonEdges();
        protected virtual void UpdateControlsVisibility()
        {
            // The price label stays visible while expanded; while collapsed it shows only on
            // hover. For example, collapsed and not hovered gives false, and collapsed and hovered
            // gives true.
            priceController.IsVisible = IsCollapsed == false || IsHovered;
        }

        protected void InvokeOnClose()
        {
            closeAction?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// The property setter is virtual, so a subclass override of IsCollapsed also runs on
        /// click.
        /// </summary>
        protected void GlyphButton_OnClick(object sender, EventArgs e)
        {
            IsCollapsed = !IsCollapsed;
        }
        protected void CloseGlyphButton_OnClick(object sender, EventArgs e)
        {
            InvokeOnClose();
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // The null check lets this run even before the constructor has assigned
            // priceController.
            priceController?.OnThemeChanged();
        }
    }
}
