/*
 * Draws a volume histogram in a band along the bottom of the chart window for DOM surface data,
 * splitting traded size into buy and sell. Draw makes two passes over the main series' screen
 * data. The first pass groups entries and records the largest total, buy, sell and buy-minus-sell
 * magnitude of any group. The second pass walks from newest to oldest and draws each group scaled
 * against those maxima in the selected draw mode. Grouping, band height and colours live in fields
 * that Settings exposes and reads back, while ThemeChanged overwrites the colours only when
 * layouts are being reset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;

public class DomSurfaceVolumeRenderer : ChartBaseRenderer
{
	private int volumeHeightPercent;

	private ColorResource buyColor;

	private ColorResource sellColor;

	private DomSurfaceVolumeRendererVolumeDrawMode volumeDrawMode;

	/// <summary>
	/// Number of consecutive bars merged into one column when bars are at most one pixel wide.
	/// </summary>
	private int minAggregatedVolumeWidth = 5;

	private int VolumeHeightPercent
	{
		get
		{
			return volumeHeightPercent;
		}
		set
		{
			volumeHeightPercent = value;
		}
	}

	private int MinAggregatedVolumeWidth
	{
		get
		{
			return minAggregatedVolumeWidth;
		}
		set
		{
			minAggregatedVolumeWidth = value;
		}
	}

	public DomSurfaceVolumeRendererVolumeDrawMode VolumeDrawMode
	{
		get
		{
			return volumeDrawMode;
		}
		set
		{
			volumeDrawMode = value;
		}
	}

	public override bool StoreSettingsManually => true;

	public DomSurfaceVolumeRenderer()
	{
		buyColor = new ColorResource();
		sellColor = new ColorResource();
		// Band height as a percentage of the window's client height.
		VolumeHeightPercent = 20;
	}

	public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
	{
		if (!Visible)
		{
			return;
		}
		try
		{
			if (!(advParams is ChartRendererDrawingAdvancedParams chartRendererDrawingAdvancedParams) || chartRendererDrawingAdvancedParams.EvnorixChart == null)
			{
				return;
			}
			ChartCashItemSeriesCacheScreenDataStorage chartScreenData = chartRendererDrawingAdvancedParams.EvnorixChart.MainCashItemSeries.ChartScreenData;
			Rectangle clientRectangle = window.ClientRectangle;
			// Grouping applies only when XScale is 1 pixel or less; wider bars each get their own
			// column. Column width is XScale times the group size minus one pixel of gap, at least
			// 1, except that 2-pixel bars keep both pixels. E.g. XScale 1 with
			// MinAggregatedVolumeWidth 5 gives groups of 5 bars drawn 4 pixels wide, and XScale 6
			// gives 5-pixel columns.
			int num = MinAggregatedVolumeWidth;
			int num2 = (int)window.XScale;
			if (num2 > 1)
			{
				num = 1;
			}
			int num3 = Math.Max(1, (int)Math.Round((double)(num2 * num - 1)));
			if (num2 == 2)
			{
				num3 = 2;
			}
			bool flag = false;
			double num4 = 0.0;
			double num5 = 0.0;
			double num6 = 0.0;
			int num7 = -1;
			// Aggregated data carries separate buy and sell sizes per item. Otherwise an item's
			// whole LastSize counts as buy when its aggressor is Buy, and as sell in every other
			// case.
			bool isAggregated = ((DomSurfaceHistoricalData)chartRendererDrawingAdvancedParams.EvnorixChart.MainCashItemSeries.CashItem.historicalData).IsAggregated;
			double num8 = double.MinValue;
			double num9 = double.MinValue;
			double num10 = double.MinValue;
			double num11 = double.MinValue;
			foreach (ChartCashItemSeriesCacheScreenData item in chartScreenData)
			{
				if (!(item.HistoryItem is DomSurfaceHistoryItem domSurfaceHistoryItem))
				{
					continue;
				}
				// Items whose BaseIntervalIndex divided by the group size is equal share a column.
				// When the group changes, the running totals are closed before the new item is
				// added; with one-bar groups this happens for every item.
				int num12 = item.BaseIntervalIndex / num;
				if (num == 1 || (num12 != num7 && num7 != -1))
				{
					flag = true;
				}
				else
				{
					flag = false;
				}
				num7 = num12;
				if (flag)
				{
					if (num4 > num8)
					{
						num8 = num4;
					}
					if (num5 > num9)
					{
						num9 = num5;
					}
					if (num6 > num10)
					{
						num10 = num6;
					}
					if (Math.Abs(num5 - num6) > num11)
					{
						num11 = Math.Abs(num5 - num6);
					}
					num4 = 0.0;
					num5 = 0.0;
					num6 = 0.0;
				}
				num4 += domSurfaceHistoryItem.LastSize;
				if (isAggregated)
				{
					DomSurfaceAggregatedHistoryItem domSurfaceAggregatedHistoryItem = (DomSurfaceAggregatedHistoryItem)domSurfaceHistoryItem;
					num5 += domSurfaceAggregatedHistoryItem.BuyLastSize;
					num6 += domSurfaceAggregatedHistoryItem.SellLastSize;
				}
				else if (domSurfaceHistoryItem.Aggressor == AggressorFlag.Buy)
				{
					num5 += domSurfaceHistoryItem.LastSize;
				}
				else
				{
					num6 += domSurfaceHistoryItem.LastSize;
				}
			}
			// Closes the final group so its total, buy and sell also count toward the maxima.
			if (num4 > num8)
			{
				num8 = num4;
			}
			if (num5 > num9)
			{
				num9 = num5;
			}
			if (num6 > num10)
			{
				num10 = num6;
			}
			if (num8 < 0.0)
			{
				return;
			}
			gr.SetClip(clientRectangle);
			// Band height in pixels; e.g. a 400-pixel window at 20% gives 80. The band is filled
			// with a vertical gradient running from transparent at the top to the secondary
			// background colour at the bottom.
			float num13 = clientRectangle.Height * (float)VolumeHeightPercent / 100f;
			// Starts one bar right of the edge because it is decremented before each entry is
			// handled, so the newest entry lands at Right. Every entry moves it left, including
			// entries that are not DOM surface items.
			int num14 = clientRectangle.Right + num2;
			Rectangle rect = new Rectangle(clientRectangle.Left, (int)Math.Round((double)(clientRectangle.Bottom - num13)) + 1, clientRectangle.Width, (int)Math.Round(num13) + 1);
			LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rect, Color.FromArgb(0, ThemeManager.Instance.CurrentTheme.SecondaryBackColor), Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.SecondaryBackColor), LinearGradientMode.Vertical);
			gr.FillRectangle(linearGradientBrush, rect);
			flag = false;
			num4 = 0.0;
			num5 = 0.0;
			num6 = 0.0;
			num7 = -1;
			Rectangle rect2 = default(Rectangle);
			rect2.Width = num3;
			for (int num15 = chartScreenData.Count - 1; num15 >= 0; num15--)
			{
				ChartCashItemSeriesCacheScreenData chartCashItemSeriesCacheScreenData = chartScreenData[num15];
				num14 -= num2;
				if (!(chartCashItemSeriesCacheScreenData.HistoryItem is DomSurfaceHistoryItem domSurfaceHistoryItem2))
				{
					continue;
				}
				int num16 = chartCashItemSeriesCacheScreenData.BaseIntervalIndex / num;
				if (num == 1 || (num16 != num7 && num7 != -1))
				{
					flag = true;
				}
				else
				{
					flag = false;
				}
				num7 = num16;
				rect2.X = num14;
				// The totals drawn on closing a group are the ones accumulated from the entries to
				// the right, and they are placed at the current entry's x. They are then reset for
				// the group this entry starts.
				if (flag)
				{
					// Stacked mode, also used for Delta when data is not aggregated. Column height
					// is the group total scaled to the largest total, with buy on top and sell
					// below in proportion. E.g. a total of 100 against a maximum of 200 in an
					// 80-pixel band gives 40 pixels; buy 30 and sell 70 split it into 12 buy
					// pixels over 28 sell pixels.
					if (VolumeDrawMode == default(DomSurfaceVolumeRendererVolumeDrawMode) || (VolumeDrawMode == DomSurfaceVolumeRendererVolumeDrawMode.Delta && !isAggregated))
					{
						if (num5 > 0.0 || num6 > 0.0)
						{
							int num17 = (int)Math.Max(1.0, num4 * (double)num13 / num8);
							int num18 = clientRectangle.Bottom - num17;
							int num19 = clientRectangle.Bottom;
							if (num5 == 0.0)
							{
								rect2.Height = num17;
								rect2.Y = clientRectangle.Bottom - num17;
								// Columns one pixel wide are drawn as a vertical line instead of a
								// filled rectangle; the same choice is made in every mode below.
								if (num3 > 1)
								{
									gr.FillRectangle(sellColor.Brush, rect2);
								}
								else
								{
									gr.DrawLine(sellColor.Pen, rect2.X, rect2.Top, rect2.X, rect2.Bottom);
								}
							}
							else if (num6 == 0.0)
							{
								rect2.Height = num17;
								rect2.Y = clientRectangle.Bottom - num17;
								if (num3 > 1)
								{
									gr.FillRectangle(buyColor.Brush, rect2);
								}
								else
								{
									gr.DrawLine(buyColor.Pen, rect2.X, rect2.Top, rect2.X, rect2.Bottom);
								}
							}
							else
							{
								int num20 = (int)Math.Round(num18 + num17 * num5 / (num5 + num6));
								rect2.Height = num20 - num18;
								rect2.Y = clientRectangle.Bottom - num17;
								if (num3 > 1)
								{
									gr.FillRectangle(buyColor.Brush, rect2);
								}
								else
								{
									gr.DrawLine(buyColor.Pen, rect2.X, rect2.Top, rect2.X, rect2.Bottom);
								}
								rect2.Height = num19 - num20;
								rect2.Y = num20;
								if (num3 > 1)
								{
									gr.FillRectangle(sellColor.Brush, rect2);
								}
								else
								{
									gr.DrawLine(sellColor.Pen, rect2.X, rect2.Top, rect2.X, rect2.Bottom);
								}
							}
						}
					}
					else if (VolumeDrawMode == DomSurfaceVolumeRendererVolumeDrawMode.Overlay)
					{
						// Overlay: buy and sell are each scaled to their own maximum and rise from
						// the bottom. Sell is drawn first, then buy at alpha 150 on top so the
						// overlap shows through. Every scaled height is at least 1 pixel.
						int num25 = (int)Math.Max(1.0, num5 * (double)num13 / num9);
						int num26 = (int)Math.Max(1.0, num6 * (double)num13 / num10);
						if (num6 > 0.0)
						{
							rect2.Height = num26;
							rect2.Y = clientRectangle.Bottom - num26;
							if (num3 > 1)
							{
								gr.FillRectangle(sellColor.Brush, rect2);
							}
							else
							{
								gr.DrawLine(sellColor.Pen, rect2.X, rect2.Top, rect2.X, rect2.Bottom);
							}
						}
						if (num5 > 0.0)
						{
							rect2.Height = num25;
							rect2.Y = clientRectangle.Bottom - num25;
							if (num3 > 1)
							{
								gr.FillRectangle(new SolidBrush(Color.FromArgb(150, buyColor.Color)), rect2);
							}
							else
							{
								gr.DrawLine(new Pen(Color.FromArgb(150, buyColor.Color)), rect2.X, rect2.Top, rect2.X, rect2.Bottom);
							}
						}
					}
					// Mirror: the baseline is the middle of the band, with buy extending up and
					// sell extending down. Each is scaled to half the band against its own
					// maximum.
					if (VolumeDrawMode == DomSurfaceVolumeRendererVolumeDrawMode.Mirror)
					{
						int num21 = (int)(clientRectangle.Bottom - (double)num13 / 2.0);
						int num22 = (int)Math.Max(1.0, num5 * (double)num13 / 2.0 / num9);
						int num23 = (int)Math.Max(1.0, num6 * (double)num13 / 2.0 / num10);
						if (num6 > 0.0)
						{
							rect2.Height = num23;
							rect2.Y = num21;
							if (num3 > 1)
							{
								gr.FillRectangle(sellColor.Brush, rect2);
							}
							else
							{
								gr.DrawLine(sellColor.Pen, rect2.X, rect2.Top, rect2.X, rect2.Bottom);
							}
						}
						if (num5 > 0.0)
						{
							rect2.Height = num22;
							rect2.Y = num21 - num22;
							if (num3 > 1)
							{
								gr.FillRectangle(buyColor.Brush, rect2);
							}
							else
							{
								gr.DrawLine(buyColor.Pen, rect2.X, rect2.Top, rect2.X, rect2.Bottom);
							}
						}
					}
					// Delta on aggregated data: height is the absolute buy-minus-sell difference
					// scaled against the largest such difference. The column is coloured buy when
					// buy is at least sell.
					if (VolumeDrawMode == DomSurfaceVolumeRendererVolumeDrawMode.Delta && isAggregated)
					{
						int num24 = (int)Math.Max(1.0, Math.Abs(num5 - num6) * (double)num13 / num11);
						rect2.Height = num24;
						rect2.Y = clientRectangle.Bottom - num24;
						if (num3 > 1)
						{
							gr.FillRectangle((num5 >= num6) ? buyColor.Brush : sellColor.Brush, rect2);
						}
						else
						{
							gr.DrawLine((num5 >= num6) ? buyColor.Pen : sellColor.Pen, rect2.X, rect2.Top, rect2.X, rect2.Bottom);
						}
					}
					num4 = 0.0;
					num5 = 0.0;
					num6 = 0.0;
				}
				num4 += domSurfaceHistoryItem2.LastSize;
				if (isAggregated)
				{
					DomSurfaceAggregatedHistoryItem domSurfaceAggregatedHistoryItem2 = (DomSurfaceAggregatedHistoryItem)domSurfaceHistoryItem2;
					num5 += domSurfaceAggregatedHistoryItem2.BuyLastSize;
					num6 += domSurfaceAggregatedHistoryItem2.SellLastSize;
				}
				else if (domSurfaceHistoryItem2.Aggressor == AggressorFlag.Buy)
				{
					num5 += domSurfaceHistoryItem2.LastSize;
				}
				else
				{
					num6 += domSurfaceHistoryItem2.LastSize;
				}
			}
		}
		catch (Exception exceptionObject)
		{
			Core.Instance.Loggers.Log(exceptionObject, null, LoggingLevel.Trace);
		}
	}

	public override void ThemeChanged(bool applyToTable)
	{
		base.ThemeChanged(applyToTable);
		// Theme colours replace the configured buy and sell colours only while layouts are being
		// reset; any other theme switch keeps them.
		if (Utils.ResetLayouts)
		{
			buyColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
			sellColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
		}
	}

	/// <summary>
	/// The getter adds this renderer's items to the base list. Each item except the visibility
	/// toggle carries a relation keyed to that toggle's name. Height is limited to 0–100 percent
	/// and group width to 1–20 bars. The setter reads the same names back, and any name that is
	/// absent leaves the current value unchanged.
	/// </summary>
	public override IList<SettingItem> Settings
	{
		get
		{
			IList<SettingItem> settings = base.Settings;
			SettingItemRelationEnability visibilityRelation = new SettingItemRelationEnability(j.ll.겋겢(), true);
			List<SelectItem> volumeDrawModes = GetVolumeDrawModes();
			settings.Add(new SettingItemBoolean(j.ll.겋겢(), Visible)
			{
				SortIndex = 0,
				Text = loc._(j.ll.견(), null, j.ll.겨겫())
			});
			settings.Add(new SettingItemSelectorLocalized(j.ll.겨걠(), volumeDrawModes.GetItemByValue((int)VolumeDrawMode), volumeDrawModes)
			{
				Text = loc._(j.ll.겨걧(), null, j.ll.겨겫()),
				SortIndex = 3,
				Relation = visibilityRelation
			});
			settings.Add(new SettingItemInteger(j.ll.겋걚(), VolumeHeightPercent)
			{
				SortIndex = 5,
				Maximum = 100,
				Minimum = 0,
				Text = loc._(j.ll.겋걲(), null, j.ll.겨겫()),
				Relation = visibilityRelation
			});
			settings.Add(new SettingItemInteger(j.ll.겨것(), MinAggregatedVolumeWidth)
			{
				SortIndex = 6,
				Maximum = 20,
				Minimum = 1,
				Text = loc._(j.ll.겨겳(), null, j.ll.겨겫()),
				Relation = visibilityRelation
			});
			settings.Add(new SettingItemColor(j.ll.겋갽(), buyColor.Color, 10)
			{
				Text = loc._(j.ll.걤겪(), null, j.ll.겨겫()),
				Relation = visibilityRelation
			});
			settings.Add(new SettingItemColor(j.ll.겋겁(), sellColor.Color, 11)
			{
				Text = loc._(j.ll.걤겐(), null, j.ll.겨겫()),
				Relation = visibilityRelation
			});
			return settings;
		}
		set
		{
			base.Settings = value;
			Dictionary<string, SettingItem> dictionary = new SettingsHolder(value);
			if (dictionary.TryGetValue(j.ll.겋겢(), out var value2))
			{
				Visible = (bool)value2.Value;
			}
			if (dictionary.TryGetValue(j.ll.겋걚(), out value2))
			{
				VolumeHeightPercent = (int)value2.Value;
			}
			if (dictionary.TryGetValue(j.ll.겨것(), out value2))
			{
				MinAggregatedVolumeWidth = (int)value2.Value;
			}
			if (dictionary.TryGetValue(j.ll.겨걠(), out value2))
			{
				// The selector holds a SelectItem whose integer value is cast directly to the draw
				// mode enum.
				VolumeDrawMode = (DomSurfaceVolumeRendererVolumeDrawMode)(int)((SelectItem)value2.Value).Value;
			}
			if (dictionary.TryGetValue(j.ll.겋갽(), out value2))
			{
				buyColor.Color = (Color)value2.Value;
			}
			if (dictionary.TryGetValue(j.ll.겋겁(), out value2))
			{
				sellColor.Color = (Color)value2.Value;
			}
		}
	}

	/// <summary>
	/// The Settings setter casts the integer values 0 to 3 back to
	/// DomSurfaceVolumeRendererVolumeDrawMode, so each must equal the enum value of the mode its
	/// label names.
	/// </summary>
	public List<SelectItem> GetVolumeDrawModes()
	{
		return new List<SelectItem>
		{
			new SelectItem(j.ll.걺걅(), 0),
			new SelectItem(j.ll.겨겶(), 1),
			new SelectItem(j.ll.겨겠(), 2),
			new SelectItem(j.ll.걼걄(), 3)
		};
	}
}
