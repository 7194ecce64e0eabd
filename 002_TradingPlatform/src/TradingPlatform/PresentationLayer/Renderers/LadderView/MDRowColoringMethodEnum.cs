namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    using System.ComponentModel;

    /// <summary>
    /// Coloring of market depth rows; the Description text is the label shown. Example for
    /// StepToMaxVolume: with a largest visible volume of 100, a volume of 20 is a light step and 10
    /// is a dark one.
    /// </summary>
    public enum MDRowColoringMethodEnum
    {
        /// <summary>
        /// Coloring machanism when, bigger value of volume will apply to the lower priced bid/ask and smaller volume for 
        /// the higher priced bid/ask for all the items one by one
        /// </summary>
        [Description("By price level")]
        ByPriceLVL,

        /// <summary>
        /// Coloring mechanism when, light blue for bigger volume item and dark blue for smaller priced item  
        /// </summary>
        [Description("Relative to volume")]
        RelativeToVolume,

        /// <summary>
        /// Coloring machanism when, bigger value of volume will apply to the lower priced bid/ask and smaller volume for 
        /// the higher priced bid/ask for all the items one by one by steps. It identify the maximum value of the volume 
        /// from the list of visible DOM pane items and use this value as pivot value. 
        /// Eg.  When the pivot value is 100 and the source valume is 20, then the color will be light blue, but if the 
        /// source valume is 10, then the color will be dark blue.
        /// </summary>
        [Description("Step to max volume")]
        StepToMaxVolume
    }
}
