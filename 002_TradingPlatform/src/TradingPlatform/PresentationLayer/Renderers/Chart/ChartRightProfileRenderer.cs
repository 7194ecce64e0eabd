using System.Drawing;

using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	/// <summary>
	/// Volume profile renderer. Located on right side.
	/// </summary>
	public class ChartRightProfileRenderer :
		ChartBaseSideProfileRenderer
	{
		/// <summary>
		/// Renderer name
		/// </summary>
		public const string RENDERER_NAME = "Right profile";

		/// <summary>
		/// Renderer's name. <see cref="RENDERER_NAME" />
		/// </summary>
		public override string Name => RENDERER_NAME;

		/// <summary>
		/// Default renderer label position.
		/// </summary>
		protected override LabelPosition DefaultLabelPosition => LabelPosition.Left;

		/// <exception cref="System.ArgumentException">Same single-value renderer already added for same window.</exception>
		public ChartRightProfileRenderer(Chart chart)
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
				// Labels sit on the left, facing into the chart, and histograms grow from the
				// right edge.
				item.HistogramSettings.LabelPosition = this.CurrentLabelPosition;
				item.HistogramSettings.Position = HistogramPosition.Right;
			}
		}

		protected override void DrawProfile(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, float X0, float X1)
		{
			// An 800-pixel window at 25 percent gives a width of 200, which starts 201 pixels left
			// of the right edge.
			var rendererWidth = window.ClientRectangle.Width * this.WidthPercent / 100;
			X0 = window.ClientRectangle.Right - rendererWidth - 1;
			// X1 carries the width rather than an end coordinate, matching the left renderer.
			X1 = rendererWidth;

			base.DrawProfile(gr, window, windowsContainer, X0, X1);
		}

		internal override void ApplyVisibilityShowVolumeProfile(bool visible)
		{
			// Visibility goes through the chart command processor instead of being set directly.
			this.chart.CommandProcessor.ExecuteCommand(new SetRightProfileVisibilityChartCommand(this.chart, visible));
		}
	}
}
