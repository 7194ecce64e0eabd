/*
 * Opens an indicator's help link through the operating system's shell. When branding supplies a
 * custom help URL, a fixed substring of the link is first replaced with that URL. The command is
 * disabled when the indicator has no help link.
 */
using System;
using System.Diagnostics;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;

public class OpenIndicatorHelpChartCommand : IChartCommand, IDisposable
{
	private Indicator _indicator;

	public bool Visible => _indicator != null;

	public bool Enabled => !string.IsNullOrEmpty(_indicator?.HelpLink);

	public string VisualName => j.ll.건겻();

	public OpenIndicatorHelpChartCommand(Indicator indicator)
	{
		_indicator = indicator;
	}

	public void Execute()
	{
		string url = _indicator.HelpLink;
		if (!string.IsNullOrEmpty(Application.Instance.BrandingInformation.HelpCustomURL))
		{
			// String.Replace swaps every occurrence of the substring. If the substring is absent,
			// the link is opened unchanged.
			url = url.Replace(j.ll.건걝(), Application.Instance.BrandingInformation.HelpCustomURL);
		}
		Process.Start(new ProcessStartInfo
		{
			FileName = url,
			UseShellExecute = true
		});
	}

	public void Dispose()
	{
		_indicator = null;
	}
}
