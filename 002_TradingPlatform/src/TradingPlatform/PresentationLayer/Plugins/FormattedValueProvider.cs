/*
 * Formats numbers and quantities for display as plain rounded decimals or as values scaled to k,
 * M, B or T. FormatValue picks the path from FormatMode, and FormatQuantity either hands off to
 * the symbol or converts lots to units first. The four display options can be set through either
 * constructor or through the Settings property. Settings reads and writes them as SettingItem
 * entries, and the keys written by ToSettings are the same ones the setter looks up. NaN input
 * always renders as "-".
 */
using System;
using System.Collections.Generic;
using System.Text;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins;

public class FormattedValueProvider : IFormattedValueProvider, ICustomizable
{
	/// <summary>
	/// Upper limit shown in the settings editor for both precision values; Math.Round on a double
	/// accepts only 0 to 15 digits.
	/// </summary>
	private const int MaximumRoundPrecission = 15;

	private const char TrillionChar = 'T';

	private const long TrillionValue = 1000000000000L;

	private const char BillionChar = 'B';

	private const int BillionValue = 1000000000;

	private const char MillionChar = 'M';

	private const int MillionValue = 1000000;

	private const char KiloChar = 'k';

	private const short KiloValue = 1000;

	/// <summary>
	/// Cached "F" format strings for precisions 1 to 15; FormatRounded builds the string itself for
	/// any other precision, such as "F0".
	/// </summary>
	private static readonly IReadOnlyDictionary<int, string> RoundingForamtMapper = new Dictionary<int, string>
	{
		[1] = "F1",
		[2] = "F2",
		[3] = "F3",
		[4] = "F4",
		[5] = "F5",
		[6] = "F6",
		[7] = "F7",
		[8] = "F8",
		[9] = "F9",
		[10] = "F10",
		[11] = "F11",
		[12] = "F12",
		[13] = "F13",
		[14] = "F14",
		[15] = "F15"
	};

	public int RoundPrecision { get; private set; }

	public int AbbreviatePrecision { get; private set; }

	public FormattedValueMode FormatMode { get; private set; }

	public bool IncludeTrailingZeros { get; private set; }

	public IList<SettingItem> Settings
	{
		get
		{
			return GetSettings(10);
		}
		// Entries that are absent or hold a value of the wrong type leave the current property
		// unchanged, and a null list changes nothing. The values are not range-checked here,
		// unlike in the three-argument constructor.
		set
		{
			if (value != null)
			{
				Dictionary<string, SettingItem> dictionary = new SettingsHolder(value);
				if (dictionary.TryGetValue("roundPrecission", out var value2) && value2.Value is int roundPrecision)
				{
					RoundPrecision = roundPrecision;
				}
				if (dictionary.TryGetValue("abbreviatePrecission", out value2) && value2.Value is int abbreviatePrecision)
				{
					AbbreviatePrecision = abbreviatePrecision;
				}
				if (dictionary.TryGetValue("formatMode", out value2) && value2.Value is SelectItem selectItem)
				{
					// The SelectItem values 0, 1 and 2 built in ToSettings are cast back to the
					// enum here.
					FormatMode = (FormattedValueMode)selectItem.Value;
				}
				if (dictionary.TryGetValue("includeTrailingZeros", out value2) && value2.Value is bool includeTrailingZeros)
				{
					IncludeTrailingZeros = includeTrailingZeros;
				}
			}
		}
	}

	public FormattedValueProvider()
	{
		RoundPrecision = 2;
		FormatMode = FormattedValueMode.Default;
		AbbreviatePrecision = 2;
		IncludeTrailingZeros = false;
	}

	public FormattedValueProvider(int roundPrecission, bool allowToAbbreviate, int abbreviatePrecission)
	{
		if (roundPrecission < 0)
		{
			throw new ArgumentOutOfRangeException("roundPrecission", "roundPrecission cannot be less than zero!");
		}
		if (abbreviatePrecission < 0)
		{
			throw new ArgumentOutOfRangeException("abbreviatePrecission", "abbreviatePrecission cannot be less than zero!");
		}
		RoundPrecision = roundPrecission;
		// IncludeTrailingZeros is not set here, so it keeps the default false.
		FormatMode = (allowToAbbreviate ? FormattedValueMode.Abbreviate : FormattedValueMode.RoundTo);
		AbbreviatePrecision = abbreviatePrecission;
	}

