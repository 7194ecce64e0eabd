/*
 * An x,y point with a tag and two flags, one allowing changes and one marking a change in
 * progress; both flags start false and the text fields stay null.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class EvnorixXYSeriesModifyableData : EvnorixXYSeriesData
{
	private object tag;

	private bool allowModifying;

	private bool isModifyingNow;

	public object Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	public bool AllowModifying
	{
		get
		{
			return allowModifying;
		}
		set
		{
			allowModifying = value;
		}
	}

	public bool IsModifyingNow
	{
		get
		{
			return isModifyingNow;
		}
		set
		{
			isModifyingNow = value;
		}
	}

	public EvnorixXYSeriesModifyableData(double x, double y)
		: base(x, y)
	{
	}
}
