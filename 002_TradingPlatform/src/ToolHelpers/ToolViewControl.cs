/*
 * Holds the geometry of one price-target zone: a target rectangle, an optional cross rectangle
 * sharing the target's vertical span, and an arrow. SetTarget must run first, because it clears
 * the cross and arrow, and SetCross reads the target's Y and Height.
 */
namespace ToolHelpers
{
    using System;
    using System.Drawing;

    internal class TargetArea
    {
        private Rectangle targetRectangle;
        private Rectangle crossRectangle;
        private AreaArrow arrow;

        internal Rectangle TargetRectangle
        {
            get
            {
                return this.targetRectangle;
            }

            private set
            {
                this.targetRectangle = value;
            }
        }

        internal Rectangle CrossRectangle
        {
            get
            {
                return this.crossRectangle;
            }

            private set
            {
                this.crossRectangle = value;
            }
        }

        internal AreaArrow Arrow
        {
            get
            {
                return this.arrow;
            }

            private set
            {
                this.arrow = value;
            }
        }

        public bool HasCross()
        {
            // A cross counts as present only when its rectangle differs from the default
            // Rectangle. SetTarget resets it, so this stays false until SetCross runs.
            return this.CrossRectangle != default;
        }

        internal void SetTarget(PointF toolPoint1, PointF toolPoint2)
        {
            // The corner is always toolPoint1, and only the size uses absolute differences; e.g.
            // (10,20) and (40,5) give X=10, Y=20, Width=30, Height=15. The int casts truncate
            // fractions.
            float width = Math.Abs(toolPoint1.X - toolPoint2.X);
            float height = Math.Abs(toolPoint1.Y - toolPoint2.Y);

            this.TargetRectangle = new Rectangle((int)toolPoint1.X, (int)toolPoint1.Y, (int)width, (int)height);

            this.CrossRectangle = default;
            this.Arrow = default;
        }

        internal void SetCross(int fitpoint1, int butPoint)
        {
            // The width is an absolute distance, but X is always fitpoint1; e.g. fitpoint1=100 and
            // butPoint=60 give X=100, Width=40.
            int lnth = Math.Abs(butPoint - fitpoint1);

            this.CrossRectangle = new Rectangle(fitpoint1, this.TargetRectangle.Y, lnth, this.TargetRectangle.Height);
        }

        internal void SetArrow(PointF point1, PointF point2)
        {
            this.Arrow = new AreaArrow(point1, point2);
        }
    }

    internal struct AreaArrow
    {
        private PointF start;
        private PointF end;

        public AreaArrow(PointF start, PointF end)
        {
            // Both fields must be assigned before the property setters can be called on this
            // struct, so they are zeroed first and then overwritten.
            this.start = default;
            this.end = default;
            this.Start = start;
            this.End = end;
        }

        public PointF Start
        {
            readonly get
            {
                return this.start;
            }

            private set
            {
                this.start = value;
            }
        }

        public PointF End
        {
            readonly get
            {
                return this.end;
            }

            private set
            {
                this.end = value;
            }
        }
    }
}
