/*
 * Positions a chart tool's note symbol so it sits just above the tool's first screen point,
 * centred horizontally and shifted 6 pixels right.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.ToolViews
{
	internal class SymbolNoteToolView : TradingPlatform.PresentationLayer.Renderers.Chart.SymbolNoteToolView
	{
		/// <inheritdoc />
		public override string Title
		{
			get
			{
				return "Symbol note";
			}
		}

		public SymbolNoteToolView(DataCacheTool parent) : base(parent)
		{
		}

		internal override PointF GetSymbolLocation()
		{
			var P = screenPoints[0];
			// Point (100, 50) with a 20x16 symbol gives (96, 34).
			var newDrawPoint = new PointF
							   {
								   X = P[0] - SymbolSize.Width / 2f + 6f,
								   Y = P[1] - SymbolSize.Height
							   };

			return newDrawPoint;
		}
	}
}
