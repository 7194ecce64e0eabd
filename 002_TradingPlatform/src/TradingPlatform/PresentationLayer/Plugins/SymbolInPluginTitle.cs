/*
 * Adds "- " and the current symbol's name to a plugin title, refreshed on a timer. It returns an
 * empty string when there is no symbol provider or no current symbol.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins;

public class SymbolInPluginTitle : ICustomPluginTitle
{
	private ICurrentSymbol _currentSymbol;

	public virtual string Text
	{
		get
		{
			if (_currentSymbol == null)
			{
				return string.Empty;
			}
			Symbol currentSymbol = _currentSymbol.CurrentSymbol;
			if (currentSymbol == null)
			{
				return string.Empty;
			}
			return "- " + currentSymbol.Name;
		}
	}

	public ICustomPluginTitleUpdateType UpdateType => ICustomPluginTitleUpdateType.ByTimer;

	public virtual ICustomPluginTitleType Type => ICustomPluginTitleType.Add;

	public SymbolInPluginTitle(ICurrentSymbol currentSymbol)
	{
		_currentSymbol = currentSymbol;
	}
}
