/*
 * Holds the four screen points that PriceTargetCalculator.Calculate reads. The middle line's start
 * and end fix the bar range and the entry price. Of the upper and lower lines, only the start
 * points are read.
 */
using System.Drawing;

namespace 걼
{
	internal class PriceTargetLines
	{
		public PointF MiddleLineStart
		{
			get
			{
				return this.middleLineStart;
			}
			set
			{
				this.middleLineStart = value;
			}
		}

		public PointF MiddleLineEnd
		{
			get
			{
				return this.middleLineEnd;
			}
			set
			{
				this.middleLineEnd = value;
			}
		}

		public PointF UpperLineStart
		{
			get
			{
				return this.upperLineStart;
			}
			set
			{
				this.upperLineStart = value;
			}
		}

		public PointF LowerLineStart
		{
			get
			{
				return this.lowerLineStart;
			}
			set
			{
				this.lowerLineStart = value;
			}
		}

		public PriceTargetLines()
		{
		}

		private PointF middleLineStart;

		private PointF middleLineEnd;

		private PointF upperLineStart;

		private PointF lowerLineStart;
	}
}
