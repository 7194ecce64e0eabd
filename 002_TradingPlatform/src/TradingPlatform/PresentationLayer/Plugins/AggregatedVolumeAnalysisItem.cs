/*
 * Sums one chosen volume analysis field across many items: AddData adds that field's value from
 * each item to a running total, GetValue returns the total, and ClearData resets it to zero.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Plugins
{
    internal class AggregatedVolumeAnalysisItem : IVolumeAnalysisItem
    {
        double currentValue;
        readonly VolumeAnalysisField field;

        public AggregatedVolumeAnalysisItem(VolumeAnalysisField field)
        {
            this.field = field;

            ClearData();
        }

        public void AddData(VolumeAnalysisItem item)
        {
            var val = item.GetValue(field);
            currentValue += val;
        }

        public double GetValue(VolumeAnalysisField field)
        {
            // Asking for any other field throws ArgumentException rather than returning zero.
            if(field == this.field)
                return currentValue;

            throw new ArgumentException("Only value defined in constructor is available for this item.");
        }

        public void ClearData()
        {
            currentValue = 0;
        }
    }
}
