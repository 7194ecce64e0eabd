/*
 * Base for elements that sum one volume-analysis field across the dragged bars. Subclasses choose
 * the field and how to read it from a bar. This class resolves the range, checks loading state,
 * sums and formats. Bars whose data lacks the field count as 0.
 */
using RectangleInformation;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace ChartMouseDragging;

abstract class VolumeAnalysisInformationElement : BasePeriodInformationElement {
    protected abstract VolumeAnalysisField VolumeAnalysisField { get; }

    protected VolumeAnalysisInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected abstract double? GetFieldValue(VolumeAnalysisData volumeAnalysisData);

    protected override string GetValue(RectangleInformationParams parameters)
    {
        if (!this.TryGetBarIndexes(parameters, out var barIndexes))
        {
            return null;
        }

        var historicalData = parameters.Series.CashItem.historicalData;
        // The loading check runs before summing. While volume analysis is missing or failed, the
        // row shows a message instead of a partial sum.
        if (!this.CheckCalculationProgress(historicalData, out var calculationProgressErrorMessage))
            return calculationProgressErrorMessage;

        double finalCalculationResult = 0;
        for (int i = barIndexes.From; i <= barIndexes.To; i++)
        {
            var barData = historicalData[i, SeekOriginHistory.Begin];
            finalCalculationResult += this.GetFieldValue(barData.VolumeAnalysisData) ?? 0;
        }

        // The subclass field chooses how VolumeAnalysisUtils formats the sum.
        return VolumeAnalysisUtils.GetValueString(finalCalculationResult, VolumeAnalysisField, parameters.Symbol, parameters.ValueFormatter);
    }

    /// <summary>
    /// Returns false with a message when no calculation progress exists or its state is Error. Any
    /// other state, including in-progress, lets summing go ahead.
    /// </summary>
    protected bool CheckCalculationProgress(HistoricalData historicalData, out string calculationProgressErrorMessage)
    {
        calculationProgressErrorMessage = null;
        if (historicalData.VolumeAnalysisCalculationProgress == null)
        {
            calculationProgressErrorMessage = LocalizedStrings.VolumeAnalysisNotLoadedMessage();
            return false;
        }
        var calculationProgress = historicalData.VolumeAnalysisCalculationProgress;
        if (calculationProgress != null && calculationProgress.State == VolumeAnalysisCalculationState.Error)
        {
            calculationProgressErrorMessage = LocalizedStrings.VolumeAnalysisErrorMessage();
            return false;
        }
        return true;
    }
}
