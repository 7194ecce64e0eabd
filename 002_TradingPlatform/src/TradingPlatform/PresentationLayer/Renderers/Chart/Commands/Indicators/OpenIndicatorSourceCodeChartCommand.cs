/*
 * Opens an indicator's source-code link through the operating system's shell. When branding
 * supplies a custom Git URL, a fixed substring of the link is first replaced with it. The command
 * is disabled when the link is null or empty.
 */
using System;
using System.Diagnostics;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;

public class OpenIndicatorSourceCodeChartCommand : IChartCommand, IDisposable
{
	private Indicator _indicator;

	public bool Visible => _indicator != null;

	public bool Enabled => !string.IsNullOrEmpty(_indicator?.SourceCodeLink);

	public string VisualName => j.ll.건겜();

	public OpenIndicatorSourceCodeChartCommand(Indicator indicator)
	{
		_indicator = indicator;
	}

	public void Execute()
	{
		string url = _indicator.SourceCodeLink;
		if (!string.IsNullOrEmpty(Application.Instance.BrandingInformation.GitCustomURL))
		{
			url = url.Replace(j.ll.건겪(), Application.Instance.BrandingInformation.GitCustomURL);
		}
		// UseShellExecute must be true so that a URL is handed to the shell's default handler
		// instead of being started as an executable file.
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
