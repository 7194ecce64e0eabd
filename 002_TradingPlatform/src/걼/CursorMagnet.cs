/*
 * Places an info window rectangle next to the last mouse position, inside the chart's client area.
 * Callers set the mouse state properties. UpdateLocation reads only LastMouseMove and the chart
 * window given to the constructor, and changes the passed rectangle in place.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;

namespace 걼
{
    /// <summary>
    /// Определяет возможное расположение InfoWindow.
    /// </summary>
    internal class CursorMagnet : 걼걔
    {
        private const int OFFSET = 15;

        /// <summary>
        /// Текущие координаты курсора.
        /// </summary>
        private Point currentMousePosition;

        private bool isMouseIn;

        /// <summary>
        /// Позиция курсора последнего MouseMove.
        /// </summary>
        private Point lastMouseMove;

        private bool isMouseLeaveChart;
        private ChartWindow chartWindow;

        /// <summary>
        /// Текущие координаты курсора.
        /// </summary>
        public Point CurrentMousePosition
        {
            get
            {
                return currentMousePosition;
            }

            set
            {
                currentMousePosition = value;
            }
        }

        public bool IsMouseIn
        {
            get
            {
                return isMouseIn;
            }

            set
            {
                isMouseIn = value;
            }
        }

        /// <summary>
        /// Позиция курсора последнего MouseMove.
        /// </summary>
        public Point LastMouseMove
        {
            get
            {
                return lastMouseMove;
            }

            set
            {
                lastMouseMove = value;
            }
        }

        public bool IsMouseLeaveChart
        {
            get
            {
                return isMouseLeaveChart;
            }

            set
            {
                isMouseLeaveChart = value;
            }
        }

        public CursorMagnet(ChartWindow window)
        {
            chartWindow = window;
        }

        /// <summary>
        /// Метод выравнивания InfoWindow относительно курсора(MouseMove).
        /// </summary>
        /// <param name="infoWindow">InfoPanel для редактирования.</param>
        /// <returns>Тип прилипания.</returns>
        public InfoWindowDockingType UpdateLocation(ref Rectangle infoWindow, InfoWindowDockingType dockingType, Rectangle cursorRectangle, Rectangle controlRectangle)
        {
            // The default spot is 15 px right of and below the cursor.
            infoWindow.Location = new Point(LastMouseMove.X+OFFSET, LastMouseMove.Y+OFFSET);

            // If the window would reach the client's right edge, it flips to the cursor's left;
            // only then is it also flipped above the cursor when it would pass the bottom.
            // Example: cursor X 700, width 200 and client right 800 give 715 + 200 >= 800, so X
            // becomes 700 - 15 - 200 = 485.
            if (LastMouseMove.X + OFFSET + infoWindow.Width >= chartWindow.ClientRectangle.Right)
            {
                infoWindow.X = LastMouseMove.X - OFFSET - infoWindow.Width; //right

                if (LastMouseMove.Y + OFFSET + infoWindow.Height + chartWindow.PaddingTop > chartWindow.ClientRectangle.Bottom)
                {
                    infoWindow.Y = LastMouseMove.Y - OFFSET - infoWindow.Height;//bottom 
                }
            }

            // These two clamps run after the flips and pull the window back inside, using client
            // height plus PaddingTop as the lower limit.
            if (infoWindow.Bottom > chartWindow.ClientRectangle.Height + chartWindow.PaddingTop)//bottom validation
            {
                infoWindow.Y = chartWindow.ClientRectangle.Height + chartWindow.PaddingTop - infoWindow.Height;
            }

            if (infoWindow.Right > chartWindow.ClientRectangle.Right)//right validation
            {
                infoWindow.X = chartWindow.ClientRectangle.Right - infoWindow.Width;
            }

            // Returns None in every case.
            return InfoWindowDockingType.None;
        }
    }
}
