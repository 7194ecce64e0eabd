/*
 * Abstract base for Gann tools; InitBlock, run from the constructor, clears mirrored and sets the
 * ray type to Ray.
 */
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public abstract class BaseGannDataCacheTool : DataCacheTool
	{
		public bool mirrored;

		protected BaseGannDataCacheTool()
		{
			InitBlock();
		}

		protected override void InitBlock()
		{
			base.InitBlock();

            mirrored = false;
			RayType = DrawingRayType.Ray;
		}
	}
}
