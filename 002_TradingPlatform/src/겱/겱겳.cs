/*
 * Draws a scalper column that shows a cumulative volume per price row, taken from subclasses
 * through GetCumulativeVolume, and exposes its coloring choices as settings. In the 걎겏 mode, Draw
 * first scans the rows for the volume range and then paints each row. A last-trade row whose
 * cached snapshot reports a change for LevelType gets direction colors and a border. Other rows
 * get a gradient or flat background, depending on ColoringMode. OnThemeChanged refills the
 * direction palettes from the current theme, and the Settings getter and setter use the same keys,
 * so values round-trip.
 */
using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using ll = j.ll;
using ScalperInternals;
using TradingPlatform.PresentationLayer.Plugins.Model.Columns;

namespace 겱
{
	internal abstract class 겱겳 : ScalperColumnBase
	{
		/// <summary>
		/// This is null when the model is not a DOMDataModelBase; Draw reaches it only for rows
		/// flagged Last.
		/// </summary>
		private readonly DOMDataModelBase scalperModel;

		/// <summary>
		/// This caps the gradient alpha on the 0–255 scale, so even the largest volume leaves the
		/// cell background partly transparent.
		/// </summary>
		private const int MaxGradientAlpha = 140;

		protected readonly ColorResource upTextColor;

		protected readonly ColorResource upBackColor;

		protected readonly ColorResource upBorderColor;

		protected readonly ColorResource downTextColor;

		protected readonly ColorResource downBackColor;

		protected readonly ColorResource downBorderColor;

		protected readonly ColorResource neutralTextColor;

		protected readonly ColorResource neutralBackColor;

		protected readonly ColorResource neutralBorderColor;

		protected readonly ColorResource levelBackColor;

		protected readonly ColorResource levelTextColor;

		/// <summary>
		/// These rectangles are reused across rows and calls: Draw resets X, Width and Height on
		/// each call and Y on each row.
		/// </summary>
		private System.Drawing.Rectangle cellRect;

		private System.Drawing.Rectangle textRect;

		private System.Drawing.Rectangle borderRect;

		/// <summary>
		/// When false, only the row flagged Last is drawn.
		/// </summary>
		private readonly bool displayAllLevels;

		/// <summary>
		/// A zero result means the row is skipped entirely, and NaN results are left out of the
		/// gradient range.
		/// </summary>
		public abstract double GetCumulativeVolume(double price);

		/// <summary>
		/// This is tested against a cached snapshot's ChangedLevels to decide whether a last-trade
		/// row is highlighted.
		/// </summary>
		public abstract RecentCumulativeLevelType LevelType { get; }

		public DOMDataModelBase ScalperModel => scalperModel;

		public global::겅.걙 ColoringMode
		{
			get;
			protected set;
		}

		public bool HighlightLastTrade
		{
			get;
			protected set;
		}

		public 겱겳(ScalperGeneralSettings settings, Level2ModelBase model, bool displayAllLevels, IModifierKeys modKeys)
			: base(settings, model, modKeys)
		{
			upBackColor = new ColorResource();
			downBackColor = new ColorResource();
			upBorderColor = new ColorResource();
			neutralBackColor = new ColorResource();
			downBorderColor = new ColorResource();
			upTextColor = new ColorResource();
			downTextColor = new ColorResource();
			neutralTextColor = new ColorResource();
			neutralBorderColor = new ColorResource();
			levelBackColor = new ColorResource();
			levelTextColor = new ColorResource();
			// The `as` cast yields null instead of throwing for other model types.
			scalperModel = base.model as DOMDataModelBase;
			this.displayAllLevels = displayAllLevels;
		}

