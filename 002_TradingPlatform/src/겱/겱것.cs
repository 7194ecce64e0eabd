/*
 * Draws a scalper price column, one row per model item, with each row's colors decided by a
 * layered set of rules. It also draws side labels for high, low and VWAP levels, outlines for the
 * hovered price and the position price, and brackets around the last-trade row. A set of
 * user-marked prices is toggled by shift-click and cleared from context menus. Dragging scrolls
 * the model by whole rows. OnThemeChanged resets every color from the theme, and the Settings
 * setter then overrides those colors with saved values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Internals;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Plugins.Model.Columns;

namespace 겱
{
	/// <summary>
	/// Derives from ScalperColumnBase. It relies on the base for the model, the column rectangle,
	/// fonts, brushes and the default mouse handling, and adds hover and position data from the two
	/// providers passed to the constructor.
	/// </summary>
	internal sealed class 겱것 : ScalperColumnBase
	{
		#region Abbreviations

		private const string HighAbbreviation = "H:";

		private const string LowAbbreviation = "L:";

		private const string VwapAbbreviation = ":V";

		#endregion

		#region Settings

		/// <summary>
		/// HighLowVisible gates the high and low tagging in Draw. Through the relation built in the
		/// Settings getter, it also controls whether the High and Low color items are visible.
		/// </summary>
		private bool highLowVisible;

		public bool HighLowVisible
		{
			get
			{
				return highLowVisible;
			}
			set
			{
				highLowVisible = value;
			}
		}

		#region Colors

		/// <summary>
		/// Format for the high, low and VWAP side labels. It is built only in OnThemeChanged, so it
		/// stays null until the first theme call.
		/// </summary>
		private StringFormat sideTextFormat;

		/// <summary>
		/// Each ColorResource below is created once in the constructor; after that, only its Color
		/// is replaced, by OnThemeChanged and the Settings setter. Draw reads the resource's Brush
		/// or Pen on every row, so these objects have to exist before the first paint.
		/// </summary>
		private ColorResource bestBidFontColor;

		private ColorResource BestBidFontColor
		{
			get
			{
				return bestBidFontColor;
			}
			set
			{
				bestBidFontColor = value;
			}
		}

		private ColorResource bestAskFontColor;

		private ColorResource BestAskFontColor
		{
			get
			{
				return bestAskFontColor;
			}
			set
			{
				bestAskFontColor = value;
			}
		}

		private ColorResource bestBidCellColor;

		private ColorResource BestBidCellColor
		{
			get
			{
				return bestBidCellColor;
			}
			set
			{
				bestBidCellColor = value;
			}
		}

		private ColorResource bestAskCellColor;

		private ColorResource BestAskCellColor
		{
			get
			{
				return bestAskCellColor;
			}
			set
			{
				bestAskCellColor = value;
			}
		}

		private ColorResource spreadColor;

		private ColorResource SpreadColor
		{
			get
			{
				return spreadColor;
			}
			set
			{
				spreadColor = value;
			}
		}

		private ColorResource spreadFontColor;

		private ColorResource SpreadFontColor
		{
			get
			{
				return spreadFontColor;
			}
			set
			{
				spreadFontColor = value;
			}
		}

		private ColorResource highFontColor;

		private ColorResource HighFontColor
		{
			get
			{
				return highFontColor;
			}
			set
			{
				highFontColor = value;
			}
		}

		private ColorResource lowFontColor;

		private ColorResource LowFontColor
		{
			get
			{
				return lowFontColor;
			}
			set
			{
				lowFontColor = value;
			}
		}

		private ColorResource highColor;

		private ColorResource HighColor
		{
			get
			{
				return highColor;
			}
			set
			{
				highColor = value;
			}
		}

		private ColorResource lowColor;

		private ColorResource LowColor
		{
			get
			{
				return lowColor;
			}
			set
			{
				lowColor = value;
			}
		}

		private ColorResource markedColor;

		private ColorResource MarkedColor
		{
			get
			{
				return markedColor;
			}
			set
			{
				markedColor = value;
			}
		}

		private ColorResource markedFontColor;

		private ColorResource MarkedFontColor
		{
			get
			{
				return markedFontColor;
			}
			set
			{
				markedFontColor = value;
			}
		}

		private ColorResource lastBracketColor;

		private ColorResource LastBracketColor
		{
			get
			{
				return lastBracketColor;
			}
			set
			{
				lastBracketColor = value;
			}
		}

		private ColorResource lastBracketShadowColor;

		private ColorResource LastBracketShadowColor
		{
			get
			{
				return lastBracketShadowColor;
			}
			set
			{
				lastBracketShadowColor = value;
			}
		}

		private ColorResource lastFontColor;

		private ColorResource LastFontColor
		{
			get
			{
				return lastFontColor;
			}
			set
			{
				lastFontColor = value;
			}
		}

		private ColorResource lastColor;

		private ColorResource LastColor
		{
			get
			{
				return lastColor;
			}
			set
			{
				lastColor = value;
			}
		}

		private ColorResource lastBracketOnBidColor;

		private ColorResource LastBracketOnBidColor
		{
			get
			{
				return lastBracketOnBidColor;
			}
			set
			{
				lastBracketOnBidColor = value;
			}
		}

		private ColorResource lastFontOnBidColor;

		private ColorResource LastFontOnBidColor
		{
			get
			{
				return lastFontOnBidColor;
			}
			set
			{
				lastFontOnBidColor = value;
			}
		}

		private ColorResource lastOnBidColor;

		private ColorResource LastOnBidColor
		{
			get
			{
				return lastOnBidColor;
			}
			set
			{
				lastOnBidColor = value;
			}
		}

		private ColorResource lastBracketOnAskColor;

		private ColorResource LastBracketOnAskColor
		{
			get
			{
				return lastBracketOnAskColor;
			}
			set
			{
				lastBracketOnAskColor = value;
			}
		}

		private ColorResource lastFontOnAskColor;

		private ColorResource LastFontOnAskColor
		{
			get
			{
				return lastFontOnAskColor;
			}
			set
			{
				lastFontOnAskColor = value;
			}
		}

		private ColorResource lastOnAskColor;

		private ColorResource LastOnAskColor
		{
			get
			{
				return lastOnAskColor;
			}
			set
			{
				lastOnAskColor = value;
			}
		}

		private ColorResource lastBracketOnDownColor;

		private ColorResource LastBracketOnDownColor
		{
			get
			{
				return lastBracketOnDownColor;
			}
			set
			{
				lastBracketOnDownColor = value;
			}
		}

		private ColorResource lastFontOnDownColor;

		private ColorResource LastFontOnDownColor
		{
			get
			{
				return lastFontOnDownColor;
			}
			set
			{
				lastFontOnDownColor = value;
			}
		}

		private ColorResource lastOnDownColor;

		private ColorResource LastOnDownColor
		{
			get
			{
				return lastOnDownColor;
			}
			set
			{
				lastOnDownColor = value;
			}
		}

		private ColorResource lastBracketOnUpColor;

		private ColorResource LastBracketOnUpColor
		{
			get
			{
				return lastBracketOnUpColor;
			}
			set
			{
				lastBracketOnUpColor = value;
			}
		}

		private ColorResource lastFontOnUpColor;

		private ColorResource LastFontOnUpColor
		{
			get
			{
				return lastFontOnUpColor;
			}
			set
			{
				lastFontOnUpColor = value;
			}
		}

		private ColorResource lastOnUpColor;

		private ColorResource LastOnUpColor
		{
			get
			{
				return lastOnUpColor;
			}
			set
			{
				lastOnUpColor = value;
			}
		}

		private ColorResource vwapBackStyle;

		private ColorResource VwapBackStyle
		{
			get
			{
				return vwapBackStyle;
			}
			set
			{
				vwapBackStyle = value;
			}
		}

		private ColorResource vwapFontStyle;

		private ColorResource VwapFontStyle
		{
			get
			{
				return vwapFontStyle;
			}
			set
			{
				vwapFontStyle = value;
			}
		}

		/// <summary>
		/// Setting this, PositionShortColor or PositionWidth rebuilds both position pens, so the
		/// pens always reflect the latest color and width together.
		/// </summary>
		private Color positionLongColor;

		private Color PositionLongColor
		{
			get
			{
				return positionLongColor;
			}
			set
			{
				positionLongColor = value;
				UpdatePositionPens();
			}
		}

		private Color positionShortColor;

		private Color PositionShortColor
		{
			get
			{
				return positionShortColor;
			}
			set
			{
				positionShortColor = value;
				UpdatePositionPens();
			}
		}

		private int positionWidth;

		private int PositionWidth
		{
			get
			{
				return positionWidth;
			}
			set
			{
				positionWidth = value;
				UpdatePositionPens();
			}
		}

		#endregion

		private bool showBrackets;

		public bool ShowBrackets
		{
			get
			{
				return showBrackets;
			}
			set
			{
				showBrackets = value;
			}
		}

		private bool positionVisible;

		public bool PositionVisible
		{
			get
			{
				return positionVisible;
			}
			set
			{
				positionVisible = value;
			}
		}

		private bool lastVisible;

		public bool LastVisible
		{
			get
			{
				return lastVisible;
			}
			set
			{
				lastVisible = value;
			}
		}

		private bool showAskLevel;

		public bool ShowAskLevel
		{
			get
			{
				return showAskLevel;
			}
			set
			{
				showAskLevel = value;
			}
		}

		private bool showBidLevel;

		public bool ShowBidLevel
		{
			get
			{
				return showBidLevel;
			}
			set
			{
				showBidLevel = value;
			}
		}

		private bool showSpread;

		public bool ShowSpread
		{
			get
			{
				return showSpread;
			}
			set
			{
				showSpread = value;
			}
		}

		/// <summary>
		/// After construction, only the Settings setter changes this value. Draw switches on it to
		/// pick the last-trade colors, and the selector in the Settings getter stores it as an int.
		/// </summary>
		private 겅.겑 coloringType;

		public 겅.겑 ColoringType
		{
			get
			{
				return coloringType;
			}
			private set
			{
				coloringType = value;
			}
		}

		#region Extra
		/// <summary>
		/// Both pens are replaced, not modified, by UpdatePositionPens. They stay null until one of
		/// the three position properties is assigned, which the constructor does through
		/// PositionWidth.
		/// </summary>
		private Pen positionLongPen;

		private Pen positionShortPen;

		/// <summary>
		/// Makes long and short outline pens that are PositionWidth pixels wide. The width of 1 set
		/// in the constructor gives 1-pixel pens until settings change it.
		/// </summary>
		private void UpdatePositionPens()
		{
			positionLongPen = new Pen(PositionLongColor, PositionWidth) { Alignment = PenAlignment.Outset };
			positionShortPen = new Pen(positionShortColor, PositionWidth) { Alignment = PenAlignment.Outset };
		}
		#endregion
		#endregion
		#region Properties

		private bool dayHighLowZoneVisible;

		public bool DayHighLowZoneVisible
		{
			get
			{
				return dayHighLowZoneVisible;
			}
			set
			{
				dayHighLowZoneVisible = value;
			}
		}

		private Color dayHighLowZoneBackColor;

		public Color DayHighLowZoneBackColor
		{
			get
			{
				return dayHighLowZoneBackColor;
			}

			// An empty color sets the brush to null, which Draw treats as leaving the back brush
			// unchanged inside the zone. Any other color gets a new SolidBrush.
			protected set
			{
				dayHighLowZoneBackColor = value;
				if(value.IsEmpty)
				{
					dayHighLowZoneBackBrush = null;
					return;
				}
				dayHighLowZoneBackBrush = new SolidBrush(dayHighLowZoneBackColor);
			}
		}

		protected Brush dayHighLowZoneBackBrush;

		private Color dayHighLowZoneForeColor;

		public Color DayHighLowZoneForeColor
		{
			get
			{
				return dayHighLowZoneForeColor;
			}

			// Same rule as the back color: an empty color sets the brush to null, so rows inside
			// the zone keep the normal text brush.
			protected set
			{
				dayHighLowZoneForeColor = value;
				if(value.IsEmpty)
				{
					dayHighLowZoneForeBrush = null;
					return;
				}
				dayHighLowZoneForeBrush = new SolidBrush(dayHighLowZoneForeColor);
			}
		}

		protected Brush dayHighLowZoneForeBrush;

		public override string ColumnId => j.ll.겙();

		#endregion

		/// <summary>
		/// The base model is cast with "as", so domModel is null when the model is not a
		/// DOMDataModelBase. The defaults turn every overlay on except the day zone, and coloring
		/// starts at 겅.겑.걎걠. The ColorResources start empty and get real colors from
		/// OnThemeChanged. PositionWidth is assigned last so that its setter creates the position
		/// pens Draw needs.
		/// </summary>
		public 겱것(ScalperGeneralSettings settings, Level2ModelBase data, IModifierKeys keys, IMouseOnPriceProvider mouseInfo, IPositionInfoProvider positionInfo) : base(settings, data, keys)
		{
			domModel = model as DOMDataModelBase;
			this.mouseInfo = mouseInfo;
			this.positionInfo = positionInfo;

			HighLowVisible = true;
			DayHighLowZoneVisible = false;

			PositionVisible = true;

			LastVisible = true;
			ShowBrackets = true;
			ShowAskLevel = true;
			ShowBidLevel = true;
			ShowSpread = true;
			ColoringType = 겅.겑.걎걠;

			BestBidFontColor = new ColorResource();
			BestAskFontColor = new ColorResource();
			BestBidCellColor = new ColorResource();
			BestAskCellColor = new ColorResource();

			SpreadFontColor = new ColorResource();
			SpreadColor = new ColorResource();

			HighFontColor = new ColorResource();
			LowFontColor = new ColorResource();
			HighColor = new ColorResource();
			LowColor = new ColorResource();

			LastBracketColor = new ColorResource();
			LastBracketShadowColor = new ColorResource();
			LastFontColor = new ColorResource();
			LastColor = new ColorResource();
			LastBracketOnAskColor = new ColorResource();
			LastFontOnAskColor = new ColorResource();
			LastOnAskColor = new ColorResource();
			LastBracketOnBidColor = new ColorResource();
			LastFontOnBidColor = new ColorResource();
			LastOnBidColor = new ColorResource();
			LastFontOnUpColor = new ColorResource();
			LastBracketOnUpColor = new ColorResource();
			LastOnUpColor = new ColorResource();
			LastBracketOnDownColor = new ColorResource();
			LastFontOnDownColor = new ColorResource();
			LastOnDownColor = new ColorResource();

			MarkedFontColor = new ColorResource();
			MarkedColor = new ColorResource();

			VwapBackStyle = new ColorResource();
			VwapFontStyle = new ColorResource();

			markedPrices = new HashSet<double>();

			PositionWidth = 1;
		}

		private readonly DOMDataModelBase domModel;
		private readonly IMouseOnPriceProvider mouseInfo;
		private readonly IPositionInfoProvider positionInfo;
		/// <summary>
		/// Prices the user has marked. Because this is a set, marking an already marked price
		/// changes nothing. Draw compares each row's Price against it by exact double equality.
		/// </summary>
		private readonly HashSet<double> markedPrices;
		/// <summary>
		/// Price under the pointer. ProcessMouseMove updates it only while the pointer is inside
		/// the column and no drag is running. Shift-click toggling and the per-price menu entry
		/// both read it.
		/// </summary>
		private double mousePrice;

		/// <summary>
		/// Paints the rows top to bottom. Each row's back and text brushes are chosen in steps,
		/// where a later match overrides an earlier one: day zone, then spread, then marked price,
		/// then best bid, best ask, high, low or VWAP, then last-trade colors. After the fill and
		/// the price text, it adds the side labels, the hover outline, the position outline and the
		/// brackets.
		/// </summary>
		public override void Draw(Graphics gr)
		{
			base.Draw(gr);
			if(model == null || !Visible)
			{
				return;
			}
			// A column font, when set, wins over the general settings font.
			var font = Font ?? GeneralSettings.MainTextFont;
			for(int i = 0; i < model.Items.Count; i++)
			{
				var item = model.Items[i];
				// Rows are stacked with no gap. With Rectangle.Y at 20 and Tick_HeightPixel at 16,
				// item 3 starts at y = 20 + 3 * 16 = 68.
				int y = Rectangle.Y + i * model.Tick_HeightPixel;
				var rect = new Rectangle(Rectangle.X, y, Rectangle.Width, model.Tick_HeightPixel);
				string priceString = model.Symbol.FormatPrice(item.Price, (DOMDataModelBase) model);
				int textWidth = (int) gr.MeasureString(priceString, font).Width;
				// contentWidth only grows, across rows and across frames. A 40-pixel price makes
				// it at least 46, which keeps a 6-pixel margin.
				contentWidth = Math.Max(contentWidth, textWidth + 6);
				var textBrush = TextBrush;
				Brush backBrush = null;
				// The general bracket pen is the default. The coloring switch below may swap it
				// for the ask, bid, up or down pen.
				Pen backPen = LastBracketColor.Pen;
				// The zone covers rows from the current low to the current high, inclusive. A null
				// zone brush leaves that part of the row's styling unchanged.
				if(DayHighLowZoneVisible && item.Price >= model.CurrentLow && item.Price <= model.CurrentHigh)
				{
					if(dayHighLowZoneBackBrush != null)
					{
						backBrush = dayHighLowZoneBackBrush;
					}
					if(dayHighLowZoneForeBrush != null)
					{
						textBrush = dayHighLowZoneForeBrush;
					}
				}
				if(ShowSpread && item.Type == ScalperDataItemType.Spread)
				{
					textBrush = SpreadFontColor.Brush;
					backBrush = SpreadColor.Brush;
				}
				// A marked price overrides the zone and spread colors. The best bid, best ask,
				// high, low, VWAP and last-trade steps below can still override it.
				if(markedPrices.Contains(item.Price))
				{
					backBrush = MarkedColor.Brush;
					textBrush = MarkedFontColor.Brush;
				}
				string additionalText = string.Empty;
				string vwapText = string.Empty;
				// This is computed outside the flag check so the bracket step at the end can use
				// it, and it counts only when LastVisible is on. Since Last is itself a flag,
				// AdditionalType is never None when this is true.
				bool isLastItem = item.AdditionalType.HasFlag(ScalperDataItemAdditionalType.Last) && LastVisible;
				if(item.AdditionalType != ScalperDataItemAdditionalType.None)
				{
					bool isBestBid = item.AdditionalType.HasFlag(ScalperDataItemAdditionalType.BestBid);
					bool isBestAsk = item.AdditionalType.HasFlag(ScalperDataItemAdditionalType.BestAsk);
					bool isVwap = item.AdditionalType.HasFlag(ScalperDataItemAdditionalType.Vwap);
					// The chain is exclusive: a row that is both best bid and high gets only the
					// bid colors. With ShowBidLevel off, a best-bid row can fall through to the
					// high, low or VWAP branches. VWAP colors apply only when none of the earlier
					// branches matched.
					if(isBestBid && ShowBidLevel)
					{
						textBrush = BestBidFontColor.Brush;
						backBrush = BestBidCellColor.Brush;
					}
					else if(isBestAsk && ShowAskLevel)
					{
						textBrush = BestAskFontColor.Brush;
						backBrush = BestAskCellColor.Brush;
					}
					else if(item.AdditionalType.HasFlag(ScalperDataItemAdditionalType.High) && HighLowVisible)
					{
						additionalText = j.ll.걪걽();
						backBrush = HighColor.Brush;
						textBrush = HighFontColor.Brush;
					}
					else if(item.AdditionalType.HasFlag(ScalperDataItemAdditionalType.Low) && HighLowVisible)
					{
						additionalText = j.ll.걪걍();
						backBrush = LowColor.Brush;
						textBrush = LowFontColor.Brush;
					}
					else if (isVwap)
					{
						backBrush = VwapBackStyle.Brush;
						textBrush = VwapFontStyle.Brush;
					}
					// The VWAP label is added whenever the flag is set, even when another branch
					// chose the colors.
					if (isVwap)
					{
						vwapText = j.ll.걪걆();
					}
					if(isLastItem)
					{
						Brush backBrushLevelLast = null;
						Brush textBrushLevelLast = null;
						// In the first case, the ask or bid resources apply on best-ask or
						// best-bid rows. The second case follows the model's current price
						// direction. Any other ColoringType, including the constructor default,
						// matches neither case, so only the general Last colors below apply and
						// the bracket pen stays the general one.
						switch(ColoringType)
						{
							case 겅.겑.걎걧:
								if(isBestAsk)
								{
									// A per-case color is used only when it is not empty. The
									// theme leaves these empty, so rows keep their earlier colors
									// unless settings supply one. The font color travels in
									// backBrushLevelLast and becomes the text brush; the back
									// color travels in textBrushLevelLast and becomes the back
									// brush.
									if(LastFontOnAskColor.Color.IsEmpty == false)
									{
										backBrushLevelLast = LastFontOnAskColor.Brush;
									}
									if(LastOnAskColor.Color.IsEmpty == false)
									{
										textBrushLevelLast = LastOnAskColor.Brush;
									}
									backPen = LastBracketOnAskColor.Pen;
								}
								else if(isBestBid)
								{
									if(LastFontOnBidColor.Color.IsEmpty == false)
									{
										backBrushLevelLast = LastFontOnBidColor.Brush;
									}
									if(LastOnBidColor.Color.IsEmpty == false)
									{
										textBrushLevelLast = LastOnBidColor.Brush;
									}
									backPen = LastBracketOnBidColor.Pen;
								}
								break;
							case 겅.겑.걎것:
								// A direction other than Down or Up leaves both brushes null and
								// keeps the general bracket pen.
								if(domModel.CurrentPriceDirection == TradePriceDirection.Down)
								{
									if(LastFontOnDownColor.Color.IsEmpty == false)
									{
										backBrushLevelLast = LastFontOnDownColor.Brush;
									}
									if(LastOnDownColor.Color.IsEmpty == false)
									{
										textBrushLevelLast = LastOnDownColor.Brush;
									}
									backPen = LastBracketOnDownColor.Pen;
								}
								else if(domModel.CurrentPriceDirection == TradePriceDirection.Up)
								{
									if(LastFontOnUpColor.Color.IsEmpty == false)
									{
										backBrushLevelLast = LastFontOnUpColor.Brush;
									}
									if(LastOnUpColor.Color.IsEmpty == false)
									{
										textBrushLevelLast = LastOnUpColor.Brush;
									}
									backPen = LastBracketOnUpColor.Pen;
								}
								break;
						}
						// A per-case color wins. Otherwise, the general Last font or back color is
						// used when it is not empty. When both are empty, the row keeps what the
						// earlier steps chose.
						if(backBrushLevelLast != null)
						{
							textBrush = backBrushLevelLast;
						}
						else if(LastFontColor.Color.IsEmpty == false)
						{
							textBrush = LastFontColor.Brush;
						}
						if(textBrushLevelLast != null)
						{
							backBrush = textBrushLevelLast;
						}
						else if(LastColor.Color.IsEmpty == false)
						{
							backBrush = LastColor.Brush;
						}
					}
				}
				// A row with no back brush is not filled, so the column background shows through.
				if(backBrush != null)
				{
					gr.FillRectangle(backBrush, rect);
				}
				gr.DrawString(priceString, font, textBrush, rect, contentFormat);
				if(string.IsNullOrEmpty(additionalText) == false)
				{
					int additionalWidth = (int) gr.MeasureString(additionalText, font).Width;
					// The label sits in the left half of the width the price does not use. With
					// rect.Width 120, textWidth 40 and a 14-pixel label, (120 - 40) / 2 - 14 = 26,
					// so the label box starts 26 pixels from the left and is 16 pixels wide. At 3
					// or less the label is skipped.
					int tailextWidthMax = (rect.Width - textWidth) / 2 - additionalWidth;
					if(tailextWidthMax > 3)
					{
						var textRectAdditional = new Rectangle(rect.X + tailextWidthMax, rect.Y, additionalWidth + 2, rect.Height);
						gr.DrawString(additionalText, font, textBrush, textRectAdditional, sideTextFormat);
					}
				}
				if(string.IsNullOrEmpty(vwapText) == false)
				{
					var sizeVwap = gr.MeasureString(vwapText, font);
					// The VWAP label uses the right half of the spare width. With the same 120 and
					// 40, it starts 40 pixels left of the right edge. The float result is
					// truncated back to int.
					int VwapTextWidthMax = (int) ((rect.Width - textWidth) / (float) 2);
					if(VwapTextWidthMax > 3)
					{
						var textRectVwap = new Rectangle(rect.Right - VwapTextWidthMax, rect.Y, (int) sizeVwap.Width + 2, rect.Height);
						gr.DrawString(vwapText, font, textBrush, textRectVwap, sideTextFormat);
					}
				}
				double mouseInPriceLevel = mouseInfo.MouseOnPrice;
				// NaN means there is no hover price. Otherwise, the row whose price equals it
				// exactly gets an outline inset by one pixel on each side, drawn with the
				// provider's pen.
				if(double.IsNaN(mouseInPriceLevel) == false && mouseInPriceLevel == item.Price)
				{
					var rectangle = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
					gr.DrawRectangle(mouseInfo.NewOrderRectanglePen, rectangle);
				}
				if(PositionVisible)
				{
					double positionPrice = positionInfo.PositionPrice;
					if(double.IsNaN(positionPrice) == false && positionPrice == item.Price)
					{
						// The inset is taken from the long pen's width. For width 1 the box is
						// Width - 2 by Height - 2; for wider pens, only 1 is taken off each
						// dimension.
						int lineFixWidth = positionLongPen.Width > 1 ? 1 : 2;
						var rectangle = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - lineFixWidth, rect.Height - lineFixWidth);
						// Side.Buy picks the long pen; any other side picks the short pen.
						gr.DrawRectangle(positionInfo.PositionSide == Side.Buy ? positionLongPen : positionShortPen, rectangle);
					}
				}
				// Draws a left and a right bracket on the last-trade row. This happens only when
				// isLastItem is true, which already requires LastVisible, and ShowBrackets is on.
				if(ShowBrackets & isLastItem)
				{
					DrawBracket(gr, backPen, LastBracketShadowColor.Pen, rect);
					DrawBracket(gr, backPen, LastBracketShadowColor.Pen, rect, false);
				}
			}
		}

		/// <summary>
		/// Resets every color from the current theme, overwriting any colors loaded earlier from
		/// settings. User colors come back only if the Settings setter runs again afterwards. All
		/// last-trade font and back colors become Color.Empty, so by default Draw keeps the level
		/// colors on the last row.
		/// </summary>
		public override void OnThemeChanged()
		{
			base.OnThemeChanged();
			BackColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
			// Side labels are left-aligned, vertically centered and kept on one line, and they are
			// cut with an ellipsis when their box is too narrow.
			sideTextFormat = new StringFormat
			{
				Alignment = StringAlignment.Near,
				LineAlignment = StringAlignment.Center,
				Trimming = StringTrimming.EllipsisCharacter,
				FormatFlags = StringFormatFlags.NoWrap
			};

			ThemeManager theme = ThemeManager.Instance;
			BestAskFontColor.Color = theme.CurrentTheme.SecondaryBackColor;
			BestBidFontColor.Color = theme.CurrentTheme.SecondaryBackColor;
			BestAskCellColor.Color = theme.CurrentTheme.SellColor;
			BestBidCellColor.Color = theme.CurrentTheme.BuyColor;

			SpreadFontColor.Color = theme.CurrentTheme.SecondaryTextColor;
			SpreadColor.Color = theme.CurrentTheme.SecondaryBackColor;

			HighColor.Color = theme.CurrentTheme.AccentColor;
			LowColor.Color = theme.CurrentTheme.AccentColor;
			HighFontColor.Color = theme.CurrentTheme.AccentTextColor;
			LowFontColor.Color = theme.CurrentTheme.AccentTextColor;

			// Assigning through the properties rebuilds both position pens in the theme's warning
			// color.
			PositionLongColor = theme.CurrentTheme.WarningColor;
			PositionShortColor = theme.CurrentTheme.WarningColor;
			LastBracketColor.Color = theme.CurrentTheme.AccentTextColor;
			LastBracketShadowColor.Color = theme.CurrentTheme.PrimaryBackColor;
			LastFontColor.Color = Color.Empty;
			LastColor.Color = Color.Empty;
			LastBracketOnAskColor.Color = theme.CurrentTheme.SellColor;
			LastFontOnAskColor.Color = Color.Empty;
			LastOnAskColor.Color = Color.Empty;
			LastBracketOnBidColor.Color = theme.CurrentTheme.BuyColor;
			LastFontOnBidColor.Color = Color.Empty;
			LastOnBidColor.Color = Color.Empty;
			LastBracketOnUpColor.Color = theme.CurrentTheme.BuyColor;
			LastFontOnUpColor.Color = Color.Empty;
			LastOnUpColor.Color = Color.Empty;
			LastBracketOnDownColor.Color = theme.CurrentTheme.SellColor;
			LastFontOnDownColor.Color = Color.Empty;
			LastOnDownColor.Color = Color.Empty;

			MarkedColor.Color = theme.CurrentTheme.WarningColor;
			MarkedFontColor.Color = theme.CurrentTheme.SecondaryBackColor;

			VwapBackStyle.Color = theme.CurrentTheme.WarningColor;
			VwapFontStyle.Color = theme.CurrentTheme.SecondaryBackColor;
			// Only the zone back color comes from the theme. The fore color keeps its current
			// value, so until settings supply one, rows in the zone keep the normal text brush.
			DayHighLowZoneBackColor = theme.CurrentTheme.SecondaryBackColor;
		}

		public override void Localize()
		{
			base.Localize();
			// The header text is looked up through the localizer each time Localize runs, so it
			// follows language changes made after construction.
			HeaderText = loc._(j.ll.겙(), null, j.ll.걪겉());
		}

		/// <summary>
		/// Reads the incoming list by name. Any key that is absent leaves the current value in
		/// place, and a value of an unexpected type makes its cast throw. In every PairColor,
		/// Color1 goes to the font resource and Color2 to the back resource. Base settings are
		/// applied after all of this column's values.
		/// </summary>
		public override System.Collections.Generic.IList<SettingItem> Settings
		{
			set
			{
				var dict = new SettingsHolder(value);
				if(dict.TryGetValue(j.ll.걳걈(), out var obj))
				{
					HighLowVisible = (bool) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪걝(), out obj))
				{
					// These two keys write straight into the data model, so they change how the
					// model computes high and low, not only how rows are drawn.
					domModel.CalculateHighLowBySession = (bool) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪겜(), out obj))
				{
					domModel.HighLowBySessionHistoryType = (ChartHistoryType)(((SelectItem) obj.Value).Value);
				}
				if(dict.TryGetValue(j.ll.걪겣(), out obj))
				{
					DayHighLowZoneVisible = (bool) obj.Value;
				}
				#region Position
				if(dict.TryGetValue(j.ll.걪겡(), out obj))
				{
					PositionVisible = (bool) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪걜(), out obj))
				{
					PositionWidth = (int) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪결(), out obj))
				{
					PositionLongColor = (Color) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪걏(), out obj))
				{
					PositionShortColor = (Color) obj.Value;
				}
				#endregion
				#region Спред
				// The spread, best ask and best bid items are applied only when they are
				// SettingItemPairColor, because their check box also sets the matching Show flag.
				if(dict.TryGetValue(j.ll.걪겝(), out obj) && obj is SettingItemPairColor spreadPCObj)
				{
					var spread = (PairColor) obj.Value;
					SpreadFontColor.Color = spread.Color1;
					SpreadColor.Color = spread.Color2;
					ShowSpread = spreadPCObj.Checked;
				}
				#endregion
				#region Bid/Ask
				if(dict.TryGetValue(j.ll.걪걚(), out obj) && obj is SettingItemPairColor bestAskPCObj)
				{
					var bestAsk = (PairColor) bestAskPCObj.Value;
					BestAskFontColor.Color = bestAsk.Color1;
					BestAskCellColor.Color = bestAsk.Color2;
					ShowAskLevel = bestAskPCObj.Checked;
				}
				if(dict.TryGetValue(j.ll.걪겮(), out obj) && obj is SettingItemPairColor bestBidPCObj)
				{
					var bestBid = (PairColor) bestBidPCObj.Value;
					BestBidFontColor.Color = bestBid.Color1;
					BestBidCellColor.Color = bestBid.Color2;
					ShowBidLevel = bestBidPCObj.Checked;
				}
				#endregion
				#region High/Low
				if(dict.TryGetValue(j.ll.걪겐(), out obj))
				{
					var high = (PairColor) obj.Value;
					HighFontColor.Color = high.Color1;
					HighColor.Color = high.Color2;
				}
				if(dict.TryGetValue(j.ll.걪거(), out obj))
				{
					var low = (PairColor) obj.Value;
					LowFontColor.Color = low.Color1;
					LowColor.Color = low.Color2;
				}
				#endregion
				#region Last Price
				if(dict.TryGetValue(j.ll.걪걖(), out obj))
				{
					LastVisible = (bool) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪걗(), out obj))
				{
					ShowBrackets = (bool) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪겭(), out obj))
				{
					// The selector stores an int in SelectItem.Value, which is cast back to the
					// enum here.
					ColoringType = (겅.겑)((SelectItem) obj.Value).Value;
				}
				if(dict.TryGetValue(j.ll.걪걘(), out obj))
				{
					var lastFontColors = (PairColor) obj.Value;
					LastFontColor.Color = lastFontColors.Color1;
					LastColor.Color = lastFontColors.Color2;
				}
				if(dict.TryGetValue(j.ll.걪겘(), out obj))
				{
					LastBracketColor.Color = (Color) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪겑(), out obj))
				{
					var lastFontOnAskColor = (PairColor) obj.Value;
					LastFontOnAskColor.Color = lastFontOnAskColor.Color1;
					LastOnAskColor.Color = lastFontOnAskColor.Color2;
				}
				if(dict.TryGetValue(j.ll.걪걛(), out obj))
				{
					LastBracketOnAskColor.Color = (Color) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪겼(), out obj))
				{
					var lastFontOnBidColor = (PairColor) obj.Value;
					LastFontOnBidColor.Color = lastFontOnBidColor.Color1;
					LastOnBidColor.Color = lastFontOnBidColor.Color2;
				}
				if(dict.TryGetValue(j.ll.걪걐(), out obj))
				{
					LastBracketOnBidColor.Color = (Color) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪걱(), out obj))
				{
					var lastFontOnDownColor = (PairColor) obj.Value;
					LastFontOnDownColor.Color = lastFontOnDownColor.Color1;
					LastOnDownColor.Color = lastFontOnDownColor.Color2;
				}
				if(dict.TryGetValue(j.ll.걪겷(), out obj))
				{
					LastBracketOnDownColor.Color = (Color) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪겸(), out obj))
				{
					var lastFontOnUpColor = (PairColor) obj.Value;
					LastFontOnUpColor.Color = lastFontOnUpColor.Color1;
					LastOnUpColor.Color = lastFontOnUpColor.Color2;
				}
				if(dict.TryGetValue(j.ll.걪걂(), out obj))
				{
					LastBracketOnUpColor.Color = (Color) obj.Value;
				}
				if(dict.TryGetValue(j.ll.걪걀(), out obj))
				{
					var markedSpreadColor = (PairColor) obj.Value;
					MarkedFontColor.Color = markedSpreadColor.Color1;
					MarkedColor.Color = markedSpreadColor.Color2;
				}
				#endregion
				#region Day’s High/Low
				// This item is looked up on the raw list rather than through the holder. It is
				// applied only when both the item and its value have the expected types, and the
				// properties then rebuild or clear the zone brushes.
				if(value.GetItemByName(j.ll.걪걨()) is SettingItemPairColor dayHighLowZoneSetting)
				{
					if(dayHighLowZoneSetting.Value is PairColor dayHighLowZoneColors)
					{
						DayHighLowZoneForeColor = dayHighLowZoneColors.Color1;
						DayHighLowZoneBackColor = dayHighLowZoneColors.Color2;
					}
				}
				#endregion
				#region VWAP
				if(dict.TryGetValue(j.ll.걭겅(), out obj))
				{
					// The VWAP colors sit inside a group item whose value is a nested list, so a
					// second holder is built over that list. obj is reused, so after this check it
					// refers to the inner item.
					if(obj.Value is System.Collections.Generic.IList<SettingItem> items && new SettingsHolder(items).TryGetValue(j.ll.걭걼(), out obj))
					{
						var vwap = (PairColor) obj.Value;
						VwapFontStyle.Color = vwap.Color1;
						VwapBackStyle.Color = vwap.Color2;
					}
				}
				#endregion
				base.Settings = value;
			}

			// Starts from the base list and appends this column's items in separator groups,
			// ordered by the sort numbers passed in. The names used as keys here must match the
			// ones the setter reads, or saved values would not be restored.
			get
			{
				var items = base.Settings;
				var groupBBA = new SettingItemSeparatorGroup(loc._(j.ll.걩겜(), null, j.ll.걪겉()), 200);
				items.Add(new SettingItemPairColor(
					j.ll.걪겮(),
					new PairColor(BestBidFontColor.Color, BestBidCellColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())),
					30)
				{
					Text = loc._(j.ll.걪걶(), null, j.ll.걪겉()),
					SeparatorGroup = groupBBA,
					WithCheckBox = true,
					Checked = ShowBidLevel,
				});
				items.Add(new SettingItemPairColor(
					j.ll.걪걚(),
					new PairColor(BestAskFontColor.Color, BestAskCellColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())),
					40)
				{
					Text = loc._(j.ll.걪걲(), null, j.ll.걪겉()),
					SeparatorGroup = groupBBA,
					WithCheckBox = true,
					Checked = ShowAskLevel,
				});
				items.Add(new SettingItemPairColor(
					j.ll.걪겝(),
					new PairColor(SpreadFontColor.Color, SpreadColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())),
					43)
				{
					Text = loc._(j.ll.걺견(), null, j.ll.걪겉()),
					SeparatorGroup = groupBBA,
					WithCheckBox = true,
					Checked = ShowSpread,
				});
				items.Add(new SettingItemPairColor(
					j.ll.걪걀(),
					new PairColor(MarkedFontColor.Color, MarkedColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())),
					43)
				{
					Text = loc._(j.ll.걪걈(), null, j.ll.걪겉()),
					SeparatorGroup = groupBBA,
				});
				// Shared condition: Last is visible and brackets are on. It is copied into new
				// dictionaries below, so adding the coloring key to a copy does not change this
				// one.
				var lastAndBracketsDependencies = new Dictionary<string, IEnumerable<object>>
				{
					[j.ll.걪걖()] = new List<object> { true },
					[j.ll.걪걗()] = new List<object> { true }
				};
				var visibilityLast = new SettingItemRelationVisibility(j.ll.걪걖(), new object[] { true });
				var visibilityLastAndBrackets = new SettingItemRelationVisibility(lastAndBracketsDependencies) { MultipleRelationCondition = MultipleRelationCondition.And };
				// With the And condition, the ask and bid items show only when Last is on and the
				// coloring selector holds 1. The up and down sets below need 2, and the bracket
				// variants also need brackets on.
				var visibilityLastAskBid = new SettingItemRelationVisibility(new Dictionary<string, IEnumerable<object>>
				{
					[j.ll.걪걖()] = new List<object> { true },
					[j.ll.걪겭()] = new List<object> { new SelectItem(j.ll.걁(), 1) }
				})
				{
					MultipleRelationCondition = MultipleRelationCondition.And
				};
				var visibilityBracketsAskBid = new SettingItemRelationVisibility(new Dictionary<string, IEnumerable<object>>(lastAndBracketsDependencies)
				{
					[j.ll.걪겭()] = new List<object> { new SelectItem(j.ll.걁(), 1) }
				})
				{
					MultipleRelationCondition = MultipleRelationCondition.And
				};
				var visibilityLastUpDown = new SettingItemRelationVisibility(new Dictionary<string, IEnumerable<object>>
				{
					[j.ll.걪걖()] = new List<object> { true },
					[j.ll.걪겭()] = new List<object> { new SelectItem(j.ll.걁(), 2) }
				})
				{
					MultipleRelationCondition = MultipleRelationCondition.And
				};
				var visibilityBracketsUpDown = new SettingItemRelationVisibility(new Dictionary<string, IEnumerable<object>>(lastAndBracketsDependencies)
				{
					[j.ll.걪겭()] = new List<object> { new SelectItem(j.ll.걁(), 2) }
				})
				{
					MultipleRelationCondition = MultipleRelationCondition.And
				};
				var groupLast = new SettingItemSeparatorGroup(loc._(j.ll.걪갽(), null, j.ll.걪겉()), 300);
				items.Add(new SettingItemBoolean(j.ll.걪걖(), LastVisible, 50)
				{
					Text = loc._(j.ll.걪겎(), null, j.ll.걪겉()),
					SeparatorGroup = groupLast,
				});
				// Three choices, stored as 0, 1 and 2. The current ColoringType is cast to int to
				// select one.
				items.Add(new SettingItemSelectorLocalized(j.ll.걪겭(), new SelectItem(j.ll.걁(), (int) ColoringType), new System.Collections.Generic.List<SelectItem>
				{
					new SelectItem(loc._(j.ll.걪겁(), null, j.ll.걪겉()), 0),
					new SelectItem(loc._(j.ll.걪겏(), null, j.ll.걪겉()), 1),
					new SelectItem(loc._(j.ll.걪겤(), null, j.ll.걪겉()), 2)
				}, 0)
				{
					Text = loc._(j.ll.걪걦(), null, j.ll.걪겉()),
					SortIndex = 50,
					SeparatorGroup = groupLast,
					Relation = visibilityLast
				});
				items.Add(new SettingItemBoolean(j.ll.걪걗(), ShowBrackets, 50)
				{
					Text = loc._(j.ll.걪격(), null, j.ll.걪겉()),
					SeparatorGroup = groupLast,
					Relation = visibilityLast
				});
				items.Add(new SettingItemColor(j.ll.걪걛(), LastBracketOnAskColor.Color, 0)
				{
					Text = loc._(j.ll.걪걅(), null, j.ll.걪겉()),
					ColorText = loc._(j.ll.걤걃(), null, j.ll.걪겉()),
					SortIndex = 52,
					SeparatorGroup = groupLast,
					Relation = visibilityBracketsAskBid
				});
				items.Add(new SettingItemPairColor(j.ll.걪겑(), new PairColor(LastFontOnAskColor.Color, LastOnAskColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())), 0)
				{
					Text = loc._(j.ll.걪갿(), null, j.ll.걪겉()),
					SortIndex = 53,
					SeparatorGroup = groupLast,
					AllowDisableColor1 = true,
					AllowDisableColor2 = true,
					Relation = visibilityLastAskBid
				});
				items.Add(new SettingItemColor(j.ll.걪걐(), LastBracketOnBidColor.Color, 0)
				{
					Text = loc._(j.ll.걪겟(), null, j.ll.걪겉()),
					ColorText = loc._(j.ll.걤걃(), null, j.ll.걪겉()),
					SortIndex = 54,
					SeparatorGroup = groupLast,
					Relation = visibilityBracketsAskBid
				});
				items.Add(new SettingItemPairColor(j.ll.걪겼(), new PairColor(LastFontOnBidColor.Color, LastOnBidColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())), 0)
				{
					Text = loc._(j.ll.걪걣(), null, j.ll.걪겉()),
					SortIndex = 55,
					SeparatorGroup = groupLast,
					AllowDisableColor1 = true,
					AllowDisableColor2 = true,
					Relation = visibilityLastAskBid
				});
				items.Add(new SettingItemColor(j.ll.걪걂(), LastBracketOnUpColor.Color, 0)
				{
					Text = loc._(j.ll.걪겧(), null, j.ll.걪겉()),
					ColorText = loc._(j.ll.걤걃(), null, j.ll.걪겉()),
					SortIndex = 52,
					SeparatorGroup = groupLast,
					Relation = visibilityBracketsUpDown
				});
				items.Add(new SettingItemPairColor(j.ll.걪겸(), new PairColor(LastFontOnUpColor.Color, LastOnUpColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())), 0)
				{
					Text = loc._(j.ll.걪겴(), null, j.ll.걪겉()),
					SortIndex = 53,
					SeparatorGroup = groupLast,
					AllowDisableColor1 = true,
					AllowDisableColor2 = true,
					Relation = visibilityLastUpDown
				});
				items.Add(new SettingItemColor(j.ll.걪겷(), LastBracketOnDownColor.Color, 0)
				{
					Text = loc._(j.ll.걪겄(), null, j.ll.걪겉()),
					ColorText = loc._(j.ll.걤걃(), null, j.ll.걪겉()),
					SortIndex = 54,
					SeparatorGroup = groupLast,
					Relation = visibilityBracketsUpDown
				});
				items.Add(new SettingItemPairColor(j.ll.걪걱(), new PairColor(LastFontOnDownColor.Color, LastOnDownColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())), 0)
				{
					Text = loc._(j.ll.걪걙(), null, j.ll.걪겉()),
					SortIndex = 55,
					SeparatorGroup = groupLast,
					AllowDisableColor1 = true,
					AllowDisableColor2 = true,
					Relation = visibilityLastUpDown
				});
				items.Add(new SettingItemColor(j.ll.걪겘(), LastBracketColor.Color, 0)
				{
					Text = loc._(j.ll.걪걟(), null, j.ll.걪겉()),
					ColorText = loc._(j.ll.걤걃(), null, j.ll.걪겉()),
					SortIndex = 56,
					SeparatorGroup = groupLast,
					Relation = visibilityLastAndBrackets
				});
				items.Add(new SettingItemPairColor(j.ll.걪걘(), new PairColor(LastFontColor.Color, LastColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())), 0)
				{
					Text = loc._(j.ll.걪겞(), null, j.ll.걪겉()),
					SortIndex = 57,
					SeparatorGroup = groupLast,
					AllowDisableColor1 = true,
					AllowDisableColor2 = true,
					Relation = visibilityLast
				});
				var fdd1 = new SettingItemRelationVisibility(j.ll.걪겡(), new object[] { true });
				var groupPos = new SettingItemSeparatorGroup(loc._(j.ll.걢걋(), null, j.ll.걪겉()), 300);
				items.Add(new SettingItemBoolean(j.ll.걪겡(), PositionVisible, 55)
				{
					Text = loc._(j.ll.걪걸(), null, j.ll.걪겉()),
					SeparatorGroup = groupPos
				});
				// The editor limits the width to 1 through 5. The setter casts the value and
				// passes it to the pens as is.
				items.Add(new SettingItemInteger(j.ll.걪걜(), PositionWidth, 0)
				{
					Text = loc._(j.ll.걪걊(), null, j.ll.걪겉()),
					SortIndex = 60,
					SeparatorGroup = groupPos,
					Relation = fdd1,
					Minimum = 1,
					Maximum = 5,
					Increment = 1,
				});
				items.Add(new SettingItemColor(j.ll.걪결(), PositionLongColor, 0)
				{
					Text = loc._(j.ll.걪겔(), null, j.ll.걪겉()),
					SortIndex = 70,
					SeparatorGroup = groupPos,
					Relation = fdd1
				});
				items.Add(new SettingItemColor(j.ll.걪걏(), PositionShortColor, 0)
				{
					Text = loc._(j.ll.걪겆(), null, j.ll.걪겉()),
					SortIndex = 75,
					SeparatorGroup = groupPos,
					Relation = fdd1
				});
				var multiVisibilityAccent = new SettingItemRelationVisibility(j.ll.걳걈(), new object[] { true });
				var groupHigh = new SettingItemSeparatorGroup(loc._(j.ll.겛건(), null, j.ll.걪겉()), 400);
				items.Add(new SettingItemBoolean(j.ll.걳걈(), HighLowVisible, 80)
				{
					Text = loc._(j.ll.걪겻(), null, j.ll.걪겉()),
					SeparatorGroup = groupHigh,
				});
				items.Add(new SettingItemBoolean(j.ll.걪걝(), domModel.CalculateHighLowBySession, 85)
				{
					Text = loc._(j.ll.걪걃(), null, j.ll.걪겉()),
					SeparatorGroup = groupHigh,
				});
				// The setter casts these values to ChartHistoryType. They are listed in this order
				// rather than numeric order, and the selector shows only while the session
				// high/low flag is on.
				items.Add(new SettingItemSelectorLocalized(j.ll.걪겜(), new SelectItem(j.ll.걁(), (int) domModel.HighLowBySessionHistoryType), new System.Collections.Generic.List<SelectItem>
				{
					new SelectItem(loc._(j.ll.걪겪(), null, j.ll.걪겉()), 99),
					new SelectItem(loc._(j.ll.걺겦(), null, j.ll.걪겉()), 3),
					new SelectItem(loc._(j.ll.걪겯(), null, j.ll.걪겉()), 5),
					new SelectItem(loc._(j.ll.걺걉(), null, j.ll.걪겉()), 0),
					new SelectItem(loc._(j.ll.걺겇(), null, j.ll.걪겉()), 1),
					new SelectItem(loc._(j.ll.건걌(), null, j.ll.걪겉()), 2),
				}, 0)
				{
					Text = loc._(j.ll.겕겘(), null, j.ll.걪겉()),
					SortIndex = 86,
					SeparatorGroup = groupHigh,
					Relation = new SettingItemRelationVisibility(j.ll.걪걝(), new object[] { true })
				});
				items.Add(new SettingItemPairColor(j.ll.걪겐(), new PairColor(HighFontColor.Color, HighColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())), 90)
				{
					Text = loc._(j.ll.걪겙(), null, j.ll.걪겉()),
					SeparatorGroup = groupHigh,
					Relation = multiVisibilityAccent
				});
				items.Add(new SettingItemPairColor(j.ll.걪거(), new PairColor(LowFontColor.Color, LowColor.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())), 100)
				{
					Text = loc._(j.ll.걪걞(), null, j.ll.걪겉()),
					SeparatorGroup = groupHigh,
					Relation = multiVisibilityAccent
				});
				var visibilityDayZone = new SettingItemRelationVisibility(j.ll.걪겣(), new object[] { true });
				items.Add(new SettingItemBoolean(j.ll.걪겣(), DayHighLowZoneVisible, 105)
				{
					Text = loc._(j.ll.걪걄(), null, j.ll.걪겉()),
					SeparatorGroup = groupHigh,
				});
				// The editor offers no way to disable either zone color. An empty color arriving
				// from elsewhere would still set the matching brush to null.
				items.Add(new SettingItemPairColor(
					j.ll.걪걨(),
					new PairColor(DayHighLowZoneForeColor, DayHighLowZoneBackColor, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())),
					110)
				{
					Text = loc._(j.ll.걪겒(), null, j.ll.걪겉()),
					SeparatorGroup = groupHigh,
					AllowDisableColor1 = false,
					AllowDisableColor2 = false,
					Relation = visibilityDayZone
				});
				var groupVwap = new SettingItemSeparatorGroup(loc._(j.ll.겹게(), null, j.ll.걪겉()), 100);
				// The VWAP colors are wrapped in a group item so they travel as a nested list,
				// which the setter unpacks.
				items.Add(new SettingItemGroup(j.ll.걭겅(), new System.Collections.Generic.List<SettingItem>
				{
					new SettingItemPairColor(j.ll.걭걼(), new PairColor(VwapFontStyle.Color, VwapBackStyle.Color, loc._(j.ll.걧(), null, j.ll.걪겉()), loc._(j.ll.것(), null, j.ll.걪겉())), 0)
					{
						SeparatorGroup = groupVwap,
						Text = loc._(j.ll.걉게(), null, j.ll.걪겉())
					}
				}, 0));
				return items;
			}
		}

		public override System.Collections.Generic.IEnumerable<NativeMenuItem> GetColumnPopupMenu()
		{
			// The base menu may be null; in that case a new list is used. A separator and an entry
			// that removes every mark are appended.
			var items = base.GetColumnPopupMenu()?.ToList();
			if(items == null)
			{
				items = new System.Collections.Generic.List<NativeMenuItem>();
			}
			items.Add(new NativeMenuSeparator());
			items.Add(new NativeMenuItem
			{
				Text = loc._(j.ll.걭걤(), null, j.ll.걪겉()),
				Action = ERemoveAllMarked
			});
			return items;
		}

		/// <summary>
		/// While a drag started in ProcessMouseDown is active, the cursor shows vertical resize.
		/// </summary>
		public override NativeCursors GetCursor(Point location)
		{
			if(isMouseDown)
			{
				return NativeCursors.SizeNS;
			}
			return base.GetCursor(location);
		}

		/// <summary>
		/// True from a drag-starting press until the next mouse-up. lastMouseMoveEvent holds the
		/// position from which the next scroll step is measured.
		/// </summary>
		private bool isMouseDown;
		private NativeMouseEventArgs lastMouseMoveEvent;
		/// <summary>
		/// Ignores presses outside the column. Order matters: shift plus left button toggles the
		/// mark at mousePrice; otherwise, a double or later click resets the scale; otherwise, when
		/// the model is not auto-centering, the handler captures the mouse and starts a drag. Only
		/// a single press in auto-centering mode reaches the base handler.
		/// </summary>
		public override bool ProcessMouseDown(ScalperMouseNativeEventArgs e)
		{
			if(Rectangle.Contains(e.Location) == false)
			{
				return false;
			}
			// ModifierKeys has to equal Shift exactly, so Shift held together with another
			// modifier does not toggle a mark.
			if(e.Button == NativeMouseButtons.Left && ModifierKeys == NativeModifierKeys.Shift && double.IsNaN(mousePrice) == false)
			{
				if(markedPrices.Contains(mousePrice))
				{
					markedPrices.Remove(mousePrice);
				}
				else
				{
					markedPrices.Add(mousePrice);
				}
				return true;
			}
			if(e.Clicks > 1)
			{
				e.NeedRecalculateItems = true;
				// Without a DOM model, the scale reset is skipped, but the click is still consumed
				// and the items are still flagged for recalculation.
				domModel?.ResetScale();
				return true;
			}
			if(((DOMDataModelBase)model).AutoCenteringMode != AutoCenteringMode.AutoCentering)
			{
				e.NeedMouseCapture = true;
				lastMouseMoveEvent = e;
				isMouseDown = true;
				return true;
			}
			return base.ProcessMouseDown(e);
		}

		public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e)
		{
			// Clears the drag flag on any mouse-up, including one outside the column.
			isMouseDown = false;
			return base.ProcessMouseUp(e);
		}

		public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
		{
			((DOMDataModelBase)model).PauseScrollAnimation = Rectangle.Contains(e.Location);
			if(isMouseDown)
			{
				// Both positions are converted to row indexes, so scrolling moves by whole rows:
				// moving down 3 rows from the stored point scrolls down by 3. The stored event is
				// replaced only after a scroll, so movement smaller than a row accumulates until
				// it crosses a row boundary.
				int mouseDownIndex = ((DOMDataModelBase)model).PixelToIndex(Rectangle.Y, lastMouseMoveEvent.Y);
				int mouseCurrentIndex = ((DOMDataModelBase)model).PixelToIndex(Rectangle.Y, e.Y);
				int diffIndex = mouseCurrentIndex - mouseDownIndex;
				if(diffIndex > 0)
				{
					model.ScrollDown(Math.Abs(diffIndex));
					e.NeedRecalculateItems = true;
					e.NeedRedraw = true;
					lastMouseMoveEvent = e;
					return true;
				}
				else if(diffIndex < 0)
				{
					model.ScrollUp(Math.Abs(diffIndex));
					e.NeedRecalculateItems = true;
					e.NeedRedraw = true;
					lastMouseMoveEvent = e;
					return true;
				}
				return false;
			}
			else if(Rectangle.Contains(e.Location))
			{
				// Outside a drag, a move inside the column only records the price under the
				// pointer and returns false, without calling the base handler.
				mousePrice = domModel.PixelToPrice(Rectangle.Y, e.Y);
				return false;
			}
			return base.ProcessMouseMove(e);
		}

		/// <summary>
		/// The main pen traces a short top arm, the side and a bottom arm, one pixel inside the
		/// row. The border pen follows one pixel further inside and extends its arm ends to the
		/// row's top and bottom edges. Right-side offsets are measured from rect.Right. For a left
		/// bracket on a row at X 0, Y 0, height 16, the main points are (5,1), (1,1), (1,15) and
		/// (5,15).
		/// </summary>
		private void DrawBracket(Graphics gr, Pen passPen, Pen bordersPen, Rectangle rect, bool isLeft = true)
		{
			gr.DrawLines(passPen, new PointF[]
			{
				new PointF(isLeft ? rect.X + 5 : rect.Right - 5, rect.Y + 1),
				new PointF(isLeft ? rect.X + 1 : rect.Right - 1, rect.Y + 1),
				new PointF(isLeft ? rect.X + 1 : rect.Right - 1, rect.Bottom - 1),
				new PointF(isLeft ? rect.X + 5 : rect.Right - 5, rect.Bottom - 1),
			});
			gr.DrawLines(bordersPen, new PointF[]
			{
				new PointF(isLeft ? rect.X + 6 : rect.Right - 6, rect.Y),
				new PointF(isLeft ? rect.X + 6 : rect.Right - 6, rect.Y + 2),
				new PointF(isLeft ? rect.X + 2 : rect.Right - 2, rect.Y + 2),
				new PointF(isLeft ? rect.X + 2 : rect.Right - 2, rect.Bottom - 2),
				new PointF(isLeft ? rect.X + 6 : rect.Right - 6, rect.Bottom - 2),
				new PointF(isLeft ? rect.X + 6 : rect.Right - 6, rect.Bottom)
			});
		}

		/// <summary>
		/// Adds a mark at the given price unless it is NaN. A price that is already marked stays
		/// marked once.
		/// </summary>
		internal void 걼(double d)
		{
			if(!double.IsNaN(d))
			{
				markedPrices.Add(d);
			}
		}

		/// <summary>
		/// Removes every mark. Both the column menu entry and the clear-all entry in the submenu
		/// built by 걳 end up here.
		/// </summary>
		internal void 겕()
		{
			markedPrices.Clear();
		}

		/// <summary>
		/// Builds a single entry with a submenu. The first item shows the current mousePrice and
		/// carries it in Tag, so removal acts on the price captured when the menu was built, not on
		/// any later hover. The second item clears all marks and is disabled when there are none.
		/// </summary>
		internal System.Collections.Generic.IEnumerable<NativeMenuItem> 걳()
		{
			var list = new System.Collections.Generic.List<NativeMenuItem>();
			list.Add(new NativeMenuItem
			{
				Text = loc._(j.ll.걭겱(), null, j.ll.걪겉()),
				Items = new System.Collections.Generic.List<NativeMenuItem>
				{
					new NativeMenuItem
					{
						Text = $"{loc._(j.ll.걭걩(), null, j.ll.걪겉())}{j.ll.걭걺()}{mousePrice}{j.ll.겵걇()}",
						Tag = mousePrice,
						Action = ERemoveAtPriceMarked
					},
					new NativeMenuItem
					{
						Text = loc._(j.ll.건걸(), null, j.ll.걪겉()),
						Action = EClearAllMarkedLinesClick,
						Enabled = markedPrices.Count > 0
					}
				}
			});
			return list;
		}

		private void ERemoveAllMarked(NativeMenuItem item)
		{
			겕();
		}

		/// <summary>
		/// This handler is attached to the per-price menu entry, and it removes the tagged price
		/// from the marked set. Nothing changes when the price is not marked.
		/// </summary>
		private void ERemoveAtPriceMarked(NativeMenuItem item)
		{
			// A Tag that is not a boxed double leaves the set unchanged.
			if(item.Tag is double d)
			{
				markedPrices.Remove(d);
			}
		}

		private void EClearAllMarkedLinesClick(NativeMenuItem item)
		{
			겕();
		}
	}
}
