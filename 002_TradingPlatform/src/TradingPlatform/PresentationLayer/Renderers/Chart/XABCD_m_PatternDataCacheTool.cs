/*
 * Defines a fillable chart pattern drawing with exactly four named points. It also has font and
 * color settings for its labels. The Settings getter adds a font item and a paired font and billet
 * color item to the base settings. The setter copies them back into the drawing.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

internal class XABCD_m_PatternDataCacheTool : FillableDataCacheTool
{
	/// <summary>
	/// Used as both the minimum and the maximum point count, so the drawing always needs four
	/// points.
	/// </summary>
	protected const int PointsCount = 4;

	private Dictionary<int, string> pointNames;

	public override DrawingType Type => DrawingType.XABCD_m_Pattern;

	public XABCD_m_PatternDataCacheTool()
	{
		InitPoints(PointsCount);
		pointNames = new Dictionary<int, string>
		{
			{ 0, j.ll.걉겴() },
			{ 1, j.ll.걉겷() },
			{ 2, j.ll.걉겄() },
			{ 3, j.ll.걉걱() }
		};
	}

	public override int MinPointsCount => PointsCount;

	public override int MaxPointsCount => PointsCount;

	/// <summary>
	/// Returns the stored name for indexes 0 to 3. Any other index falls back to its number as
	/// text, so 7 gives "7".
	/// </summary>
	internal string GetPointName(int index)
	{
		if (pointNames.ContainsKey(index))
		{
			return pointNames[index];
		}
		return index.ToString();
	}

	public override IList<SettingItem> Settings
	{
		get
		{
			IList<SettingItem> settings = base.Settings;
			settings.Add(new SettingItemFont(j.ll.걉걨(), Font, 5)
			{
				Text = loc._(j.ll.걨(), null, j.ll.겍걗())
			});
			// Font color and billet color are edited together as one pair, in that order.
			settings.Add(new SettingItemPairColor(j.ll.걉겢(), new PairColor(FontColor, BilletColor, loc._(j.ll.걧(), null, j.ll.겍걗()), loc._(j.ll.것(), null, j.ll.겍걗())), 5)
			{
				Text = loc._(j.ll.걉걽(), null, j.ll.겍걗())
			});
			return settings;
		}
		set
		{
			base.Settings = value;
			if (value.GetItemByName(j.ll.걉걨()) is SettingItemFont settingItemFont)
			{
				Font = settingItemFont.Value;
			}
			if (value.GetItemByName(j.ll.걉겢()) is SettingItemPairColor settingItemPairColor)
			{
				// Color1 maps to FontColor and Color2 to BilletColor, the same order in which the
				// getter builds the pair.
				PairColor pairColor = (PairColor)settingItemPairColor.Value;
				FontColor = pairColor.Color1;
				BilletColor = pairColor.Color2;
			}
		}
	}
}