		public override void Draw(Graphics gr)
		{
			base.Draw(gr);
			if (!Visible || base.model == null)
			{
				return;
			}
			Font font = Font ?? GeneralSettings.MainTextFont;
			ColorResource colorResource = null;
			// Cell and text take the model's tick height so rows line up with the ladder's price
			// rows.
			cellRect.Height = (textRect.Height = base.model.Tick_HeightPixel);
			cellRect.X = Rectangle.X;
			cellRect.Width = Rectangle.Width;
			// Text is inset 2px on each side; the border is inset 1px and made 2px smaller so the
			// pen stays inside the cell.
			textRect.X = cellRect.X + 2;
			textRect.Width = cellRect.Width - 4;
			borderRect.X = cellRect.X + 1;
			borderRect.Width = cellRect.Width - 2;
			borderRect.Height = cellRect.Height - 2;
			double? num = null;
			if (ColoringMode == global::겅.걙.걎겏)
			{
				// Starting at the extremes lets the first real volume replace both bounds.
				double num2 = double.MaxValue;
				double num3 = double.MinValue;
				for (int i = 0; i < base.model.Items.Count; i++)
				{
					ScalperDataItemBase scalperDataItemBase = base.model.Items[i];
					double num4 = GetCumulativeVolume(scalperDataItemBase.Price);
					// This is true only for NaN, which fails both comparisons, so NaN volumes do
					// not disturb the range.
					if (!(num4 >= 0.0) && !(num4 <= 0.0))
					{
						continue;
					}
					if (num4 > num3)
					{
						num3 = num4;
					}
					if (num4 < num2)
					{
						num2 = num4;
					}
				}
				// This gives the divisor for the gradient; when all volumes are equal, it uses
				// that value, so each row gets full alpha. Example: volumes 10, 40 and 100 give a
				// divisor of 90, but volumes all equal to 50 give 50.
				num = ((num3 == num2) ? num3 : (num3 - num2));
			}
			for (int j = 0; j < base.model.Items.Count; j++)
			{
				ScalperDataItemBase scalperDataItemBase2 = base.model.Items[j];
				// The Last flag marks the row of the most recent trade.
				bool flag = scalperDataItemBase2.AdditionalType.HasFlag(ScalperDataItemAdditionalType.Last);
				if (!displayAllLevels && !flag)
				{
					continue;
				}
				double num5 = GetCumulativeVolume(scalperDataItemBase2.Price);
				// A zero-volume row gets no background and no text, and it does not count toward
				// contentWidth.
				if (num5 == 0.0)
				{
					continue;
				}
				Brush brush = null;
				// A row's top is its index times the tick height, offset by the column's top, so
				// Items must be in screen order.
				int num6 = j * base.model.Tick_HeightPixel + Rectangle.Y;
				cellRect.Y = num6;
				textRect.Y = num6;
				// This is the default text color when neither highlight palette applies.
				ColorResource textColor = new ColorResource(((SolidBrush)TextBrush).Color);
				bool flag2;
				PersonalRecentCumulativeSnapshot level;
				// A row is highlighted only if it is the last-trade row, the cache holds a
				// snapshot for its price, and that snapshot's ChangedLevels include this column's
				// LevelType; short-circuiting skips the cache lookup on every other row.
				flag2 = flag && ScalperModel.RecentCumulativeLevelsCache.TryGetLevel(scalperDataItemBase2.Price, out level) && level.ChangedLevels.HasFlag(LevelType);
				string text;
				if (this.HighlightLastTrade && flag2)
				{
					// The current trade direction picks the palette; any direction other than Down
					// or Up uses the neutral colors.
					if (ScalperModel.CurrentPriceDirection == TradePriceDirection.Down)
					{
						textColor = downTextColor;
						brush = downBackColor.Brush;
						colorResource = downBorderColor;
					}
					else if (ScalperModel.CurrentPriceDirection == TradePriceDirection.Up)
					{
						textColor = upTextColor;
						brush = upBackColor.Brush;
						colorResource = upBorderColor;
					}
					else
					{
						textColor = neutralTextColor;
						brush = neutralBackColor.Brush;
						colorResource = neutralBorderColor;
					}
				}
				else if (ColoringMode == global::겅.걙.걎겏 && num.HasValue)
				{
					int num7;
					double num8 = MaxGradientAlpha;
					// Alpha scales with volume over the range. With a range of 90, a volume of 10
					// gives 140*10/90 = 15, and a volume of 100 gives 155, which is capped to 140.
					num7 = (int)(num8 * (num5 / num.Value));
					if (MaxGradientAlpha < num7)
					{
						num7 = MaxGradientAlpha;
					}
					brush = new SolidBrush(Color.FromArgb(num7, levelBackColor.Color));
				}
				else if (ColoringMode == global::겅.걙.걎겁)
				{
					// The flat mode uses the same level color at its full alpha for every row.
					brush = levelBackColor.Brush;
				}
				if (brush != null)
				{
					gr.FillRectangle(brush, cellRect);
				}
				// colorResource is assigned only in the highlight branch, so with
				// HighlightLastTrade off, no border is drawn.
				if (flag2 && colorResource != null)
				{
					// The border starts 1px below the row top, matching the 1px horizontal inset.
					borderRect.Y = textRect.Y + 1;
					gr.DrawRectangle(colorResource.Pen, borderRect);
				}
				text = GeneralSettings.FormattedValueProvider.FormatQuantity(num5, base.model.Symbol, ScalperRendererBase.DisplayQuantityInLots);
				gr.DrawString(text, font, textColor.Brush, this.textRect, contentFormat);
				// contentWidth grows to the widest text plus 6px of padding and never shrinks
				// here.
				int val = (int)gr.MeasureString(text, font).Width;
				contentWidth = Math.Max(contentWidth, val + 6);
				// Only the gradient brush is created per row. Highlight and flat brushes belong to
				// color resources that are reused on later draws, so they must not be disposed
				// here.
				if (!(this.HighlightLastTrade && flag2) && ColoringMode == global::겅.걙.걎겏)
				{
					brush?.Dispose();
				}
			}
		}

