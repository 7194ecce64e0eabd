/*
 * Opens the "Strategies Lookup" plugin to pick a StrategyInfo, passing it the caller's callback
 * and screen position under the names "callback" and "position".
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public class StrategyLookupViewController : ScriptInfoLookupViewController<StrategyInfo>
{
	public StrategyLookupViewController(IHtmlBindable bindedObject, string elementId)
		: base(bindedObject, elementId)
	{
	}

	protected override void ShowLookupPlugin(Point position, Action<StrategyInfo> callback)
	{
		Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
		{
			Name = "Strategies Lookup",
			Parameters = new PluginParameters("callback", callback).Add("position", position)
		});
	}
}
