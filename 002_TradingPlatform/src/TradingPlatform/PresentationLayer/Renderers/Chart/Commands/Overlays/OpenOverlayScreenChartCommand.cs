/*
 * Opens a symbol-picker plugin and builds an overlay on the chart for the first symbol the user
 * picks. The pick callback fetches the full symbol by id and connection on a background task and
 * wraps it in a new ChartOverlay. It then opens the same plugin that
 * ShowOverlaySettingsChartCommand uses, passing a callback that is what actually adds the overlay
 * to the chart. The command is hidden on DomSurfaceChart and TPOChart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;

public class OpenOverlayScreenChartCommand : IChartCommand, IDisposable
{
	private Chart _chart;

	public bool Visible => _chart != null && !(_chart is DomSurfaceChart) && !(_chart is TPOChart);

	public bool Enabled => _chart != null;

	public string VisualName => j.ll.건걘();

	public OpenOverlayScreenChartCommand(Chart chart)
	{
		_chart = chart;
	}

	public void Execute()
	{
		// The chart is copied to a local so the callbacks still hold it if Dispose later clears
		// the field.
		Chart chart = _chart;
		PluginParameters parameters = new PluginParameters().Add(j.ll.걼겓(), new Action<IList<Symbol>>(delegate(IList<Symbol> symbols)
		{
			// Only the first picked symbol is used; any further symbols are ignored.
			Symbol symbol = symbols.FirstOrDefault();
			// An empty selection gives null here, and then nothing happens.
			if (symbol != null)
			{
				// The symbol lookup and the plugin request run on a task rather than inside the
				// picker's callback.
				Task.Factory.StartNew(delegate
				{
					Symbol symbol2 = BusinessLayer.Core.Instance.GetSymbol(new GetSymbolRequestParameters
					{
						SymbolId = symbol.Id
					}, symbol.ConnectionId);
					// The new overlay is not yet on the chart at this point; it joins only when
					// the callback below runs.
					ChartOverlay chartOverlay = new ChartOverlay(chart)
					{
						Symbol = symbol2
					};
					// Here the flag is false, while the settings command passes true for an
					// existing overlay.
					PluginParameters parameters2 = new PluginParameters(j.ll.걉(), chartOverlay).Add(j.ll.걼겓(), new Action(delegate
					{
						chart.AddOverlaySymbol(chartOverlay, true, false);
					})).Add(j.ll.걉(), chartOverlay)
						.Add(j.ll.건결(), false);
					Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
					{
						Name = j.ll.건겔(),
						Parameters = parameters2
					});
				});
			}
		})).Add(j.ll.걮(), NativeWindowDefaultPositionType.CenterScreenByCurrentMousePosition).Add(j.ll.건겞(), string.Empty);
		Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
		{
			Name = j.ll.건겡(),
			Parameters = parameters
		});
	}

	public void Dispose()
	{
		_chart = null;
	}
}
