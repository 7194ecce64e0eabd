/*
 * Holds a buy brush and a sell brush for callers to read and replace; both start as solid brushes
 * of Color.Empty, which is fully transparent, until a caller assigns others.
 */
using System.Drawing;

namespace 걼
{
    internal class CursorInfoPanelDrawingHelper
    {
        private SolidBrush buyBrush;

        private SolidBrush sellBrush;

        public SolidBrush BuyBrush
        {
            get
            {
                return buyBrush;
            }

            set
            {
                buyBrush = value;
            }
        }

        public SolidBrush SellBrush
        {
            get
            {
                return sellBrush;
            }

            set
            {
                sellBrush = value;
            }
        }

        public CursorInfoPanelDrawingHelper()
        {
            BuyBrush = new SolidBrush(System.Drawing.Color.Empty);
            SellBrush = new SolidBrush(System.Drawing.Color.Empty);
        }
    }
}
