/*
 * One x,y point with optional text for each coordinate; the two-number constructor leaves both
 * strings null.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class EvnorixXYSeriesData
{
	public double x;

	public double y;

	public string xStr;

	public string yStr;

	public EvnorixXYSeriesData(double x, double y)
	{
		this.x = x;
		this.y = y;
	}

	public EvnorixXYSeriesData(double x, string xStr, double y, string yStr)
		: this(x, y)
	{
		this.xStr = xStr;
		this.yStr = yStr;
	}
}
