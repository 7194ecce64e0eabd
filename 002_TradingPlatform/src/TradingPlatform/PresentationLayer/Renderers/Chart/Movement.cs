using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{

    // Контейнер информации о перетаскивании объекта
    public class Movement
    {
        int prevX;
        internal bool HardReset;
        internal bool Allowed;
        internal int SelectedPointIndex;
        internal bool IsSelected;
        /// <summary>
        /// True from the start of a drag until it finishes.
        /// </summary>
        internal bool Moving;
        /// <summary>
        /// Whether dragged points snap to the candles.
        /// </summary>
        internal bool CandleSnap = true;
        internal int PrevX 
        { 
            get
            {
                return prevX;
            }
            set
            {
                prevX = value;
            }
        }
        internal int PrevY;
        
        /// <summary>
        /// Null means no snapshot of control points has been taken for the current drag.
        /// </summary>
        public double[][] PrevScreenPoints; //prev screen points for all control points

        //Coordinates of mouse screen on previous position
        internal Point LastScreenPos;

        // Конструктор контейнера информации о перетаскивании объекта
        internal Movement()
        {
            // -1 means no control point is being dragged; Allowed starts true so moving is
            // permitted until something clears it.
            SelectedPointIndex = -1;
            Allowed = true;
        }
    }
}
