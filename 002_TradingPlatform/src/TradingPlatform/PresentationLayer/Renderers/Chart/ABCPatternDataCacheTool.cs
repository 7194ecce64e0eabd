/*
 * Defines the ABC pattern chart drawing, a tool with exactly four anchor points and its billet
 * fixed to the left. Its Settings getter adds a font item and a font/billet colour pair to the
 * base settings, and the setter reads those same two items back into the tool's properties.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ABCPatternDataCacheTool : DataCacheTool
{
	public DataFormat dataFormat = DataFormat.Price;

	public override DrawingType Type => DrawingType.ABCPattern;

	public ABCPatternDataCacheTool()
	{
		base.BilletPosition = DrawingBilletPosition.FixedLeft;
		// Four points are allocated up front, which matches MinPointsCount and MaxPointsCount.
		InitPoints(4);
	}

	public override int MinPointsCount => 4;

	public override int MaxPointsCount => 4;

	public override IList<SettingItem> Settings
	{
		get
		{
			IList<SettingItem> list = base.Settings;
			list.Add(new SettingItemFont(j.ll.걉겠(), base.Font, 22)
			{
				Text = loc._(j.ll.걨(), null, j.ll.걉겓())
			});
			list.Add(new SettingItemPairColor(j.ll.걉겢(), new PairColor(base.FontColor, base.BilletColor, loc._(j.ll.걧(), null, j.ll.걉겓()), loc._(j.ll.것(), null, j.ll.걉겓())), 32)
			{
				Text = loc._(j.ll.걉걽(), null, j.ll.걉겓())
			});
			return list;
		}
		set
		{
			base.Settings = value;
			// Items are looked up by name, so each key here must be the same one the getter used
			// when it added the item.
			Dictionary<string, SettingItem> dictionary = new SettingsHolder(value);
			if (dictionary.TryGetValue(j.ll.걉겠(), out var settingItem))
			{
				Font = (Font)settingItem.Value;
			}
			if (dictionary.TryGetValue(j.ll.걉겢(), out settingItem))
			{
				PairColor pairColor = (PairColor)settingItem.Value;
				FontColor = pairColor.Color1;
				BilletColor = pairColor.Color2;
			}
		}
	}

	public enum DataFormat
	{
		None,
		Price
	}
}