	public string FormatValue(double value)
	{
		if (double.IsNaN(value))
		{
			return "-";
		}
		// The Default mode falls into the rounding branch, so it formats the same way as RoundTo
		// here.
		return FormatMode switch
		{
			FormattedValueMode.Abbreviate => Abbreviate(value, AbbreviatePrecision, IncludeTrailingZeros), 
			_ => FormatRounded(value, RoundPrecision, IncludeTrailingZeros), 
		};
	}

	public string FormatQuantity(double quantity, Symbol symbol, bool isLots)
	{
		if (double.IsNaN(quantity) || symbol == null)
		{
			return "-";
		}
		// In Default mode the symbol's own quantity formatting is used, with lots passed through
		// unconverted.
		if (FormatMode == FormattedValueMode.Default)
		{
			return symbol.FormatQuantity(quantity, isLots);
		}
		if (isLots && symbol != null)
		{
			// Converts lots to units, for example 2 lots with LotSize 100 become 200 before
			// formatting.
			quantity *= (double)symbol.LotSize;
		}
		return FormatValue(quantity);
	}

	private IList<SettingItem> ToSettings(SettingItemSeparatorGroup separator)
	{
		SelectItem item = new SelectItem(FormattedValueMode.Default.GetDescription(), 0);
		SelectItem item2 = new SelectItem(FormattedValueMode.RoundTo.GetDescription(), 1);
		SelectItem item3 = new SelectItem(FormattedValueMode.Abbreviate.GetDescription(), 2);
		// The visibility relations show the round precision only for RoundTo and the abbreviate
		// precision only for Abbreviate. The trailing-zeros switch appears for either of those two
		// modes.
		return new List<SettingItem>
		{
			new SettingItemSelectorLocalized("formatMode", new SelectItem("", (int)FormatMode), new List<SelectItem> { item, item2, item3 })
			{
				Text = loc._("Format mode"),
				SeparatorGroup = separator
			},
			new SettingItemInteger("roundPrecission", RoundPrecision)
			{
				Text = loc._("Round to"),
				SeparatorGroup = separator,
				Minimum = 0,
				Increment = 1,
				Maximum = MaximumRoundPrecission,
				Relation = new SettingItemRelationVisibility("formatMode", new object[1] { item2 })
			},
			new SettingItemInteger("abbreviatePrecission", AbbreviatePrecision)
			{
				Text = loc._("Round to"),
				SeparatorGroup = separator,
				Minimum = 0,
				Increment = 1,
				Maximum = MaximumRoundPrecission,
				Relation = new SettingItemRelationVisibility("formatMode", new object[1] { item3 })
			},
			new SettingItemBoolean("includeTrailingZeros", IncludeTrailingZeros)
			{
				Text = loc._("Include trailing zeros"),
				SeparatorGroup = separator,
				Relation = new SettingItemRelationVisibility("formatMode", new object[2] { item2, item3 })
			}
		};
	}

	public IList<SettingItem> GetSettings(int separatorSortIndex)
	{
		return ToSettings(new SettingItemSeparatorGroup("Settings", separatorSortIndex));
	}

	private static string Abbreviate(double value, int precission, bool includeTrailingZeros = false)
	{
		char c;
		// Branches run from largest to smallest, and anything below a million is divided by 1000.
		// For example 1,234,567 with precision 2 becomes 1.234567, is rounded to 1.23 and ends as
		// "1.23  M" with two spaces. A value of 500 becomes "0.5  k".
		if (Math.Abs(value) >= TrillionValue)
		{
			value /= TrillionValue;
			c = TrillionChar;
		}
		else if (Math.Abs(value) >= BillionValue)
		{
			value /= BillionValue;
			c = BillionChar;
		}
		else if (Math.Abs(value) >= MillionValue)
		{
			value /= MillionValue;
			c = MillionChar;
		}
		else
		{
			value /= KiloValue;
			c = KiloChar;
		}
		return new StringBuilder().Append(FormatRounded(value, precission, includeTrailingZeros)).Append(' ', 2).Append(c)
			.ToString();
	}

	private static string FormatRounded(double value, int precission, bool includeTrailingZeros = false)
	{
		// With trailing zeros, 1.5 at precision 2 prints as "1.50"; without them the decimal's own
		// ToString gives "1.5".
		if (includeTrailingZeros)
		{
			if (!RoundingForamtMapper.TryGetValue(precission, out var value2))
			{
				value2 = new StringBuilder().Append('F').Append(precission).ToString();
			}
			return Abbreviate(value, precission).ToString(value2);
		}
		return Abbreviate(value, precission).ToString();
	}

	private static decimal Abbreviate(double value, int precission)
	{
		// Rounds the double first, then converts to decimal, so the decimal ToString prints the
		// rounded value.
		return (decimal)Math.Round(value, precission);
	}
}
