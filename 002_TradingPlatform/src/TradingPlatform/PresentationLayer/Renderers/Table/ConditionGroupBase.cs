/*
 * Groups conditions under an ID from a shared counter; the first group gets 0.
 */
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class ConditionGroupBase
    {
        private static int IdCounter;
        public int GroupID = IdCounter++;
        public List<ConditionBase> Conditions = new();
    }
}
