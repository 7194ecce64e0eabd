/*
 * Orders positions by OpenTime, earliest first in an ascending sort; a null on either side is
 * reported as equal.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace LadderAreas
{
	internal sealed class ScalperPositionComparer : IComparer<Position>
	{
		public int Compare(Position order1, Position order2)
		{
			if (order1 == null || order2 == null)
			{
				return 0;
			}
			return order1.OpenTime.CompareTo(order2.OpenTime);
		}
	}
}