		/// <summary>
		/// Only the up, down and neutral palettes follow the theme; the level colors keep their
		/// user-chosen values.
		/// </summary>
		public override void OnThemeChanged()
		{
			base.OnThemeChanged();
			downBackColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
			downBorderColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
			upBackColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
			upBorderColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
			neutralBackColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
			neutralBorderColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
			downTextColor.Color = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
			upTextColor.Color = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
			neutralTextColor.Color = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
		}

		/// <summary>
		/// Each owned color resource is released before the base column is disposed.
		/// </summary>
		public override void Dispose()
		{
			downBackColor?.Dispose();
			upBackColor?.Dispose();
			neutralBackColor?.Dispose();
			downTextColor?.Dispose();
			upTextColor?.Dispose();
			neutralTextColor?.Dispose();
			levelBackColor?.Dispose();
			levelTextColor?.Dispose();
			neutralBorderColor?.Dispose();
			downBorderColor?.Dispose();
			upBorderColor?.Dispose();
			base.Dispose();
		}

		public override System.Collections.Generic.IList<SettingItem> Settings
		{
			get
			{
				// Own items are appended to the base list. The numbers 20 to 90 order them, and
				// separator groups 200 and 300 split them into a coloring section and a highlight
				// section.
				System.Collections.Generic.IList<SettingItem> settings = base.Settings;
				SettingItemSeparatorGroup settingItemSeparatorGroup = new SettingItemSeparatorGroup(string.Empty, 200);
				SelectItem selectItem = new SelectItem(ll.겱걇(), 0);
				SelectItem selectItem2 = new SelectItem(ll.걢걡(), 1);
				SelectItem selectItem3 = new SelectItem(ll.걉걧(), 2);
				// The selector offers values 0, 1 and 2, which are cast from the enum, and
				// preselects the current mode by its integer value.
				settings.Add(new SettingItemSelectorLocalized(ll.걭겹(), new SelectItem(ll.걁(), (int)ColoringMode), new System.Collections.Generic.List<SelectItem> { selectItem, selectItem2, selectItem3 }, 20)
				{
					Text = loc._(ll.겠(), null, ll.걭걉()),
					SeparatorGroup = settingItemSeparatorGroup
				});
				settings.Add(new SettingItemPairColor(ll.걭겇(), new PairColor(levelTextColor.Color, levelBackColor.Color, loc._(ll.걧(), null, ll.걭걉()), loc._(ll.것(), null, ll.걭걉())), 30)
				{
					Text = loc._(ll.걭건(), null, ll.걭걉()),
					SeparatorGroup = settingItemSeparatorGroup,
					Relation = new SettingItemRelationVisibility(ll.걭겹(), new SelectItem[] { selectItem2, selectItem3 })
				});
				SettingItemSeparatorGroup separatorGroup = new SettingItemSeparatorGroup(string.Empty, 300);
				// One visibility relation is shared by every highlight color, so they show only
				// while the highlight switch is on.
				SettingItemRelationVisibility settingItemRelationVisibility = new SettingItemRelationVisibility(ll.걭겛(), true);
				settings.Add(new SettingItemBooleanSwitcher(ll.걭겛(), HighlightLastTrade, 30)
				{
					Text = loc._(ll.걭겕(), null, ll.걭걉()),
					SeparatorGroup = separatorGroup
				});
				settings.Add(new SettingItemPairColor(ll.걭걳(), new PairColor(neutralTextColor.Color, neutralBackColor.Color, loc._(ll.걧(), null, ll.걭걉()), loc._(ll.것(), null, ll.걭걉())), 40)
				{
					Text = loc._(ll.걭겋(), null, ll.걭걉()),
					SeparatorGroup = separatorGroup,
					Relation = settingItemRelationVisibility
				});
				settings.Add(new SettingItemColor(ll.걭걢(), neutralBorderColor.Color, 50)
				{
					ColorText = loc._(ll.걤걃(), null, ll.걭걉()),
					Text = loc._(ll.걭겍(), null, ll.걭걉()),
					SeparatorGroup = separatorGroup,
					Relation = settingItemRelationVisibility
				});
				settings.Add(new SettingItemPairColor(ll.걭겨(), new PairColor(upTextColor.Color, upBackColor.Color, loc._(ll.걧(), null, ll.걭걉()), loc._(ll.것(), null, ll.걭걉())), 60)
				{
					Text = loc._(ll.걭걬(), null, ll.걭걉()),
					SeparatorGroup = separatorGroup,
					Relation = settingItemRelationVisibility
				});
				settings.Add(new SettingItemColor(ll.걭걮(), upBorderColor.Color, 70)
				{
					ColorText = loc._(ll.걤걃(), null, ll.걭걉()),
					Text = loc._(ll.걭겵(), null, ll.걭걉()),
					SeparatorGroup = separatorGroup,
					Relation = settingItemRelationVisibility
				});
				settings.Add(new SettingItemPairColor(ll.걭걥(), new PairColor(downTextColor.Color, downBackColor.Color, loc._(ll.걧(), null, ll.걭걉()), loc._(ll.것(), null, ll.걭걉())), 80)
				{
					Text = loc._(ll.걭갾(), null, ll.걭걉()),
					SeparatorGroup = separatorGroup,
					Relation = settingItemRelationVisibility
				});
				settings.Add(new SettingItemColor(ll.걭걎(), downBorderColor.Color, 90)
				{
					ColorText = loc._(ll.걤걃(), null, ll.걭걉()),
					Text = loc._(ll.걭걌(), null, ll.걭걉()),
					SeparatorGroup = separatorGroup,
					Relation = settingItemRelationVisibility
				});
				return settings;
			}
			set
			{
				// Each key is applied only if it is present and holds the expected type, so a
				// partial list leaves the other values unchanged.
				SettingsHolder holder = new SettingsHolder(value);
				if (holder.TryGetValue(ll.걭겹(), out SettingItem value2) && value2.Value is SelectItem selectItem)
				{
					// The selected integer is cast straight back to the enum, mirroring the
					// getter's (int)ColoringMode.
					ColoringMode = (global::겅.걙)selectItem.Value;
				}
				if (holder.TryGetValue(ll.걭겇(), out value2) && value2.Value is PairColor pairColor && pairColor != null)
				{
					levelTextColor.Color = pairColor.Color1;
					levelBackColor.Color = pairColor.Color2;
				}
				if (holder.TryGetValue(ll.걭겛(), out value2))
				{
					object value3 = value2.Value;
					if (value3 is bool)
					{
						bool flag = (bool)value3;
						HighlightLastTrade = flag;
					}
				}
				if (holder.TryGetValue(ll.걭걳(), out value2) && value2.Value is PairColor pairColor2 && pairColor2 != null)
				{
					neutralTextColor.Color = pairColor2.Color1;
					neutralBackColor.Color = pairColor2.Color2;
				}
				if (holder.TryGetValue(ll.걭걢(), out value2) && value2.Value is Color color)
				{
					neutralBorderColor.Color = color;
				}
				if (holder.TryGetValue(ll.걭겨(), out value2) && value2.Value is PairColor pairColor3 && pairColor3 != null)
				{
					upTextColor.Color = pairColor3.Color1;
					upBackColor.Color = pairColor3.Color2;
				}
				if (holder.TryGetValue(ll.걭걮(), out value2) && value2.Value is Color color2)
				{
					upBorderColor.Color = color2;
				}
				if (holder.TryGetValue(ll.걭걥(), out value2) && value2.Value is PairColor pairColor4 && pairColor4 != null)
				{
					downTextColor.Color = pairColor4.Color1;
					downBackColor.Color = pairColor4.Color2;
				}
				if (holder.TryGetValue(ll.걭걎(), out value2) && value2.Value is Color color3)
				{
					downBorderColor.Color = color3;
				}
				// The full list is passed on so the base column can apply its own keys after
				// these.
				base.Settings = value;
			}
		}
	}
}
