/*
 * Turns the symbol's depth of market into the row lists a ladder view draws, and builds the
 * settings that control how those rows are colored. RecalculateItems takes the aggregated ask and
 * bid levels and clamps the scroll position against the row count from the previous pass. It then
 * builds one item per visible level with running cumulative size, running average price and a row
 * color chosen by the current coloring method. The finished lists and totals are swapped in
 * together under ObjectSynchronizer. The Settings getter and setter use the same string keys, so a
 * round trip restores the per-level styles, saturated colors, aggregation flag and coloring
 * method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using Math = System.Math;
namespace Platform.Renderers.LadderView.Model
{
	public class MDDataModel : Level2ModelBase
	{
		/// <summary>
		/// Alpha bounds for volume shading: rows start at MinAlpha, gain up to AlphaRange in
		/// proportion to volume, and are capped at MaxAlpha before being scaled by the chosen
		/// color's own alpha.
		/// </summary>
		private const byte MaxAlpha = 150;
		private const byte MinAlpha = 25;
		private const byte AlphaRange = 230;
        private const float MaxByte = 255f;
        /// <summary>
        /// Index of the first depth level shown; scrolling moves it and ClampLevelTop bounds it.
        /// </summary>
        private int levelTop;
		/// <summary>
		/// Length of the longer of the ask and bid arrays from the last recalculation;
		/// ClampLevelTop uses it to limit scrolling.
		/// </summary>
		private int itemsCount;
		private double bidsTotal;
		private double asksTotal;
		private bool disableAggregation;
		private MDRowColoringMethodEnum rowColoringMethod;
		internal List<LadderColoring.LevelStyle> levelStyles;
		public int LevelTop
		{
			get
			{
				return this.levelTop;
			}
			private set
			{
				this.levelTop = value;
			}
		}
		public override int ItemsCount
		{
			get
			{
				return this.itemsCount;
			}
		}
		/// <summary>
		/// Sum of sizes over every bid level returned, not only the visible rows.
		/// </summary>
		public double BidsTotal
		{
			get
			{
				return this.bidsTotal;
			}
			set
			{
				this.bidsTotal = value;
			}
		}
		public double AsksTotal
		{
			get
			{
				return this.asksTotal;
			}
			set
			{
				this.asksTotal = value;
			}
		}
		/// <summary>
		/// Replaced as whole lists by RecalculateItems rather than edited in place.
		/// </summary>
		public List<MDDataItem> AskItems = new List<MDDataItem>();
		public List<MDDataItem> BidItems = new List<MDDataItem>();
		public Color RowDefaultColor = Color.FromArgb(100, 44, 14);
		public Color RowFontDefaultColor = Color.FromArgb(186, 199, 215);
		public Pen SeparatorDefaultPen = new Pen(Color.Black);
		public Color MostSaturatedAskForeColorRelativeToVolume = Color.White;
		public Color MostSaturatedAskBackColorRelativeToVolume = Color.FromArgb(235, 96, 47);
		public Color MostSaturatedBidForeColorRelativeToVolume = Color.White;
		public Color MostSaturatedBidBackColorRelativeToVolume = Color.FromArgb(112, 255, 228);
		public Color MostSaturatedAskForeColorStepToMax = Color.White;
		public Color MostSaturatedAskBackColorStepToMax = Color.FromArgb(235, 96, 47);
		public Color MostSaturatedBidForeColorStepToMax = Color.White;
		public Color MostSaturatedBidBackColorStepToMax = Color.FromArgb(112, 255, 228);
		private MDOrderSide orderSide = MDOrderSide.Offer;
		/// <summary>
		/// Sets up five default level styles, each darker than the one before, with MinSize 0, so
		/// by default the step-back check in RecalculateItems never fires.
		/// </summary>
		public MDDataModel()
		{
			this.levelStyles = new List<LadderColoring.LevelStyle>
			{
				new LadderColoring.LevelStyle
				{
					BackColor = Color.FromArgb(101, 41, 0),
					FontColor = Color.FromArgb(186, 199, 215),
					SeparatorPen = new Pen(Color.FromArgb(87, 39, 13)),
					MinSize = 0.0
				},
				new LadderColoring.LevelStyle
				{
					BackColor = Color.FromArgb(87, 35, 0),
					FontColor = Color.FromArgb(186, 199, 215),
					SeparatorPen = new Pen(Color.FromArgb(71, 33, 11)),
					MinSize = 0.0
				},
				new LadderColoring.LevelStyle
				{
					BackColor = Color.FromArgb(70, 28, 0),
					FontColor = Color.FromArgb(186, 199, 215),
					SeparatorPen = new Pen(Color.FromArgb(58, 28, 9)),
					MinSize = 0.0
				},
				new LadderColoring.LevelStyle
				{
					BackColor = Color.FromArgb(50, 20, 0),
					FontColor = Color.FromArgb(186, 199, 215),
					SeparatorPen = new Pen(Color.FromArgb(37, 21, 6)),
					MinSize = 0.0
				},
				new LadderColoring.LevelStyle
				{
					BackColor = Color.FromArgb(32, 13, 0),
					FontColor = Color.FromArgb(186, 199, 215),
					SeparatorPen = new Pen(Color.FromArgb(25, 15, 4)),
					MinSize = 0.0
				}
			};
		}
		/// <summary>
		/// Rebuilds the visible ask and bid rows; with no Symbol it returns before anything
		/// changes.
		/// </summary>
		public override void RecalculateItems()
		{
			if (double.IsNaN(this.LevelTop))
			{
				return;
			}
			if (this.Symbol == null)
			{
				return;
			}
			int value = this.LevelTop;
			// Clamping uses itemsCount from the previous pass, because itemsCount is only updated
			// at the end of this method.
			this.ClampLevelTop(ref value);
			this.LevelTop = value;
			List<MDDataItem> list = new List<MDDataItem>();
			List<MDDataItem> list2 = new List<MDDataItem>();
			// num and num2 add up every bid and ask size, num3 and num5 track the largest ask and
			// bid sizes, and num4 and num6 track the smallest, starting from 0.
			this.maxSize = 0.0;
			double num = 0.0;
			double num2 = 0.0;
			DepthOfMarketAggregatedCollections depthOfMarketAggregatedCollections = this.Symbol.DepthOfMarket.GetDepthOfMarketAggregatedCollections(new GetDepthOfMarketParameters
			{
				GetLevel2ItemsParameters = new GetLevel2ItemsParameters
				{
					AggregateMethod = (this.disableAggregation ? AggregateMethod.None : AggregateMethod.ByPriceLVL)
				}
			});
			Level2Item[] asks = depthOfMarketAggregatedCollections.Asks;
			double num3 = 0.0;
			double num4 = 0.0;
			for (int i = 0; i < asks.Length; i++)
			{
				Level2Item level2Item = asks[i];
				if (num3 < level2Item.Size)
				{
					num3 = level2Item.Size;
				}
				if (num4 > level2Item.Size)
				{
					num4 = level2Item.Size;
				}
				num2 += level2Item.Size;
			}
			Level2Item[] bids = depthOfMarketAggregatedCollections.Bids;
			double num5 = 0.0;
			double num6 = 0.0;
			Level2Item[] array = bids;
			for (int i = 0; i < array.Length; i++)
			{
				Level2Item level2Item = array[i];
				if (num5 < level2Item.Size)
				{
					num5 = level2Item.Size;
				}
				if (num6 > level2Item.Size)
				{
					num6 = level2Item.Size;
				}
				num += level2Item.Size;
			}
			this.maxSize = Math.Max(num5, num3);
			// The best bid is the first bid level rounded to tick size; with no levels it falls
			// back to the symbol's Bid, then to 0 when that is NaN.
			if (bids.Length != 0)
			{
				this.CurrentBid = this.Symbol.RoundPriceToTickSize(bids[0].Price, double.NaN);
			}
			else if (!double.IsNaN(this.Symbol.Bid))
			{
				this.CurrentBid = this.Symbol.RoundPriceToTickSize(this.Symbol.Bid, double.NaN);
			}
			else
			{
				this.CurrentBid = 0.0;
			}
			if (asks.Length != 0)
			{
				this.CurrentAsk = this.Symbol.RoundPriceToTickSize(asks[0].Price, double.NaN);
			}
			else if (!double.IsNaN(this.Symbol.Ask))
			{
				this.CurrentAsk = this.Symbol.RoundPriceToTickSize(this.Symbol.Ask, double.NaN);
			}
			else
			{
				this.CurrentAsk = 0.0;
			}
			this.CurrentHigh = this.Symbol.High;
			this.CurrentLow = this.Symbol.Low;
			int levelTop = this.LevelTop;
			// num8 is exclusive, so the loop visits TickOnScalperCount + 1 levels starting at
			// levelTop; for example, levelTop 5 and a count of 20 give levels 5 through 25.
			int num7 = Math.Max(bids.Length, asks.Length);
			int num8 = levelTop + this.TickOnScalperCount + 1;
			double num9 = 0.0;
			double num10 = 0.0;
			double num11 = 0.0;
			double num12 = 0.0;
			double num13 = 0.0;
			double num14 = 0.0;
			// Style cursors start one below levelTop so the first visible row, after its
			// increment, uses style index levelTop (clamped).
			int num15 = levelTop - 1;
			int num16 = levelTop - 1;
			for (int i = levelTop; i < num8; i++)
			{
				if (asks.Length > i)
				{
					Level2Item level2Item = asks[i];
					num9 += level2Item.Size;
					// Running size-weighted average price over the visible asks so far; for
					// example, size 2 at 10 then size 3 at 11 gives 10, then (10·2 + 11·3)/5 =
					// 10.6.
					num13 = (num13 * num11 + level2Item.Price * level2Item.Size) / (num11 + level2Item.Size);
					num11 = num9;
					Color rowDefaultColor = this.RowDefaultColor;
					Color rowFontDefaultColor = this.RowFontDefaultColor;
					Pen seperator = this.SeparatorDefaultPen;
					if (this.rowColoringMethod == MDRowColoringMethodEnum.ByPriceLVL)
					{
						// Each successive row moves one style deeper, staying on the last style
						// once the list runs out; with five styles and levelTop 0, rows use styles
						// 0, 1, 2, 3, 4, 4, and so on.
						num15++;
						if (num15 > this.levelStyles.Count - 1)
						{
							num15 = this.levelStyles.Count - 1;
						}
						LadderColoring.LevelStyle style = this.levelStyles[num15];
						// A level smaller than its style's MinSize drops back one style; the
						// cursor stays lowered, so the next row steps forward from there.
						if (style.MinSize > level2Item.Size && num15 != 0)
						{
							num15--;
							style = this.levelStyles[num15];
						}
						rowDefaultColor = style.BackColor;
						rowFontDefaultColor = style.FontColor;
						seperator = this.levelStyles[num15].SeparatorPen;
					}
					else if (this.rowColoringMethod == MDRowColoringMethodEnum.RelativeToVolume)
					{
                        rowDefaultColor = GetSaturatedColor(this.MostSaturatedAskBackColorRelativeToVolume, num4, num3, level2Item.Size);
						rowFontDefaultColor = this.MostSaturatedAskForeColorRelativeToVolume;
					}
					else if (this.rowColoringMethod == MDRowColoringMethodEnum.StepToMaxVolume)
					{
						// The step-to-max mode scales against the user-set MaxUserVolume instead
						// of the largest ask seen in this snapshot.
						rowDefaultColor = GetSaturatedColor(this.MostSaturatedAskBackColorStepToMax, num4, this.MaxUserVolume, level2Item.Size);
						rowFontDefaultColor = this.MostSaturatedAskForeColorStepToMax;
					}
					MDDataItem item = new MDDataItem
					{
						Type = ScalperDataItemType.Ask,
						Price = level2Item.Price,
						Size = level2Item.Size,
						QuoteDateTime = level2Item.QuoteTime,
						valTL = num9,
						valTR = num13,
						Broker = level2Item.MMID,
						BackColor = rowDefaultColor,
						FontColor = rowFontDefaultColor,
						separatorPen = seperator
					};
					list.Add(item);
				}
				if (bids.Length > i)
				{
					Level2Item level2Item = bids[i];
					num10 += level2Item.Size;
					num14 = (num14 * num12 + level2Item.Price * level2Item.Size) / (num12 + level2Item.Size);
					num12 = num10;
					Color rowDefaultColor = this.RowDefaultColor;
					Color rowFontDefaultColor = this.RowFontDefaultColor;
					Pen seperator = this.SeparatorDefaultPen;
					if (this.rowColoringMethod == MDRowColoringMethodEnum.ByPriceLVL)
					{
						// The bid cursor advances independently of the ask cursor, so each side
						// gets its own progression through the styles.
						num16++;
						if (num16 > this.levelStyles.Count - 1)
						{
							num16 = this.levelStyles.Count - 1;
						}
						LadderColoring.LevelStyle style = this.levelStyles[num16];
						if (style.MinSize > level2Item.Size && num16 != 0)
						{
							num16--;
							style = this.levelStyles[num16];
						}
						rowDefaultColor = style.BackColor;
						rowFontDefaultColor = style.FontColor;
						seperator = this.levelStyles[num16].SeparatorPen;
					}
					else if (this.rowColoringMethod == MDRowColoringMethodEnum.RelativeToVolume)
					{
                        rowDefaultColor = GetSaturatedColor(this.MostSaturatedBidBackColorRelativeToVolume, num6, num5, level2Item.Size);
						rowFontDefaultColor = this.MostSaturatedBidForeColorRelativeToVolume;
					}
					else if (this.rowColoringMethod == MDRowColoringMethodEnum.StepToMaxVolume)
					{
						rowDefaultColor = GetSaturatedColor(this.MostSaturatedBidBackColorStepToMax, num6, this.MaxUserVolume, level2Item.Size);
						rowFontDefaultColor = this.MostSaturatedBidForeColorStepToMax;
					}
					MDDataItem item2 = new MDDataItem
					{
						Type = ScalperDataItemType.Bid,
						Price = level2Item.Price,
						Size = level2Item.Size,
						QuoteDateTime = level2Item.QuoteTime,
						valTL = num10,
						valTR = num14,
						Broker = level2Item.MMID,
						BackColor = rowDefaultColor,
						FontColor = rowFontDefaultColor,
						separatorPen = seperator
					};
					list2.Add(item2);
				}
			}
			// Only completed lists are published, and the lists, row count and totals are assigned
			// together under the lock so they stay consistent with one another.
			lock (this.ObjectSynchronizer)
			{
				this.AskItems = list;
				this.BidItems = list2;
				this.itemsCount = num7;
				this.BidsTotal = num;
				this.AsksTotal = num2;
			}
		}
		/// <summary>
		/// Maps a volume to an alpha on the given color. For example, min 0, max 100 and volume 50
		/// give a ratio of 0.5 and an alpha of 25 + 115 = 140; volume 100 gives 255, which is
		/// capped to 150.
		/// </summary>
		private static Color GetSaturatedColor(Color color, double minVolume, double maxVolume, double volume)
		{
			double ratio = (volume - minVolume) / maxVolume;
			int alpha;
			// A negative maxVolume gives full MaxAlpha, and a NaN ratio (such as 0/0) gives
			// MinAlpha.
			if (maxVolume < 0.0)
			{
				alpha = MaxAlpha;
			}
			else if (double.IsNaN(ratio))
			{
				alpha = MinAlpha;
			}
			else
			{
				alpha = MinAlpha + (int)(AlphaRange * ratio);
				if (alpha > MaxAlpha)
				{
					alpha = MaxAlpha;
				}
			}
			// Scales by the color's own alpha, so a color with alpha 128 and a computed 140 ends
			// up at about 70.
			alpha = (int)(color.A / MaxByte * alpha);
			return Color.FromArgb(alpha, color);
		}
		public override void ResetScale()
		{
			this.LevelTop = 0;
		}
		/// <summary>
		/// Moves down and then clamps so the window cannot pass the last full page of levels.
		/// </summary>
		internal override void ScrollDown(int count)
		{
			int value = this.LevelTop + count;
			this.ClampLevelTop(ref value);
			this.LevelTop = value;
		}
		internal override void ScrollUp(int count)
		{
			// Scrolling up only needs a floor at zero.
			int num = this.LevelTop - count;
			if (num < 0)
			{
				num = 0;
			}
			this.LevelTop = num;
		}
		/// <summary>
		/// The largest allowed top is the row count minus the ticks shown, floored at 0; for
		/// example, 30 rows and 20 ticks allow a top of at most 10.
		/// </summary>
		private void ClampLevelTop(ref int level)
		{
			int num = this.itemsCount - this.TickOnScalperCount;
			if (num < 0)
			{
				num = 0;
			}
			if (level > num)
			{
				level = num;
			}
		}
		/// <summary>
		/// Builds the side selector, the default row color and one color pair plus minimum-size
		/// field per level style. Every item is visible only when the coloring choice whose integer
		/// value is 0 is selected.
		/// </summary>
		private IList<SettingItem> GetByLevelSettings(List<SelectItem> coloringItems)
		{
			List<SelectItem> sideItems = new List<SelectItem>
			{
				{
					new SelectItem(j.ll.걺걉(), 0)
					{
						Text = loc._(j.ll.걺겇(), null, j.ll.걺건())
					}
				},
				{
					new SelectItem(j.ll.걺겇(), 1)
					{
						Text = loc._(j.ll.걺걉(), null, j.ll.걺건())
					}
				}
			};
			SettingItemRelationVisibility relation = new SettingItemRelationVisibility(j.ll.걺겛(), new object[]
			{
				coloringItems.FirstOrDefault((SelectItem item) => (int)item.Value == 0)
			});
			new SettingItemRelationVisibility(j.ll.걺겕(), new object[]
			{
				sideItems.FirstOrDefault((SelectItem item) => (int)item.Value == 0)
			});
			// The side selector is seeded from orderSide, and the pair color carries the font
			// color first and the background color second, matching how ApplyByLevelSettings reads
			// Color1 and Color2 back.
			List<SettingItem> list = new List<SettingItem>
			{
				new SettingItemSelectorLocalized(j.ll.걺겕(), sideItems.GetItemByValue((int)this.orderSide), sideItems, 0)
				{
					Text = loc._(j.ll.걺걳(), null, j.ll.걺건()),
					SortIndex = 2,
					Relation = relation
				},
				new SettingItemPairColor(j.ll.걺겋(), new PairColor(this.RowFontDefaultColor, this.RowDefaultColor, loc._(j.ll.걧(), null, j.ll.걺건()), loc._(j.ll.것(), null, j.ll.걺건())), 3)
				{
					Text = loc._(j.ll.걺걢(), null, j.ll.걺건()),
					Relation = relation
				}
			};
			// Sort indices increase in steps of 10 before each use: level 1 gets 20 for its colors
			// and 30 for its size, level 2 gets 40 and 50, and so on.
			int num = 10;
			for (int i = 0; i < this.levelStyles.Count; i++)
			{
				int num2 = i + 1;
				// Keys combine a prefix, the 1-based level number and a suffix;
				// ApplyByLevelSettings rebuilds the same strings, so both places must change
				// together.
				SettingItemPairColor settingItemPairColor = new SettingItemPairColor($"{j.ll.걺겍()}{num2}{j.ll.걺겨()}", new PairColor(this.levelStyles[i].FontColor, this.levelStyles[i].BackColor, loc._(j.ll.걧(), null, j.ll.걺건()), loc._(j.ll.것(), null, j.ll.걺건())), 0)
				{
					Text = string.Format(j.ll.걺걬(), loc._(j.ll.걺걮(), null, j.ll.걺건()), num2),
					SortIndex = num += 10,
					Relation = relation
				};
				SettingItemDouble settingItemDouble = new SettingItemDouble($"{j.ll.걺걮()}{num2}{j.ll.겦()}", this.levelStyles[i].MinSize, 0)
				{
					Text = string.Format(j.ll.걺겵(), loc._(j.ll.걺걮(), null, j.ll.걺건()), num2, loc._(j.ll.걺걥(), null, j.ll.걺건())),
					Relation = relation
				};
				settingItemDouble.SortIndex = num += 10;
				// MinSize cannot go below zero, which keeps the step-back comparison meaningful.
				settingItemDouble.Minimum = 0.0;
				list.Add(settingItemDouble);
				list.Add(settingItemPairColor);
			}
			return list;
		}
		/// <summary>
		/// Colors for the relative-to-volume mode, shown only when the coloring choice with integer
		/// value 1 is selected.
		/// </summary>
		private IList<SettingItem> GetRelativeToVolumeSettings(List<SelectItem> coloringItems)
		{
			SettingItemRelationVisibility relation = new SettingItemRelationVisibility(j.ll.걺겛(), new object[]
			{
				coloringItems.FirstOrDefault((SelectItem item) => (int)item.Value == 1)
			});
			return new List<SettingItem>
			{
				new SettingItemPairColor(j.ll.걺갾(), new PairColor(this.MostSaturatedAskForeColorRelativeToVolume, this.MostSaturatedAskBackColorRelativeToVolume, loc._(j.ll.걧(), null, j.ll.걺건()), loc._(j.ll.것(), null, j.ll.걺건())), 0)
				{
					Text = loc._(j.ll.걺걎(), null, j.ll.걺건()),
					SortIndex = 7,
					Relation = relation
				},
				new SettingItemPairColor(j.ll.걺걌(), new PairColor(this.MostSaturatedBidForeColorRelativeToVolume, this.MostSaturatedBidBackColorRelativeToVolume, loc._(j.ll.걧(), null, j.ll.걺건()), loc._(j.ll.것(), null, j.ll.걺건())), 0)
				{
					Text = loc._(j.ll.걺겺(), null, j.ll.걺건()),
					SortIndex = 8,
					Relation = relation
				}
			};
		}
		/// <summary>
		/// Colors and the MaxUserVolume cap for the step-to-max mode, tied to the coloring choice
		/// with integer value 2.
		/// </summary>
		private IList<SettingItem> GetStepToMaxSettings(List<SelectItem> coloringItems)
		{
			SettingItemRelationVisibility relation = new SettingItemRelationVisibility(j.ll.걺겛(), new object[]
			{
				coloringItems.FirstOrDefault((SelectItem item) => (int)item.Value == 2)
			});
			List<SettingItem> list = new List<SettingItem>
			{
				new SettingItemPairColor(j.ll.걺걪(), new PairColor(this.MostSaturatedAskForeColorStepToMax, this.MostSaturatedAskBackColorStepToMax, loc._(j.ll.걧(), null, j.ll.걺건()), loc._(j.ll.것(), null, j.ll.걺건())), 0)
				{
					Text = loc._(j.ll.걺걎(), null, j.ll.걺건()),
					SortIndex = 7,
					Relation = relation
				},
				new SettingItemPairColor(j.ll.걺걭(), new PairColor(this.MostSaturatedBidForeColorStepToMax, this.MostSaturatedBidBackColorStepToMax, loc._(j.ll.걧(), null, j.ll.걺건()), loc._(j.ll.것(), null, j.ll.걺건())), 0)
				{
					Text = loc._(j.ll.걺겺(), null, j.ll.걺건()),
					SortIndex = 8,
					Relation = relation
				}
			};
			SettingItemDouble settingItemDouble = new SettingItemDouble(j.ll.걺걹(), this.MaxUserVolume, 0)
			{
				Text = loc._(j.ll.겟(), null, j.ll.걺건()),
				SortIndex = 30
			};
			// A minimum of 1 keeps the user volume that GetSaturatedColor divides by positive.
			settingItemDouble.Minimum = 1.0;
			settingItemDouble.Relation = relation;
			list.Add(settingItemDouble);
			return list;
		}
		/// <summary>
		/// Each key is applied only if present, so missing entries leave the current values
		/// unchanged.
		/// </summary>
		private void ApplyByLevelSettings(SettingsHolder holder)
		{
			if (holder.TryGetValue(j.ll.걺겕(), out SettingItem settingItem))
			{
				// The stored value is the selected SelectItem, and its Value is cast back to the
				// enum.
				this.orderSide = (MDOrderSide)((SelectItem)settingItem.Value).Value;
			}
			if (holder.TryGetValue(j.ll.걺겋(), out settingItem))
			{
				PairColor pairColor = (PairColor)settingItem.Value;
				this.RowFontDefaultColor = pairColor.Color1;
				this.RowDefaultColor = pairColor.Color2;
			}
			// Walks the existing styles by index, so a saved level number beyond the style count
			// is ignored.
			for (int i = 0; i < this.levelStyles.Count; i++)
			{
				int num = i + 1;
				if (holder.TryGetValue($"{j.ll.걺겍()}{num}{j.ll.걺겨()}", out settingItem))
				{
					PairColor pairColor = (PairColor)settingItem.Value;
					this.levelStyles[i].FontColor = pairColor.Color1;
					this.levelStyles[i].BackColor = pairColor.Color2;
				}
				if (holder.TryGetValue($"{j.ll.걺걮()}{num}{j.ll.겦()}", out settingItem))
				{
					this.levelStyles[i].MinSize = (double)settingItem.Value;
				}
			}
		}
		private void ApplyRelativeToVolumeSettings(SettingsHolder holder)
		{
			if (holder.TryGetValue(j.ll.걺갾(), out SettingItem settingItem))
			{
				PairColor pairColor = (PairColor)settingItem.Value;
				this.MostSaturatedAskForeColorRelativeToVolume = pairColor.Color1;
				this.MostSaturatedAskBackColorRelativeToVolume = pairColor.Color2;
			}
			if (holder.TryGetValue(j.ll.걺걌(), out settingItem))
			{
				PairColor pairColor = (PairColor)settingItem.Value;
				this.MostSaturatedBidForeColorRelativeToVolume = pairColor.Color1;
				this.MostSaturatedBidBackColorRelativeToVolume = pairColor.Color2;
			}
		}
		/// <summary>
		/// MaxUserVolume is read as a double, matching the SettingItemDouble created in
		/// GetStepToMaxSettings.
		/// </summary>
		private void ApplyStepToMaxSettings(SettingsHolder holder)
		{
			if (holder.TryGetValue(j.ll.걺걪(), out SettingItem settingItem))
			{
				PairColor pairColor = (PairColor)settingItem.Value;
				this.MostSaturatedAskForeColorStepToMax = pairColor.Color1;
				this.MostSaturatedAskBackColorStepToMax = pairColor.Color2;
			}
			if (holder.TryGetValue(j.ll.걺걭(), out settingItem))
			{
				PairColor pairColor = (PairColor)settingItem.Value;
				this.MostSaturatedBidForeColorStepToMax = pairColor.Color1;
				this.MostSaturatedBidBackColorStepToMax = pairColor.Color2;
			}
			if (holder.TryGetValue(j.ll.걺걹(), out settingItem))
			{
				this.MaxUserVolume = (double)settingItem.Value;
			}
		}
		/// <summary>
		/// Extends the base settings with the aggregation toggle, the coloring-method selector and
		/// all three per-method groups; visibility relations decide which group is shown.
		/// </summary>
		public override IList<SettingItem> Settings
		{
			get
			{
				IList<SettingItem> list = base.Settings;
				list.Add(new SettingItemBoolean(j.ll.걺겂(), this.disableAggregation, 0)
				{
					Text = loc._(j.ll.걺게(), null, j.ll.걺건()),
					SortIndex = 30
				});
				List<SelectItem> list2 = new List<SelectItem>();
				// The selector offers every enum value, stored as its int, which the visibility
				// relations above match against 0, 1 and 2.
				MDRowColoringMethodEnum[] array = (MDRowColoringMethodEnum[])Enum.GetValues(typeof(MDRowColoringMethodEnum));
				for (int i = 0; i < array.Length; i++)
				{
					MDRowColoringMethodEnum mDRowColoringMethodEnum = array[i];
					list2.Add(new SelectItem(mDRowColoringMethodEnum.GetDescription(), (int)mDRowColoringMethodEnum)
					{
						Text = loc._(mDRowColoringMethodEnum.GetDescription(), null, j.ll.걺건())
					});
				}
				list.Add(new SettingItemSelectorLocalized(j.ll.걺겛(), list2.GetItemByValue<int>((int)this.rowColoringMethod), list2, 0)
				{
					Text = loc._(j.ll.걺걵(), null, j.ll.걺건()),
					SortIndex = 2
				});
				list.AddRange(this.GetByLevelSettings(list2));
				list.AddRange(this.GetRelativeToVolumeSettings(list2));
				list.AddRange(this.GetStepToMaxSettings(list2));
				return list;
			}
			set
			{
				// The base settings are applied first, then this model's groups, then the
				// aggregation flag and coloring method; the new values take effect the next time
				// RecalculateItems runs.
				base.Settings = value;
				SettingsHolder holder = new SettingsHolder(value);
				this.ApplyByLevelSettings(holder);
				this.ApplyRelativeToVolumeSettings(holder);
				this.ApplyStepToMaxSettings(holder);
				if (holder.TryGetValue(j.ll.걺겂(), out SettingItem settingItem))
				{
					this.disableAggregation = (bool)settingItem.Value;
				}
				if (holder.TryGetValue(j.ll.걺겛(), out settingItem))
				{
					this.rowColoringMethod = (MDRowColoringMethodEnum)((SelectItem)settingItem.Value).Value;
				}
			}
		}
	}
}
