/*
 * Reuses the polyline drawing unchanged and differs from PolylineToolView only in its title, which
 * comes from the Arrow drawing type's description.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace PolylineTools
{
	internal class SecondaryPolylineToolView : PolylineToolView
	{
		public override string Title
		{
			get
			{
				return DrawingType.Arrow.GetDescription();
			}
		}

		public SecondaryPolylineToolView(DataCacheTool tool) : base(tool)
		{
		}
	}
}
