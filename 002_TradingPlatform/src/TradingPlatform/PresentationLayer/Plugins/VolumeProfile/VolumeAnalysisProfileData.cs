/*
 * Turns per-price volume analysis data into an array of profile items for one chosen field, and
 * finds a contiguous price band holding a given share of that field's total. Load copies the price
 * levels, optionally filtered to a price range and sorted. It also accumulates the totals, the
 * largest and second-largest values with their indexes, and the price extremes. Limit then grows a
 * band outward from the largest item and returns its bottom and top array indexes, so it depends
 * on the state Load sets.
 */
using System;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.VolumeProfile {
   internal class VolumeAnalysisProfileData {
       public VolumeAnalysisProfileItem[] DataItems { get; set; }
       public double MaxItem { get; set; }
       public int MaxItemIndex { get; set; }
       
       /// <summary>
       /// Same values as MaxItem, but with smaller amount
       /// </summary>
       public double MaxItem2 { get; set; }
       
       /// <summary>
       /// Same value as MaxItemIndex but with smaller amount
       /// </summary>
       public int MaxItemIndex2 { get; set; }

       public double HighestPrice { get; set; }
       public double LowestPrice { get; set; }

       /// <summary>
       /// Without a price range this is the field's value from the data's own total; with a range
       /// it is the sum of the field over the included levels.
       /// </summary>
       public double Total { get; set; }
       /// <summary>
       /// Sum of absolute values, filled only for Delta and DeltaPercent so negative levels do not
       /// cancel positive ones.
       /// </summary>
       public double DeltaTotal { get; set; }
       public double PercentTotal { get; set; }
       public VolumeAnalysisField Field { get; private set; }

       /// <summary>
       /// Sentinels make the first included price replace both extremes; MaxItemIndex stays 0 when
       /// no value is above zero.
       /// </summary>
       private VolumeAnalysisProfileData() {
           LowestPrice = double.MaxValue;
           HighestPrice = double.MinValue;
           MaxItemIndex = 0;
       }

       /// <summary>
       /// Grows a band from MaxItemIndex one level per loop, each time keeping whichever neighbour,
       /// below or above, has the larger absolute value, until the band reaches areaPerCent of
       /// GetTotal or covers every item.
       /// </summary>
       internal VolumeAnalysisProfileItemBoarders Limit(double areaPerCent) {
           int bottomPriceIndex, topPriceIndex;
           bottomPriceIndex = topPriceIndex = MaxItemIndex;
           if(areaPerCent == 100d) {
               bottomPriceIndex = 0;
               topPriceIndex = DataItems.Length - 1;
           }
           else {
               // Amount still needed once the peak is counted. With values 10, 30, 50, 20, 5 and a
               // total of 115, Limit(70) gives 80.5 - 50 = 30.5; then 30 below beats 20 above
               // (left 0.5), then 20 above beats 10 below, so the band is indexes 1 to 3.
               var localMax = areaPerCent / 100d * GetTotal() - MaxItem;
               // Edges before this step, used to undo the side that loses the comparison.
               var savedBottomPriceIndex = bottomPriceIndex;
               var savedTopPriceIndex = topPriceIndex;
               while(localMax > 0d) {
                   savedBottomPriceIndex = bottomPriceIndex;
                   savedTopPriceIndex = topPriceIndex;
                   double toAdd = 0d,
                       toSub = 0d;
                   --bottomPriceIndex;
                   if(bottomPriceIndex >= 0) {
                       var i = DataItems[bottomPriceIndex].Item.GetValue(Field);
                       if(i < 0d)
                           i = Math.Abs(i);
                       toAdd += i;
                   }
                   ++topPriceIndex;
                   if(topPriceIndex < DataItems.Length) {
                       var i2 = DataItems[topPriceIndex].Item.GetValue(Field);
                       if(i2 < 0d)
                           i2 = Math.Abs(i2);
                       toSub += i2;
                   }
                   // Ties go to the lower price. When both candidates are zero or out of range,
                   // neither branch runs and both edges stay widened.
                   if(toAdd >= toSub && toAdd != 0) {
                       localMax -= toAdd;
                       topPriceIndex = savedTopPriceIndex;
                   }

                   if(toAdd < toSub && toSub != 0) {
                       localMax -= toSub;
                       bottomPriceIndex = savedBottomPriceIndex;
                   }
                   // An edge may have stepped past the array while its side contributed nothing,
                   // so both are clamped before returning.
                   if(localMax <= 0) {
                       if(topPriceIndex >= DataItems.Length)
                           topPriceIndex = DataItems.Length - 1;
                       if(bottomPriceIndex <= 0)
                           bottomPriceIndex = 0;
                       break;
                   }

                   // Both sides exhausted: the band is the whole profile even though the target
                   // was not reached.
                   if(topPriceIndex >= DataItems.Length && bottomPriceIndex < 0) {
                       topPriceIndex = DataItems.Length - 1;
                       bottomPriceIndex = 0;
                       break;
                   }
               }
           }
           return new VolumeAnalysisProfileItemBoarders(bottomPriceIndex, topPriceIndex);
       }
       
       /// <summary>
       /// Loads raw volume analysis candle prices and creates a VolumeAnalysisProfileData
       /// </summary>
       /// <param name="fromPrice">Lowest that the class should return</param>
       /// <param name="toPrice">Highest that the class should return</param>
       internal static VolumeAnalysisProfileData Load(VolumeAnalysisData data, VolumeAnalysisField field, 
           bool sorted = true, 
           double fromPrice = double.MaxValue,
           double toPrice = double.MinValue) 
       {
           // Starts at -1 because it is incremented before each use, so the first item lands at
           // index 0.
           var includedKeys = -1;
           var vaData = new VolumeAnalysisProfileData {
               DataItems = new VolumeAnalysisProfileItem[data.PriceLevels.Count],
               Total = data.Total.GetValue(field),
               Field = field
           };
           var priceLevels = data.PriceLevels.Keys.ToList();
           // Filtering happens only when both bounds are given; with one default bound the whole
           // profile is used.
           if(fromPrice != double.MaxValue && toPrice != double.MinValue) {
               priceLevels = priceLevels.Where(p => p >= fromPrice && p <= toPrice).ToList();
               var total = 0d;
               foreach(var kvp in data.PriceLevels) {
                   if(kvp.Key < fromPrice || kvp.Key > toPrice)
                       continue;
                   
                   total += kvp.Value.GetValue(field);
               }

               // Rebuilt so the array is sized to the filtered count and Total covers only the
               // included levels.
               vaData = new VolumeAnalysisProfileData {
                   DataItems = new VolumeAnalysisProfileItem[priceLevels.Count],
                   Total = total,
                   Field = field
               };
           }
           // Dictionary key order is kept when unsorted; sorted gives ascending prices, which
           // Limit's below/above stepping assumes.
           if(sorted)
               priceLevels.Sort();
           foreach(var kvp in priceLevels) {
               includedKeys++;
               var value = data.PriceLevels[kvp].GetValue(field);
               vaData.DataItems[includedKeys] = new VolumeAnalysisProfileItem(kvp, data.PriceLevels[kvp]);
               if(IsDeltaOrDeltaPercent(field)) {
                   value = Math.Abs(value);
                   vaData.DeltaTotal += value;
               }
               // DeltaPercent passes both checks, so its absolute value is added to PercentTotal
               // as well.
               if(IsPercent(field)) {
                   vaData.PercentTotal += value;
               }
               // A new maximum demotes the old one to second place. Values 5, 8, 3 end with
               // MaxItem 8 at index 1 and MaxItem2 5 at index 0. Values at or below zero never
               // become a maximum, since both start at 0.
               if(vaData.MaxItem < value) {
                   if(vaData.MaxItem2 < vaData.MaxItem) {
                       vaData.MaxItem2 = vaData.MaxItem;
                       vaData.MaxItemIndex2 = vaData.MaxItemIndex;
                   }
                   
                   vaData.MaxItem = value;
                   vaData.MaxItemIndex = includedKeys;
               }
               else if(vaData.MaxItem2 < value) {
                   vaData.MaxItem2 = value;
                   vaData.MaxItemIndex2 = includedKeys;
               }
               if(vaData.HighestPrice < kvp)
                   vaData.HighestPrice = kvp;
               if(vaData.LowestPrice > kvp)
                   vaData.LowestPrice = kvp;
           }
           return vaData;
       }
       
       private static bool IsPercent(VolumeAnalysisField field) {
           return field == VolumeAnalysisField.RatioBidAgainstAsk ||
                  field == VolumeAnalysisField.RatioAskAgainstBid ||
                  field == VolumeAnalysisField.DeltaPercent ||
                  field == VolumeAnalysisField.PercentDeltaSellFromTotal ||
                  field == VolumeAnalysisField.PercentDeltaTotalFromTotal ||
                  field == VolumeAnalysisField.PercentBid ||
                  field == VolumeAnalysisField.PercentAsk;
       }
       
       private static bool IsDeltaOrDeltaPercent(VolumeAnalysisField field) {
           return field == VolumeAnalysisField.Delta ||
                  field == VolumeAnalysisField.DeltaPercent;
       }
       /// <summary>
       /// Get total number of items based on the field
       /// </summary>
       private double GetTotal() {
           // Delta fields are checked first because DeltaPercent also counts as a percent field.
           if(IsDeltaOrDeltaPercent(Field))
               return DeltaTotal;
           if(IsPercent(Field))
               return PercentTotal;
           return Total;
       }
   }
   
   internal class VolumeAnalysisProfileItem {
       public double Price { get; }
       public VolumeAnalysisItem Item { get; }
       
       public VolumeAnalysisProfileItem(double price, VolumeAnalysisItem item) {
           Price = price;
           Item = item;
       }
   }
   
   internal struct VolumeAnalysisProfileItemBoarders {
       public int BottomPriceIndex { get; private set; }
       public int TopPriceIndex { get; private set; }

       public VolumeAnalysisProfileItemBoarders(int bottomPriceIndex, int topPriceIndex) {
           // Assigning the whole struct first makes it definitely assigned, which lets the
           // constructor call the auto-property setters.
           this = new VolumeAnalysisProfileItemBoarders();
           BottomPriceIndex = bottomPriceIndex;
           TopPriceIndex = topPriceIndex;
       }
   }
}
