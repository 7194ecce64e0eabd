/*
 * Edits one drawing point, a date held as DateTime ticks in a double plus a price, through a
 * label, a date picker and a numeric price picker bound to ElementId plus "label", "datePicker"
 * and "pricePicker". Populating loads the stored values into the pickers and uses the supplied
 * FindVariableTick delegate to set the price picker's precision and step. Picker edits write back
 * into Date or Price and then call OnValueChanged with a null sender, while Index numbers the
 * row's label.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers.DrawingPointItemViewControllers
{
	internal class DrawingPointsItem : TemplateViewController
	{

		private const string drawingPointsItemId = "drawingPointsItem";
		private const string datePickerId = "datePicker";
		private const string pricePickerId = "pricePicker";
		private const string labelId = "label";

		private DateTimeViewController.DateTimeViewController dateController;
		private NumericViewController priceController;
		private LabelViewController labelController;
		/// <summary>
		/// Maps a price to its tick rules, and OnPopulate invokes it without a null check.
		/// </summary>
		private Func<double, VariableTick> findVariableTick;
		private double date;
		private double price;
		private int index;
		/// <summary>
		/// When false, the price picker is still populated and given its value but made invisible.
		/// </summary>
		private bool enablePriceSelection = true;

		private Func<double, VariableTick> FindVariableTick
		{
			get
			{
				return findVariableTick;
			}
			set
			{
				findVariableTick = value;
			}
		}

		public double Date
		{
			get
			{
				return date;
			}
			private set
			{
				date = value;
			}
		}

		public double Price
		{
			get
			{
				return price;
			}
			private set
			{
				price = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			private set
			{
				index = value;
			}
		}

		public DrawingPointsItem(IHtmlBindable bindedObject, double date, double price, int index, Func<double, VariableTick> findVariableTick, bool enablePricePicker, string parentId = null)
			: base(bindedObject, "skin:DrawingDataSetItem.html", parentId)
		{
			dateController = new DateTimeViewController.DateTimeViewController(BindedObject, base.ElementId + "datePicker");
			priceController = new NumericViewController(BindedObject, base.ElementId + "pricePicker");
			labelController = new LabelViewController(BindedObject, base.ElementId + "label");
			this.date = date;
			this.price = price;
			this.index = index;
			this.findVariableTick = findVariableTick;
			enablePriceSelection = enablePricePicker;
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			labelController.Populate();
			dateController.Populate();
			// The double is cast to long ticks, dropping any fraction, and then shown in the
			// selected time zone.
			dateController.SelectedDate = new DateTime((long)date).ToSelectedTimeZone();
			// Tick rules come from the starting price once, so later price edits do not refresh
			// DecimalPlaces or Increment.
			VariableTick variableTick = FindVariableTick(price);
			priceController.Populate();
			priceController.DecimalPlaces = variableTick.Precision;
			priceController.Increment = (decimal)variableTick.TickSize;
			priceController.Value = (decimal)price;
			priceController.Visible = enablePriceSelection;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			dateController.Initialize();
			priceController.Initialize();
			labelController.Initialize();
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			dateController.ValueChanged += DateControllerOnValueChanged;
			priceController.ValueChanged += PriceControllerOnValueChanged;
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			dateController.ValueChanged -= DateControllerOnValueChanged;
			priceController.ValueChanged -= PriceControllerOnValueChanged;
		}

		public override void Localize()
		{
			base.Localize();
			// Index is zero-based, so the first point reads "Date 1".
			labelController.Text = loc._("Date") + " " + (Index + 1);
		}

		public override void Dispose()
		{
			dateController.Dispose();
			labelController.Dispose();
			base.Dispose();
		}

		private void DateControllerOnValueChanged(TradingPlatform.PresentationLayer.Plugins.ViewControllers.ViewController sender)
		{
			// Reverses the conversion done in OnPopulate and stores the result as ticks;
			// SelectedDate.Value throws if the picker holds no date.
			Date = dateController.SelectedDate.Value.FromSelectedTimeZoneToUtc().Ticks;
			OnValueChanged(null);
		}

		private void PriceControllerOnValueChanged(TradingPlatform.PresentationLayer.Plugins.ViewControllers.ViewController sender)
		{
			// Price takes the picker's decimal value converted to double.
			Price = (double)priceController.Value;
			OnValueChanged(null);
		}
	}
}
