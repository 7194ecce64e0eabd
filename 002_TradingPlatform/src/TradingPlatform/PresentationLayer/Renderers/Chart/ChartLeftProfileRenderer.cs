using System.Drawing;

using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	/// <summary>
	/// Volume profile renderer. Located on left side.
	/// </summary>
	public class ChartLeftProfileRenderer :
		ChartBaseSideProfileRenderer
	{
		/// <summary>
		/// Renderer name
		/// </summary>
		public const string RENDERER_NAME = "Left profile";

		/// <summary>
		/// Renderer's name. <see cref="RENDERER_NAME" />
		/// </summary>
		public override string Name => RENDERER_NAME;

		/// <summary>
		/// Default renderer position
		/// </summary>
		protected override LabelPosition DefaultLabelPosition => LabelPosition.Right;

		/// <exception cref="System.ArgumentException">Same single-value renderer already added for same window.</exception>
		public ChartLeftProfileRenderer(Chart chart)
			: base(chart)
		{

		}

		public override void Initialtize()
		{
			base.Initialtize();

			// The label position is reset to the default on every initialization, replacing any
			// value restored from settings.
			this.CurrentLabelPosition = this.DefaultLabelPosition;

			foreach (var item in this.Items)
			{
				// Labels sit on the right, facing into the chart, and histograms grow from the
				// left edge.
				item.HistogramSettings.LabelPosition = this.CurrentLabelPosition;
				item.HistogramSettings.Position = HistogramPosition.Left;
			}
		}

		protected override void DrawProfile(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, float X0, float X1)
		{
			X0 = window.ClientRectangle.Left;
			// X1 is passed as a width, not a right coordinate: 25 percent of an 800-pixel window
			// gives 200.
			X1 = window.ClientRectangle.Width * this.WidthPercent / 100;

			base.DrawProfile(gr, window, windowsContainer, X0, X1);
		}

		internal override void ApplyVisibilityShowVolumeProfile(bool visible)
		{
			// Visibility goes through the chart command processor instead of being set directly.
			this.chart.CommandProcessor.ExecuteCommand(new SetLeftProfileVisibilityChartCommand(this.chart, visible));
		}
	}
}
