/*
 * Long-running checkable command that switches mouse trading on the chart. With no preset value
 * Execute toggles MouseTradingEnabled; otherwise it sets the preset value. The check mark reads
 * QuickOEMode from the trading-tools renderer rather than MouseTradingEnabled. The command is
 * enabled only when the chart reports HasCorrectData.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading;

public class MouseTradingChartCommand : ILongRunningChartCommand, IChartCommand, IDisposable, ICheckable
{
	private Chart _chart;

	private readonly bool? _value;

	public bool IsActive => _chart?.EvnorixChartTradingToolsRenderer?.QuickOEMode ?? false;

	public bool Visible => _chart != null;

	public bool Enabled => _chart?.HasCorrectData ?? false;

	public string VisualName => j.ll.겨겢();

	public MouseTradingChartCommand(Chart chart, bool? value = null)
	{
		_chart = chart;
		_value = value;
	}

	public void Execute()
	{
		// For example, with no preset and mouse trading currently off, it is turned on; with a
		// preset of false it is always turned off.
		bool mouseTradingEnabled = _value ?? (!_chart.MouseTradingEnabled);
		_chart.MouseTradingEnabled = mouseTradingEnabled;
	}

	public bool CancelExecuting(CancelReason reason)
	{
		// A right-button click does not cancel: it returns false and leaves mouse trading as it
		// is. Any other reason turns mouse trading off and returns true.
		if (reason == CancelReason.MouseRightButtonClick)
		{
			return false;
		}
		_chart.MouseTradingEnabled = false;
		return true;
	}

	public void Dispose()
	{
		_chart = null;
	}
}
