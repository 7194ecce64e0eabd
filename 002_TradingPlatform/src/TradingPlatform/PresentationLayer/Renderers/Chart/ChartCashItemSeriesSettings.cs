/*
 * Holds per-series chart settings: data type, basis type and volume display. It also holds the
 * relative and log converters, which are used when the data type calls for one of them.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartCashItemSeriesSettings
{
	private readonly ChartMvcModel model;

	private bool allowVolumeAnalysisForcedAggregationLevel = true;

	public bool showVolume;

	public ChartCashItemSeriesDataType DataType;

	public ChartCashItemSeriesDataTypeBasisType BasisType;

	public ChartSeriesRelativeDataConverter relativeDataConverter;

	public ChartSeriesLogDataConverter logDataConverter;

	public bool AllowVolumeAnalysisForcedAggregationLevel
	{
		get
		{
			return allowVolumeAnalysisForcedAggregationLevel;
		}
		set
		{
			allowVolumeAnalysisForcedAggregationLevel = value;
		}
	}

	public virtual bool ShowEmptyBars
	{
		get
		{
			// Empty bars show only when zeroes are enabled and the aggregation's name differs from
			// one fixed name.
			if (model.ShowZeroes)
			{
				return model.Aggregation.Name != j.ll.걤겺();
			}
			return false;
		}
	}

	/// <summary>
	/// Any data type other than Relative or Log gives null.
	/// </summary>
	public ChartSeriesDataConverter ActiveConverter => DataType switch
	{
		ChartCashItemSeriesDataType.Relative => relativeDataConverter, 
		ChartCashItemSeriesDataType.Log => logDataConverter, 
		_ => null, 
	};

	public ChartCashItemSeriesSettings(ChartMvcModel model)
	{
		this.model = model;
		relativeDataConverter = new ChartSeriesRelativeDataConverter
		{
			BasisValue = 1.0
		};
		logDataConverter = new ChartSeriesLogDataConverter();
	}

	public ChartCashItemSeriesSettings GetCopy()
	{
		// The copy shares only the model; every other field starts from its default, and the
		// converters are new.
		return new ChartCashItemSeriesSettings(model);
	}
}
