/*
 * Holds optional symbol-type and connection-type lists and a filtration mode, with no logic of its
 * own. SymbolLookupViewController passes an instance to the lookup plugin only when its Filtration
 * is not null, and that plugin decides how the lists are applied.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public class SymbolLookupViewControllerFiltration
{
	private List<SymbolType> symbolTypeList;

	private List<ConnectionType> connectionTypeList;

	private SymbolLookupViewControllerFiltrationType filtrationType;

	public List<SymbolType> SymbolTypelist
	{
		get
		{
			return symbolTypeList;
		}
		set
		{
			symbolTypeList = value;
		}
	}

	public List<ConnectionType> ConnectionTypelist
	{
		get
		{
			return connectionTypeList;
		}
		set
		{
			connectionTypeList = value;
		}
	}

	public SymbolLookupViewControllerFiltrationType FiltrationType
	{
		get
		{
			return filtrationType;
		}
		set
		{
			filtrationType = value;
		}
	}
}
