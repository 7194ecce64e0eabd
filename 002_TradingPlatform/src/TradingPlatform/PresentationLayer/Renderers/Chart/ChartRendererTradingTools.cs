/*
 * Defines style objects for chart trading tools that expose their options as setting items and
 * read them back from the same items. Two small classes derive from TradingToolBaseStyle: one only
 * changes its visibility label, the other adds a currency/percent selector. SlTpTradingToolStyle
 * holds colors and toggles for a plate, a price label, a scale marker and a price line. Its
 * Settings getter builds items whose keys join UniqueId with member names, and its setter looks up
 * the same keys. OnThemeChanged refills the colors from the current theme, and the color and line
 * setters rebuild the cached brushes and pen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// Differs from its base only in the text shown for the visibility setting; everything else comes
/// from TradingToolBaseStyle.
/// </summary>
class PLRendererStyle : TradingToolBaseStyle
{
	#region Construction

	public PLRendererStyle() : base(loc.ChartTradingToolPLRendererStyle)
	{
	}

	#endregion

	#region Implementation

	public override string LocalizedVisibleSettingText => loc._("Show P/L");

	#endregion
}

class RREarlyRendererStyle : TradingToolBaseStyle
{
	/// <summary>
	/// Defaults to Currency; the selector stores it as an int, so the getter and setter cast
	/// between the enum and int.
	/// </summary>
	public ChartTradingToolsRendererPnlType PnLType { get; set; } = ChartTradingToolsRendererPnlType.Currency;

	public RREarlyRendererStyle() : base(loc.ChartTradingToolRREarlyRendererStyle)
	{
	}

	public override string LocalizedVisibleSettingText => loc._("Show L/P and estimated Risk/Reward");

	public override IList<SettingItem> Settings
	{
		get
		{
			// Appends to the list the base produces; visibilityRelation and generalSeparatorGroup
			// are not declared here, so they come from the base.
			var settings = base.Settings;

			List<SelectItem> itemPLType = new()
			{
				new(loc.Currency, (int)ChartTradingToolsRendererPnlType.Currency)
				{
					Text = loc._(loc.Currency)
				},
				new(loc.Percent, (int)ChartTradingToolsRendererPnlType.Percents)
				{
					Text = loc._(loc.Percent)
				}
			};

			// First picks the entry whose int value equals PnLType, so PnLType must be Currency or
			// Percents or First throws; sortIndex 15 places the selector among the base items.
			settings.Add(new SettingItemSelectorLocalized(nameof(PnLType), itemPLType.First(a => (int)a.Value == (int)PnLType), itemPLType, sortIndex: 15)
			{
				Text = loc._("Show L/P as:"),
				Relation = visibilityRelation,
				SeparatorGroup = generalSeparatorGroup
			});

			return settings;
		}
		set
		{
			// PnLType is read before the list goes to the base; if the item is absent or its value
			// is not a SelectItem, the current PnLType stays.
			if (value.GetItemByName(nameof(PnLType))?.Value is SelectItem sivalue)
				PnLType = (ChartTradingToolsRendererPnlType)sivalue.Value;

			base.Settings = value;
		}
	}
}

public class SlTpTradingToolStyle : ICustomizable, IThemeChanged
{
	#region Properties

	/// <summary>
	/// Prefix for every setting key; the constructor fixes it to "idSlTpTradingToolStyle", so every
	/// instance produces the same keys.
	/// </summary>
	public string UniqueId
	{
		get;
		private set;
	}

	public bool Visible
	{
		get;
		set;
	}

	internal ColorResource PlateStyle
	{
		get;
		private set;
	}

	internal ColorResource PlateHoverStyle
	{
		get;
		private set;
	}

	internal ColorResource PlateBackgroundStyle
	{
		get;
		private set;
	}

	internal ColorResource PlateTextStyle
	{
		get;
		private set;
	}

	internal ColorResource PlateTextHoverStyle
	{
		get;
		private set;
	}

	internal bool ShowPriceLabel
	{
		get;
		set;
	}

	internal ColorResource PriceLabelBackgroundStyle
	{
		get;
		private set;
	}

	internal ColorResource PriceLabelTextStyle
	{
		get;
		private set;
	}

	internal bool ShowPriceScaleMarker
	{
		get;
		set;
	}

	private Color priceScaleMarkerColor;
	/// <summary>
	/// PriceScaleMarkerBrush stays null until this setter first runs, either from the Settings
	/// setter or from OnThemeChanged.
	/// </summary>
	internal Color PriceScaleMarkerColor
	{
		get => priceScaleMarkerColor;
		set
		{
			priceScaleMarkerColor = value;
			// A new brush is made on every assignment, even when the color is unchanged.
			PriceScaleMarkerBrush = new(value);
		}
	}

	internal SolidBrush PriceScaleMarkerBrush
	{
		get;
		private set;
	}

	private Color priceScaleMarkerFontColor;
	internal Color PriceScaleMarkerFontColor
	{
		get => priceScaleMarkerFontColor;
		set
		{
			priceScaleMarkerFontColor = value;
			// Same pattern as the marker color: the font brush exists only after the first
			// assignment.
			PriceScaleMarkerFontBrush = new(value);
		}
	}

	internal SolidBrush PriceScaleMarkerFontBrush
	{
		get;
		private set;
	}

	internal bool ShowPriceLine
	{
		get;
		set;
	}

	private Color priceLineColor;
	internal Color PriceLineColor
	{
		get => priceLineColor;
		set
		{
			// The early return applies only once a pen exists, so the first assignment always
			// builds PriceLinePen, even when value equals the default Color.Empty.
			if (PriceLinePen is not null && PriceLineColor == value)
				return;

			priceLineColor = value;
			UpdateLine();
		}
	}

	private LineStyle priceLineStyle;
	internal LineStyle PriceLineStyle
	{
		get => priceLineStyle;
		set
		{
			// Same guard as PriceLineColor: the first assignment, or any real change, rebuilds the
			// pen.
			if (PriceLinePen is not null && PriceLineStyle == value)
				return;

			priceLineStyle = value;
			UpdateLine();
		}
	}

	private int priceLineWidth;
	internal int PriceLineWidth
	{
		get => priceLineWidth;
		set
		{
			// Same guard; a width of 0 is passed to Utils.ProcessPen unchanged.
			if (PriceLinePen is not null && PriceLineWidth == value)
				return;

			priceLineWidth = value;
			UpdateLine();
		}
	}

	internal Pen PriceLinePen
	{
		get;
		private set;
	}

	#endregion

	/// <summary>
	/// Protected members.
	/// </summary>
	protected SettingItemSeparatorGroup generalSeparatorGroup;
	/// <summary>
	/// Creates every ColorResource so later code can assign .Color without null checks; Visible
	/// stays false and PriceLinePen stays null until a color or line setter runs.
	/// </summary>
	public SlTpTradingToolStyle()
	{
		UniqueId = $"id{nameof(SlTpTradingToolStyle)}";

		PlateBackgroundStyle = new();
		PlateTextStyle = new();
		PlateTextHoverStyle = new();

		PlateStyle = new();
		PlateHoverStyle = new();

		PriceLabelBackgroundStyle = new();
		PriceLabelTextStyle = new();

		ShowPriceLabel = true;
		ShowPriceLine = true;
		ShowPriceScaleMarker = true;
	}

	#region ICustomizable implementation

	/// <summary>
	/// Sort indices from 10 to 140 set the order of the items, and separator groups 10 to 50 split
	/// them into general, plate, price label, scale marker and line sections.
	/// </summary>
	public virtual IList<SettingItem> Settings
	{
		get
		{
			List<SettingItem> settings = new();

			// Dependent items are shown only while the Visible switcher, whose key this relation
			// names, is on.
			var visibilityRelation = new SettingItemRelationVisibility($"{UniqueId}{nameof(Visible)}", true);

			// Rebuilt on every get, so the field is null until Settings has been read once.
			generalSeparatorGroup = new(string.Empty, 10);

			settings.Add(
				new SettingItemBooleanSwitcher($"{UniqueId}{nameof(Visible)}", Visible, 10)
				{
					Text = loc._("Visible"),
					SeparatorGroup = generalSeparatorGroup
				});

			SettingItemSeparatorGroup plateStyleSeparatorGroup = new(string.Empty, 20);
			settings.Add(
				new SettingItemColor($"{UniqueId}{nameof(PlateBackgroundStyle)}{nameof(PlateBackgroundStyle.Color)}", PlateBackgroundStyle.Color, 20)
				{
					Text = loc._("Label Background"),
					ColorText = loc._("Color"),
					SeparatorGroup = plateStyleSeparatorGroup,
					Relation = visibilityRelation
				});
			settings.Add(
				new SettingItemColor($"{UniqueId}{nameof(PlateStyle)}{nameof(PlateStyle.Color)}", PlateStyle.Color, 30)
				{
					Text = loc._("Label Foreground"),
					ColorText = loc._("Color"),
					SeparatorGroup = plateStyleSeparatorGroup,
					Relation = visibilityRelation
				});
			settings.Add(
				new SettingItemColor($"{UniqueId}{nameof(PlateHoverStyle)}{nameof(PlateHoverStyle.Color)}", PlateHoverStyle.Color, 35)
				{
					Text = loc._("Active Label Foreground"),
					ColorText = loc._("Color"),
					SeparatorGroup = plateStyleSeparatorGroup,
					Relation = visibilityRelation
				});
			settings.Add(
				new SettingItemColor($"{UniqueId}{nameof(PlateTextStyle)}{nameof(PlateTextStyle.Color)}", PlateTextStyle.Color, 40)
				{
					Text = loc._("Label Text"),
					ColorText = loc._("Text"),
					SeparatorGroup = plateStyleSeparatorGroup,
					Relation = visibilityRelation
				});
			settings.Add(
				new SettingItemColor($"{UniqueId}{nameof(PlateTextHoverStyle)}{nameof(PlateTextHoverStyle.Color)}", PlateTextHoverStyle.Color, 50)
				{
					Text = loc._("Active Label Text"),
					ColorText = loc._("Text"),
					SeparatorGroup = plateStyleSeparatorGroup,
					Relation = visibilityRelation
				});


			#region Price label

			// Two-level dependency: the ShowPriceLabel checkbox needs Visible, and the two label
			// colors below need ShowPriceLabel.
			var priceLabelVisibilityProtectedRelation = new SettingItemRelationVisibility($"{UniqueId}{nameof(ShowPriceLabel)}", true);

			var priceLabelStyleSeparatorGroup = new SettingItemSeparatorGroup(string.Empty, 30);

			settings.Add(
				new SettingItemBoolean($"{UniqueId}{nameof(ShowPriceLabel)}", ShowPriceLabel, 60)
				{
					Text = loc._("Show Label for Price"),
					SeparatorGroup = priceLabelStyleSeparatorGroup,
					Relation = visibilityRelation
				});

			settings.Add(
				new SettingItemColor($"{UniqueId}{nameof(PriceLabelBackgroundStyle)}{nameof(PriceLabelBackgroundStyle.Color)}", PriceLabelBackgroundStyle.Color, 65)
				{
					Text = loc._("Label for Price Background"),
					ColorText = loc._("Color"),
					SeparatorGroup = priceLabelStyleSeparatorGroup,
					Relation = priceLabelVisibilityProtectedRelation
				});

			settings.Add(
				new SettingItemColor($"{UniqueId}{nameof(PriceLabelTextStyle)}{nameof(PriceLabelTextStyle.Color)}", PriceLabelTextStyle.Color, 80)
				{
					Text = loc._("Label for Price Text"),
					ColorText = loc._("Color"),
					SeparatorGroup = priceLabelStyleSeparatorGroup,
					Relation = priceLabelVisibilityProtectedRelation
				});
			#endregion

			#region Price scale marker

			// Same two-level scheme for the scale marker: its colors follow ShowPriceScaleMarker.
			var priceScaleMarkerVisibilityProtectedRelation = new SettingItemRelationVisibility($"{UniqueId}{nameof(ShowPriceScaleMarker)}", true);

			var priceScaleMarkerStyleSeparatorGroup = new SettingItemSeparatorGroup(string.Empty, 40);

			settings.Add(
				new SettingItemBoolean($"{UniqueId}{nameof(ShowPriceScaleMarker)}", ShowPriceScaleMarker, 90)
				{
					Text = loc._("Show Scale Marker"),
					SeparatorGroup = priceScaleMarkerStyleSeparatorGroup,
					Relation = visibilityRelation
				});

			settings.Add(
				new SettingItemColor($"{UniqueId}{nameof(PriceScaleMarkerColor)}", PriceScaleMarkerColor, 100)
				{
					Text = loc._("Scale Marker Background"),
					ColorText = loc._("Color"),
					SeparatorGroup = priceScaleMarkerStyleSeparatorGroup,
					Relation = priceScaleMarkerVisibilityProtectedRelation
				});

			settings.Add(
				new SettingItemColor($"{UniqueId}{nameof(PriceScaleMarkerFontColor)}", PriceScaleMarkerFontColor, 120)
				{
					Text = loc._("Scale Marker Text"),
					ColorText = loc._("Text"),
					SeparatorGroup = priceScaleMarkerStyleSeparatorGroup,
					Relation = priceScaleMarkerVisibilityProtectedRelation
				});
			#endregion


			// The line style item follows ShowPriceLine, which in turn follows Visible.
			var levelVisibilityRelation = new SettingItemRelationVisibility($"{UniqueId}{nameof(ShowPriceLine)}", true);
			var levelStyleSeparatorGroup = new SettingItemSeparatorGroup(string.Empty, 50);

			settings.Add(
				new SettingItemBoolean($"{UniqueId}{nameof(ShowPriceLine)}", ShowPriceLine, 130)
				{
					Text = loc._("Show Line for Price"),
					SeparatorGroup = levelStyleSeparatorGroup,
					Relation = visibilityRelation
				});

			// The key is named after PriceLineColor, but the item carries width, style and color
			// together; WithCheckBox is false because ShowPriceLine is a separate item.
			settings.Add(
				new SettingItemLineOptions($"{UniqueId}{nameof(PriceLineColor)}", new()
				{
					Width = PriceLineWidth,
					LineStyle = PriceLineStyle,
					Color = PriceLineColor,
					WithCheckBox = false
				}, 140)
				{
					Text = loc._("Line for Price Style"),
					SeparatorGroup = levelStyleSeparatorGroup,
					Relation = levelVisibilityRelation
				});

			return settings;
		}
		set
		{
			// Every key is optional: a missing key or a value of the wrong type leaves that member
			// unchanged.
			try
			{
				// Wraps the incoming list for lookup by name.
				var settings = new SettingsHolder(value);

				if(settings.TryGetValue($"{UniqueId}{nameof(Visible)}", out var item))
				{
					if(item.Value is bool visible)
						Visible = visible;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(PlateBackgroundStyle)}{nameof(PlateBackgroundStyle.Color)}", out item))
				{
					if (item.Value is Color platebackgroundstylecolor)
						PlateBackgroundStyle.Color = platebackgroundstylecolor;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(PlateStyle)}{nameof(PlateStyle.Color)}", out item))
				{
					if (item.Value is Color platestylecolor)
						PlateStyle.Color = platestylecolor;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(PlateHoverStyle)}{nameof(PlateHoverStyle.Color)}", out item))
				{
					if (item.Value is Color platehoverstylecolor)
						PlateHoverStyle.Color = platehoverstylecolor;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(PlateTextStyle)}{nameof(PlateTextStyle.Color)}", out item))
				{
					if (item.Value is Color platetextstylecolor)
						PlateTextStyle.Color = platetextstylecolor;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(PlateTextHoverStyle)}{nameof(PlateTextHoverStyle.Color)}", out item))
				{
					if (item.Value is Color platetexthoverstylecolor)
						PlateTextHoverStyle.Color = platetexthoverstylecolor;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(ShowPriceLabel)}", out item))
				{
					if (item.Value is bool showpricelabel)
						ShowPriceLabel = showpricelabel;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(PriceLabelBackgroundStyle)}{nameof(PriceLabelBackgroundStyle.Color)}", out item))
				{
					if (item.Value is Color priceLabelBackgroundStylecolor)
						PriceLabelBackgroundStyle.Color = priceLabelBackgroundStylecolor;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(PriceLabelTextStyle)}{nameof(PriceLabelTextStyle.Color)}", out item))
				{
					if (item.Value is Color priceLabelTextStylecolor)
						PriceLabelTextStyle.Color = priceLabelTextStylecolor;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(ShowPriceScaleMarker)}", out item))
				{
					if (item.Value is bool showPriceScaleMarker)
						ShowPriceScaleMarker = showPriceScaleMarker;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(PriceScaleMarkerColor)}", out item))
				{
					if (item.Value is Color priceScaleMarkerColor)
						PriceScaleMarkerColor = priceScaleMarkerColor;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(PriceScaleMarkerFontColor)}", out item))
				{
					if (item.Value is Color priceScaleMarkerFontColor)
						PriceScaleMarkerFontColor = priceScaleMarkerFontColor;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(ShowPriceLine)}", out item))
				{
					if (item.Value is bool showPriceLine)
						ShowPriceLine = showPriceLine;
				}

				if (settings.TryGetValue($"{UniqueId}{nameof(PriceLineColor)}", out item))
				{
					// Fully qualified so the type is taken from BusinessLayer.Utils.
					if (item.Value is TradingPlatform.BusinessLayer.Utils.LineOptions lineOptions)
					{
						// Each of these three setters may call UpdateLine, so up to three pens are
						// built. For example, with a pen at width 1, new width 2 and a new color,
						// the width setter builds a pen with the old color, and the color setter
						// then builds the final pen.
						PriceLineWidth = lineOptions.Width;
						PriceLineStyle = lineOptions.LineStyle;
						PriceLineColor = lineOptions.Color;
					}
				}
			}
			catch (Exception ex)
			{
				// Members assigned before the exception keep their new values; the rest keep their
				// old ones, and the error is only logged.
				Core.Instance.Loggers.Log(ex, $"{nameof(SlTpTradingToolStyle)}({UniqueId}) {nameof(Settings)}");
			}
		}
	}
	#endregion

	/// <summary>
	/// Overwrites every color, including ones the user set through Settings, with values from
	/// ThemeManager.Instance.CurrentTheme.
	/// </summary>
	public void OnThemeChanged()
	{
		// Alpha 165 of 255 makes the plate background partly transparent over the chart.
		PlateBackgroundStyle.Color = Color.FromArgb(165, ThemeManager.Instance.CurrentTheme.SecondaryBackColor);

		// Both plate text colors use SecondaryBackColor at full opacity, the same base color as
		// the plate background.
		PlateTextStyle.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
		PlateTextHoverStyle.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

		// These assignments go through the property setters, so the marker brushes are rebuilt
		// here.
		PriceScaleMarkerColor = ThemeManager.Instance.CurrentTheme.AccentColor;
		PriceScaleMarkerFontColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

		// Passes through the PriceLineColor guard; the pen is rebuilt only if it is missing or the
		// accent color differs.
		PriceLineColor = ThemeManager.Instance.CurrentTheme.AccentColor;

		PlateStyle.Color = ThemeManager.Instance.CurrentTheme.AccentColor;
		PlateHoverStyle.Color = ThemeManager.Instance.CurrentTheme.AccentHoverColor;

		PriceLabelBackgroundStyle.Color = ThemeManager.Instance.CurrentTheme.MiddleBackColor;

		PriceLabelTextStyle.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
	}

	/// <summary>
	/// Reads all three current line values, so each setter must store its field before calling
	/// this.
	/// </summary>
	private void UpdateLine() => PriceLinePen = Utils.ProcessPen(PriceLineColor, PriceLineWidth, PriceLineStyle);
}
