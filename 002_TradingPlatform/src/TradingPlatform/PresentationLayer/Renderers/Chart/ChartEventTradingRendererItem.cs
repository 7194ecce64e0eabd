/*
 * Holds one strike of the renderer: the strike price, the put and call option symbols, the
 * positions matched to them, and the screen rectangles that the renderer's Draw fills on each
 * pass. Zones for the Yes side are created with Symbol 0 and zones for the No side with Symbol 1,
 * and the Yes, No and close zones receive click actions from the renderer. HitTest starts at
 * generalZone and walks down through SubZones to the deepest zone containing the point, falling
 * back to generalZone.
 */
using System;
using System.Linq;

using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Represents one price element inside the ChartEventTradingRenderer.
    /// </summary>
    public class ChartEventTradingRendererItem
    {
        /// <summary>
        /// Strike price, converted to a screen Y each time the item is drawn.
        /// </summary>
        public double Price;
        /// <summary>
        /// Either option may be null when the series has only a put or only a call at this price.
        /// </summary>
        public Symbol Put;
        public Symbol Call;

        /// <summary>
        /// Filled by the renderer's UpdatePositions, and null when the account has no position in
        /// that option.
        /// </summary>
        public Position PutPosition;
        public Position CallPosition;

        /// <summary>
        /// Rectangle of the whole popup, and the root zone for HitTest.
        /// </summary>
        public ChartEventTradingRendererRectangleZone generalZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.None };

        public ChartEventTradingRendererRectangleZone HeaderZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.None };
        public ChartEventTradingRendererRectangleZone RisksZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.None };
        /// <summary>
        /// Buy button zones. The renderer sets their ClickAction to buy the call for Yes and the
        /// put for No.
        /// </summary>
        public ChartEventTradingRendererRectangleZone YesZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.YesZone, Symbol = 0 };
        public ChartEventTradingRendererRectangleZone NoZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.NoZone, Symbol = 1 };

        public ChartEventTradingRendererRectangleZone YesQuoteZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.None, Symbol = 0 };
        public ChartEventTradingRendererRectangleZone YesQntZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.None, Symbol = 0 };
        public ChartEventTradingRendererRectangleZone YesPnLZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.None, Symbol = 0 };
        public ChartEventTradingRendererRectangleZone YesCloseZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.YesCloseZone, Symbol = 0 };
        public ChartEventTradingRendererRectangleZone NoQuoteZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.None, Symbol = 1 };
        public ChartEventTradingRendererRectangleZone NoQntZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.None, Symbol = 1 };
        public ChartEventTradingRendererRectangleZone NoPnLZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.None, Symbol = 1 };
        public ChartEventTradingRendererRectangleZone NoCloseZone = new ChartEventTradingRendererRectangleZone() { Type = ChartEventTradingRendererRectangleZoneType.NoCloseZone, Symbol = 1 };

        /// <summary>
        /// True when the call's ask or the put's ask is a number, and false only when both are NaN.
        /// </summary>
        public bool HasBids => !Double.IsNaN(Call.Ask) || !Double.IsNaN(Put.Ask);

        /// <summary>
        /// Every item starts collapsed. The renderer's click handler flips this flag and keeps at
        /// most one item expanded.
        /// </summary>
        public bool Collapsed = true;

        /// <summary>
        /// The small strike button, 16×16 pixels, positioned by Draw.
        /// </summary>
        public System.Drawing.Rectangle Rectangle;

        /// <summary>
        /// Rectangle zone that is current hovered under mouse cursor.
        /// </summary>
        public ChartEventTradingRendererRectangleZone CurrentHoveredZone;

        /// <summary>
        /// Depth-first search: takes the first subzone that contains the point, then searches that
        /// zone's own subzones, returning the deepest match. Returns null when no subzone of the
        /// given zone contains the point.
        /// </summary>
        private ChartEventTradingRendererRectangleZone _hitTest(System.Drawing.Point location, ChartEventTradingRendererRectangleZone generalZone)
        {
            foreach (var zone in generalZone.SubZones)
            {
                if (zone.Rectangle.Contains(location))
                {
                    var subZone = _hitTest(location, zone);
                    if (subZone != null)
                        return subZone;
                    else
                        return zone;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches specific rectangle zone on mouse location, if not found returns `General` zone
        /// </summary>
        /// <param name="mousePosition"></param>
        /// <returns></returns>
        public ChartEventTradingRendererRectangleZone HitTest(System.Drawing.Point mousePosition)
        {
            // Never returns null: a point outside every subzone yields generalZone itself.
            var zone = _hitTest(mousePosition, generalZone);
            if (zone == null)
                return generalZone;
            return zone;
        }
    }
}
