/*
 * Orders are compared by LastUpdateTime unless the comparer is built with ById, which compares Id
 * instead; the parameterless constructor picks ByTime.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace LadderAreas
{
	internal sealed class ScalperOrderComparer : IComparer<IOrder>
	{
		private readonly ScalperOrderComparerType comparerType;

		public ScalperOrderComparer()
		{
			comparerType = ScalperOrderComparerType.ByTime;
		}

		public ScalperOrderComparer(ScalperOrderComparerType type)
		{
			comparerType = type;
		}

		public int Compare(IOrder order1, IOrder order2)
		{
			if (order1 == null || order2 == null)
			{
				// A null on either side is reported as equal rather than ordered.
				return 0;
			}
			int num = ((comparerType != ScalperOrderComparerType.ById) ? order1.LastUpdateTime.CompareTo(order2.LastUpdateTime) : order1.Id.CompareTo(order2.Id));
			return num;
		}
	}
}
