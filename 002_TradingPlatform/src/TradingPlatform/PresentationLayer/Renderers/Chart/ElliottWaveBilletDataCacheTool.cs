/*
 * Backs an Elliott wave billet drawing with six points. It keeps one label table per format value.
 * The Settings getter exposes a format selector, a font and a font/billet colour pair, and the
 * setter reads them back. GetBilletLabel picks the label for a point index under the current
 * format and falls back to the index number.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using 걼;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

internal class ElliottWaveBilletDataCacheTool : DataCacheTool
{
	private 걼걬 billetFormatType;

	internal Dictionary<걼걬, Dictionary<int, string>> billetLabels;

	public override DrawingType Type => DrawingType.EWBillet;

	internal 걼걬 EWBilletFormatType
	{
		get
		{
			return billetFormatType;
		}
		private set
		{
			billetFormatType = value;
		}
	}

	public ElliottWaveBilletDataCacheTool()
	{
		InitPoints(6);
		// Each of the six format keys maps the point indexes 0–5 to a label; the selector below
		// offers the same six ints, which the setter casts back to the format type.
		billetLabels = new Dictionary<걼걬, Dictionary<int, string>>
		{
			{
				걼걬.겺걗,
				new Dictionary<int, string>
				{
					{ 0, j.ll.걉격() },
					{ 1, j.ll.걉걛() },
					{ 2, j.ll.걉걅() },
					{ 3, j.ll.걉겑() },
					{ 4, j.ll.걉갿() },
					{ 5, j.ll.걉걐() }
				}
			},
			{
				걼걬.겺겭,
				new Dictionary<int, string>
				{
					{ 0, j.ll.걉겟() },
					{ 1, j.ll.걉겼() },
					{ 2, j.ll.걉걣() },
					{ 3, j.ll.걉걂() },
					{ 4, j.ll.걉겧() },
					{ 5, j.ll.걉겸() }
				}
			},
			{
				걼걬.겺갽,
				new Dictionary<int, string>
				{
					{ 0, j.ll.걉격() },
					{ 1, j.ll.걉겴() },
					{ 2, j.ll.걉겷() },
					{ 3, j.ll.걉겄() },
					{ 4, j.ll.걉걱() },
					{ 5, j.ll.걉걙() }
				}
			},
			{
				걼걬.겺겎,
				new Dictionary<int, string>
				{
					{ 0, j.ll.걉겟() },
					{ 1, j.ll.걉겘() },
					{ 2, j.ll.걉걟() },
					{ 3, j.ll.걉걘() },
					{ 4, j.ll.걉겞() },
					{ 5, j.ll.걉겡() }
				}
			},
			{
				걼걬.겺겁,
				new Dictionary<int, string>
				{
					{ 0, j.ll.걉격() },
					{ 1, j.ll.걉걸() },
					{ 2, j.ll.걉걜() },
					{ 3, j.ll.걉걊() },
					{ 4, j.ll.걉결() },
					{ 5, j.ll.걉겔() }
				}
			},
			{
				걼걬.겺겏,
				new Dictionary<int, string>
				{
					{ 0, j.ll.걉겟() },
					{ 1, j.ll.걉걏() },
					{ 2, j.ll.걉겆() },
					{ 3, j.ll.걉겻() },
					{ 4, j.ll.걉걝() },
					{ 5, j.ll.걉걃() }
				}
			}
		};
	}

	public override IList<SettingItem> Settings
	{
		get
		{
			IList<SettingItem> settings = base.Settings;
			// The current selection is built from the int value of EWBilletFormatType.
			settings.Add(new SettingItemSelectorLocalized(j.ll.걉겜(), new SelectItem(j.ll.걁(), (int)EWBilletFormatType), new List<SelectItem>
			{
				new SelectItem(j.ll.걉겪(), 0),
				new SelectItem(j.ll.걉겯(), 1),
				new SelectItem(j.ll.걉겐(), 2),
				new SelectItem(j.ll.걉겙(), 3),
				new SelectItem(j.ll.걉거(), 4),
				new SelectItem(j.ll.걉걞(), 5)
			}, 2)
			{
				Text = loc._(j.ll.걉겣(), null, "Chart")
			});
			settings.Add(new SettingItemFont(j.ll.걉걨(), Font, 2)
			{
				Text = loc._(j.ll.걨(), null, "Chart")
			});
			// FontColor is first and BilletColor second; the setter reads Color1 and Color2 in the
			// same order.
			settings.Add(new SettingItemPairColor(j.ll.걉겢(), new PairColor(FontColor, BilletColor, loc._(j.ll.걧(), null, "Chart"), loc._(j.ll.것(), null, "Chart")), 2)
			{
				Text = loc._(j.ll.걉걽(), null, "Chart")
			});
			return settings;
		}
		set
		{
			// The base items are applied first; any item here that is missing or of another type
			// is left unchanged.
			base.Settings = value;
			if (value.GetItemByName(j.ll.걉겜()) is SettingItemSelectorLocalized settingItemSelectorLocalized && settingItemSelectorLocalized.Value is SelectItem { Value: var value2 })
			{
				EWBilletFormatType = (걼걬)(int)value2;
			}
			if (value.GetItemByName(j.ll.걉걨()) is SettingItemFont settingItemFont)
			{
				Font = settingItemFont.Value;
			}
			// Returns early when the colour pair is absent, so any new handling must go above this
			// check.
			if (!(value.GetItemByName(j.ll.걉겢()) is SettingItemPairColor settingItemPairColor))
			{
				return;
			}
			PairColor pairColor = (PairColor)settingItemPairColor.Value;
			FontColor = pairColor.Color1;
			BilletColor = pairColor.Color2;
		}
	}

	/// <summary>
	/// With a format present in the table, index 3 returns that format's entry; index 6, or a
	/// format with no entry, returns "6".
	/// </summary>
	internal string GetBilletLabel(int a)
	{
		if (billetLabels.ContainsKey(EWBilletFormatType) && billetLabels[EWBilletFormatType].ContainsKey(a))
		{
			return billetLabels[EWBilletFormatType][a];
		}
		return a.ToString();
	}
}
