/*
 * Level2DataItemBase carries the public fields shared by row items: type, price, size, cumulative,
 * imbalance and broker. ScalperDataItemBase adds an additional type, which its constructor sets to
 * None, and a DetailedLevels array that stays null until assigned.
 */
using System;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    public abstract class Level2DataItemBase
    {
        public ScalperDataItemType Type;
        public double Price;
        public double Size;
        public double Cumulative;
        public double Imbalance;
        public string Broker;
    }

    public class ScalperDataItemBase : Level2DataItemBase
    {
        public ScalperDataItemAdditionalType AdditionalType;
        private Level2Item[] detailedLevels;

        public Level2Item[] DetailedLevels
        {
            get { return detailedLevels; }
            set { detailedLevels = value; }
        }

        public ScalperDataItemBase()
        {
            AdditionalType = ScalperDataItemAdditionalType.None;
        }
    }
}
