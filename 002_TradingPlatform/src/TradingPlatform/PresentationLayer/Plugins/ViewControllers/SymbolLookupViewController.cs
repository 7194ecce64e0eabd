/*
 * Shows the chosen trading symbol in a lookup combo. Clicking the combo opens the "Symbols Lookup"
 * plugin with OnSymbolsSelected as its callback. A picked symbol is shown at once, then fetched
 * again from Core on a background task while a spinner shows. The fetched symbol is assigned only
 * if that task's cancellation token was not cancelled. Each combo click and Dispose cancel the
 * current token source, so an older fetch that finishes late cannot overwrite a newer choice.
 * SelectedSymbol keeps one Updated subscription on the current symbol, so the view follows changes
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public sealed class SymbolLookupViewController : LookupViewController
{
	private Symbol selectedSymbol;

	private SymbolLookupViewControllerFiltration filtration;

	/// <summary>
	/// Passed to the lookup plugin under the same name each time the plugin opens.
	/// </summary>
	public bool AddHistoricaSymbols;

	private CancellationTokenSource cancellationTokenSource;

	private readonly string connectionNameElementId;

	private readonly string iconElementId;

	[Bindable("symbol")]
	public Symbol SelectedSymbol
	{
		get
		{
			return selectedSymbol;
		}
		set
		{
			// The old value is read before SetValue replaces it, so its Updated handler can be
			// removed. Without that step, the controller would keep reacting to a symbol it no
			// longer shows.
			Symbol previousSymbol = SelectedSymbol;
			if (!SetValue(ref selectedSymbol, value))
			{
				return;
			}
			if (previousSymbol != null)
			{
				previousSymbol.Updated -= new SymbolUpdateHandler(OnSymbolUpdated);
			}
			if (SelectedSymbol != null)
			{
				SelectedSymbol.Updated += new SymbolUpdateHandler(OnSymbolUpdated);
			}
			UpdateSymbolView(SelectedSymbol);
			OnValueChanged();
		}
	}

	public SymbolLookupViewControllerFiltration Filtration
	{
		get
		{
			return filtration;
		}
		set
		{
			filtration = value;
		}
	}

	private bool IsLoading
	{
		set
		{
			// While loading, the icon-loading class is replaced by spinning; when loading ends,
			// they swap back.
			if (value)
			{
				base.BindedObject.UpdateHtml(iconElementId, HtmlAction.RemoveClass, "icon-loading");
				base.BindedObject.UpdateHtml(iconElementId, HtmlAction.AddClass, "spinning");
			}
			else
			{
				base.BindedObject.UpdateHtml(iconElementId, HtmlAction.RemoveClass, "spinning");
				base.BindedObject.UpdateHtml(iconElementId, HtmlAction.AddClass, "icon-loading");
			}
		}
	}

	private Point? SymbolLookupPostionToShow
	{
		get
		{
			Rectangle bounds = Bounds;
			if (bounds.IsEmpty)
			{
				return null;
			}
			Point point = bounds.Location;
			// The plugin opens slightly up and to the left of the control, for example bounds at
			// (100, 40) give (95, 35). Empty bounds give a null position.
			point.Offset(-5, -5);
			return point;
		}
	}

	public SymbolLookupViewController(IHtmlBindable bindedObject, string elementId = "symbol_lookup")
		: base(bindedObject, elementId)
	{
		connectionNameElementId = base.ElementId + "_name";
		iconElementId = base.ElementId + "_icon";
		cancellationTokenSource = new CancellationTokenSource();
	}

	public void Localize()
	{
		string value = loc._("Symbols Lookup", null, "symbol lookup");
		base.BindedObject.UpdateHtml(comboId, HtmlAction.SetTooltip, value);
		base.BindedObject.UpdateHtml(base.ElementId + "_main", HtmlAction.SetAttributePlaceHolder, value);
	}

	public override void Dispose()
	{
		if (cancellationTokenSource != null)
		{
			cancellationTokenSource.Cancel();
			cancellationTokenSource.Dispose();
			cancellationTokenSource = null;
		}
		if (SelectedSymbol != null)
		{
			SelectedSymbol.Updated -= new SymbolUpdateHandler(OnSymbolUpdated);
		}
		// The field is cleared directly rather than through the setter, so disposal raises no
		// value change.
		selectedSymbol = null;
		base.Dispose();
	}

	public void ShowLookup()
	{
		// Takes the same path as a click, including the Enabled check.
		OnComboClicked(string.Empty, null);
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();
		UpdateSymbolView(null);
		Localize();
	}

	protected override void OnPopulate()
	{
		base.OnPopulate();
		UpdateSymbolView(SelectedSymbol);
	}

	protected override void OnComboClicked(string elementId, object args)
	{
		if (!base.Enabled)
		{
			return;
		}
		if (cancellationTokenSource != null)
		{
			cancellationTokenSource.Cancel();
			cancellationTokenSource.Dispose();
		}
		// A fresh source is made for each open, and OnSymbolsSelected captures its token.
		cancellationTokenSource = new CancellationTokenSource();
		PluginParameters pluginParameters = new PluginParameters().Add("callback", new Action<IList<Symbol>>(OnSymbolsSelected)).Add("position", SymbolLookupPostionToShow)
			.Add("SelectionMode", SelectionMode.SingleSelect)
			.Add("SelectedSymbol", SelectedSymbol)
			.Add("AddHistoricaSymbols", AddHistoricaSymbols);
		if (Filtration != null)
		{
			pluginParameters.Add("SymbolLookupViewControllerFiltration", Filtration);
		}
		Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
		{
			Name = "Symbols Lookup",
			Parameters = pluginParameters
		});
	}

	private void UpdateSymbolView(Symbol symbol)
	{
		string value = string.Empty;
		string value2 = string.Empty;
		if (symbol != null)
		{
			value = symbol.Name;
		}
		// The connection name is looked up only for fully loaded symbols; any other symbol shows
		// just its name.
		if (symbol != null && symbol.State == BusinessObjectState.Fully)
		{
			Connection connection = Core.Instance.Connections[symbol.ConnectionId];
			value2 = connection == null ? string.Empty : connection.Name;
		}
		base.BindedObject.UpdateHtml(ValueId, HtmlAction.SetValueString, value);
		base.BindedObject.UpdateHtml(valueTextId, HtmlAction.SetInnerHtml, value);
		base.BindedObject.UpdateHtml(connectionNameElementId, HtmlAction.SetInnerHtml, value2);
		// Every view update ends by stopping the spinner, so OnSymbolsSelected must set IsLoading
		// after its first UpdateSymbolView call.
		IsLoading = false;
	}

	private void OnSymbolsSelected(IList<Symbol> symbols)
	{
		// Only the first symbol is used. An empty list clears the selection right away.
		Symbol pickedSymbol = symbols.FirstOrDefault();
		if (pickedSymbol == null)
		{
			SelectedSymbol = null;
			return;
		}
		// The token is captured before the task starts. A later click replaces the source and
		// cancels this fetch, not the new one.
		CancellationToken token = cancellationTokenSource.Token;
		Task.Factory.StartNew(delegate
		{
			UpdateSymbolView(pickedSymbol);
			IsLoading = true;
			Symbol symbol = Core.Instance.GetSymbol(new GetSymbolRequestParameters
			{
				SymbolId = pickedSymbol.Id
			}, pickedSymbol.ConnectionId);
			// A cancelled fetch is discarded, leaving the newer selection or the disposed state
			// untouched.
			if (!token.IsCancellationRequested)
			{
				SelectedSymbol = symbol;
				UpdateSymbolView(SelectedSymbol);
			}
		}, token);
	}

	private void OnSymbolUpdated(Symbol symbol)
	{
		UpdateSymbolView(SelectedSymbol);
	}
}
