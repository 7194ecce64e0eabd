/*
 * Keeps a color together with a matching pen and solid brush. Setting Color builds a new pen and
 * brush from it, and Dispose disposes whichever of the two exist.
 */
namespace TradingPlatform.PresentationLayer.Renderers
{
    using System;
    using System.Drawing;

    public class ColorResource : IDisposable
    {
        private Color color;
        private Pen pen;
        private Brush brush;

        public Color Color
        {
            get => this.color;
            set
            {
                this.color = value;
                this.Pen = new Pen(this.color);
                this.Brush = new SolidBrush(this.color);
            }
        }

        public Pen Pen
        {
            get => this.pen;
            private set => this.pen = value;
        }

        public Brush Brush
        {
            get => this.brush;
            private set => this.brush = value;
        }

        /// <summary>
        /// Pen and brush stay null until Color is first set; Dispose allows for that case.
        /// </summary>
        public ColorResource()
        {
        }

        public ColorResource(Color c)
        {
            this.Color = c;
        }

        public void Dispose()
        {
            this.Pen?.Dispose();
            this.Brush?.Dispose();
        }
    }
}
