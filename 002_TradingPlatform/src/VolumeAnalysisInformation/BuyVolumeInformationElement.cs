/*
 * Supplies the buy-volume field to the volume-analysis summing base. A bar without volume-analysis
 * data or a total yields null, which the base adds as 0.
 */
using ChartMouseDragging;
using RectangleInformation;
using TradingPlatform.BusinessLayer;

namespace VolumeAnalysisInformation;

class BuyVolumeInformationElement : VolumeAnalysisInformationElement {
    protected override string LabelText => LocalizedStrings.BuyVolumeLabel();

    protected override VolumeAnalysisField VolumeAnalysisField => VolumeAnalysisField.BuyVolume;

    public BuyVolumeInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override double? GetFieldValue(VolumeAnalysisData volumeAnalysisData) => volumeAnalysisData?.Total?.BuyVolume;
}
