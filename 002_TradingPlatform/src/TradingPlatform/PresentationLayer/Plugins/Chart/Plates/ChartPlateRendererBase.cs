/*
 * Draws a row of small labelled plates beside a collapse button, lays them out to fit the space it
 * is given, and turns mouse moves and clicks into hover state, collapse toggling and per-plate
 * button actions. Draw sets each plate's clientRectangle, and OnMouseMove later hit-tests against
 * those rectangles, so hover and click handling follow the last drawn layout. The hovered plate is
 * shared state: Draw shows the toggle, middle and last buttons over it, and their click handlers
 * pass it to virtual hooks that subclasses override. The fonts, pens and brushes that Draw and
 * Dispose use are created only in OnThemeChanged, so it must run before either.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using Color = System.Drawing.Color;

namespace TradingPlatform.PresentationLayer.Plugins.Chart.Plates
{
	internal abstract class ChartPlateRendererBase<TPlate> : IThemeChanged, IDisposable where TPlate : PlateBase
	{
		/// <summary>
		/// Raised by OnMouseClick when the pointer was last over the hidden-count label.
		/// </summary>
		public event Action HiddenCountLabelClicked;

		protected readonly global::TradingPlatform.PresentationLayer.Renderers.Chart.Chart chart;

		/// <summary>
		/// Holds the three buttons drawn over the hovered plate, which InitializeControls adds.
		/// </summary>
		protected readonly PlateControlsManager controlsManager;

		/// <summary>
		/// Fixed pixel width of the hidden-count label; its height follows PlateHeight.
		/// </summary>
		private const int HiddenCountLabelWidth = 55;

		private readonly StringFormat centerFormat;

		private readonly StringFormat leftFormat;

		/// <summary>
		/// Plate under the pointer, set by OnMouseMove and cleared by ClearHover, which also resets
		/// the plate's own Hover flag.
		/// </summary>
		protected TPlate hoveredPlate;

		/// <summary>
		/// Set by Draw when a plate did not fit; OnMouseMove hit-tests the hidden-count label only
		/// while this is true.
		/// </summary>
		private bool hasHiddenPlates;

		private bool isHiddenCountLabelHovered;

		/// <summary>
		/// Its size is set in the constructor, and Draw moves it beside or below the last plate
		/// that fits, or onto the plate it replaces.
		/// </summary>
		private Rectangle hiddenCountLabelRectangle;

		private bool isCollapseButtonHovered;

		private Rectangle collapseButtonRectangle;

		private Font font;

		private Font underlineFont;

		private Pen hiddenCountBackgroundPen;

		private Pen middleBackPen;

		private Pen primaryBackPen;

		private Pen accentPen;

		private Brush primaryTextBrush;

		private Brush activeTextBrush;

		private Brush secondaryTextBrush;

		private Brush accentTextBrush;

		private PlateControl toggleButton;

		private PlateControl middleButton;

		private PlateControl lastButton;

		private int topY;

		private int bottomY;

		private bool isCollapsed;

		private ChartPlateRendererAlignmentMode alignmentMode;

		private List<TPlate> plates;

		protected abstract string CollapseButtonGlyph { get; }

		protected virtual int PlateHeight => 20;

		protected bool IsCollapseButtonHovered
		{
			get
			{
				return isCollapseButtonHovered;
			}
			private set
			{
				isCollapseButtonHovered = value;
			}
		}

		/// <summary>
		/// With BottomY, gives the vertical span of the last Draw: from the top of the collapse
		/// button to the last visible plate or the hidden-count label.
		/// </summary>
		internal int TopY
		{
			get
			{
				return topY;
			}
			private set
			{
				topY = value;
			}
		}

		internal int BottomY
		{
			get
			{
				return bottomY;
			}
			private set
			{
				bottomY = value;
			}
		}

		internal bool IsCollapsed
		{
			get
			{
				return isCollapsed;
			}
			set
			{
				isCollapsed = value;
			}
		}

		internal ChartPlateRendererAlignmentMode AlignmentMode
		{
			get
			{
				return alignmentMode;
			}
			set
			{
				alignmentMode = value;
			}
		}

		internal List<TPlate> Plates
		{
			get
			{
				return plates;
			}
			private set
			{
				plates = value;
			}
		}

		internal bool HasItems => Plates.Count != 0;

		internal bool HasHoveredPlate => hoveredPlate != null;

		/// <summary>
		/// One plate row when collapsed or laid out horizontally, otherwise two rows; with the
		/// default PlateHeight of 20 that is 20 or 40 pixels.
		/// </summary>
		internal int RequiredMinHeight => IsCollapsed || AlignmentMode == ChartPlateRendererAlignmentMode.Horizontal ? PlateHeight : (PlateHeight * 2);

		protected ChartPlateRendererBase(global::TradingPlatform.PresentationLayer.Renderers.Chart.Chart chart)
		{
			this.chart = chart;
			controlsManager = new PlateControlsManager();
			AlignmentMode = ChartPlateRendererAlignmentMode.Vertical;
			IsCollapsed = false;
			// The collapse button is a square one plate high.
			collapseButtonRectangle.Width = PlateHeight;
			collapseButtonRectangle.Height = PlateHeight;
			hiddenCountLabelRectangle.Height = PlateHeight;
			hiddenCountLabelRectangle.Width = HiddenCountLabelWidth;
			centerFormat = new StringFormat
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Center
			};
			leftFormat = new StringFormat
			{
				Alignment = StringAlignment.Near,
				LineAlignment = StringAlignment.Center
			};
			Plates = new List<TPlate>();
			// This is a virtual call from the constructor, so an override runs before the subclass
			// constructor body and must not rely on subclass fields.
			InitializeControls();
		}

		internal virtual void InitializeControls()
		{
			// Buttons are drawn left to right in the order added; the toggle glyph stays empty
			// until Draw sets it from the plate's active state.
			controlsManager.Add(toggleButton = new PlateControl(string.Empty)
			{
				Height = PlateHeight,
				Font = Plugins.Resources.Fonts.IconsFont10
			});
			toggleButton.Clicked += ToggleButton_Clicked;
			controlsManager.Add(middleButton = new PlateControl(PlateStrings.MiddleButtonGlyph())
			{
				Height = PlateHeight,
				Font = Plugins.Resources.Fonts.IconsFont10
			});
			middleButton.Clicked += MiddleButton_Clicked;
			controlsManager.Add(lastButton = new PlateControl(PlateStrings.LastButtonGlyph())
			{
				Height = PlateHeight,
				Font = Plugins.Resources.Fonts.IconsFont10
			});
			lastButton.Clicked += LastButton_Clicked;
		}

		internal void Draw(Graphics graphics, ChartWindow window, int top, int maxRight, int maxBottom, ChartCashItemSeries series, Point point)
		{
			// The collapse button sits 5 pixels right of the window's left padding, and 4 pixels
			// lower in any window that is not the main one.
			collapseButtonRectangle.X = window.PaddingLeft + 5;
			collapseButtonRectangle.Y = (window.IsMainWindow ? top : (top + 4));
			if (IsCollapseButtonHovered)
			{
				graphics.FillRectangle(accentPen.Brush, collapseButtonRectangle);
				graphics.DrawString(IsCollapsed ? PlateStrings.CollapsedHoverGlyph() : PlateStrings.ExpandedHoverGlyph(), Plugins.Resources.Fonts.IconsFont10, primaryTextBrush, collapseButtonRectangle, centerFormat);
			}
			else
			{
				graphics.FillRectangle(middleBackPen.Brush, collapseButtonRectangle);
				graphics.DrawString(CollapseButtonGlyph, Plugins.Resources.Fonts.ChartIconsFont12, primaryTextBrush, collapseButtonRectangle, centerFormat);
			}
			// BottomY starts at the button's bottom and moves down as each visible plate or the
			// hidden-count label is drawn.
			TopY = collapseButtonRectangle.Top;
			BottomY = collapseButtonRectangle.Bottom;
			// Every row starts at the collapse button's right edge, so wrapped rows line up under
			// the first plate.
			int left = collapseButtonRectangle.Right;
			// Active plates are counted even while collapsed, for the active/total label drawn at
			// the end.
			int activeCount = 0;
			for (int i = 0; i < Plates.Count; i++)
			{
				TPlate plate = Plates[i];
				bool isActive = IsPlateActive(plate);
				if (isActive)
				{
					activeCount++;
				}
				if (IsCollapsed)
				{
					continue;
				}
				// Only the first plate is placed here; each later plate gets its rectangle from
				// the previous iteration's look-ahead.
				if (i == 0)
				{
					plate.clientRectangle = new Rectangle(left, collapseButtonRectangle.Y, plate.Width, PlateHeight);
				}
				bool isVisible = true;
				bool hasHidden = false;
				// Look ahead to place the next plate: below this one in vertical mode or when it
				// would pass maxRight, otherwise to its right.
				if (i != Plates.Count - 1)
				{
					TPlate nextPlate = Plates[i + 1];
					int nextX;
					int nextY;
					if (AlignmentMode == ChartPlateRendererAlignmentMode.Vertical || plate.clientRectangle.Right + nextPlate.Width > maxRight)
					{
						nextX = left;
						nextY = plate.clientRectangle.Y + PlateHeight;
					}
					else
					{
						nextX = plate.clientRectangle.Right;
						nextY = plate.clientRectangle.Y;
					}
					Rectangle nextRectangle = new Rectangle(nextX, nextY, nextPlate.Width, PlateHeight);
					// If the next plate would pass maxBottom, it gets an empty rectangle and the
					// label goes where it would start, or just right of this plate in horizontal
					// mode.
					if (maxBottom < nextRectangle.Bottom)
					{
						hasHidden = true;
						nextPlate.clientRectangle = Rectangle.Empty;
						if (AlignmentMode == ChartPlateRendererAlignmentMode.Horizontal)
						{
							hiddenCountLabelRectangle.X = plate.clientRectangle.Right;
							hiddenCountLabelRectangle.Y = plate.clientRectangle.Y;
						}
						else
						{
							hiddenCountLabelRectangle.Location = nextRectangle.Location;
						}
						// If the label itself does not fit, it takes this plate's place and this
						// plate is hidden as well; the first plate is never replaced.
						if (i != 0 && ((AlignmentMode == ChartPlateRendererAlignmentMode.Horizontal && hiddenCountLabelRectangle.Right > maxRight) || (AlignmentMode == ChartPlateRendererAlignmentMode.Vertical && hiddenCountLabelRectangle.Bottom > maxBottom)))
						{
							hiddenCountLabelRectangle.Location = plate.clientRectangle.Location;
							isVisible = false;
							plate.clientRectangle = Rectangle.Empty;
						}
					}
					else
					{
						nextPlate.clientRectangle = nextRectangle;
					}
				}
				if (isVisible)
				{
					DrawPlate(graphics, window, GetPlatePen(plate), GetPlateBrush(plate), plate, series, point);
					if (plate.Hover)
					{
						toggleButton.Glyph = isActive ? PlateStrings.ActiveToggleGlyph() : PlateStrings.InactiveToggleGlyph();
						controlsManager.Draw(graphics, plate.clientRectangle.X, plate.clientRectangle.Y, accentPen.Brush, primaryBackPen.Brush, activeTextBrush);
					}
					BottomY = plate.clientRectangle.Bottom;
				}
				hasHiddenPlates = hasHidden;
				if (hasHiddenPlates)
				{
					graphics.FillRectangle(hiddenCountBackgroundPen.Brush, hiddenCountLabelRectangle);
					// The count covers the plates after this one, plus this one when the label
					// replaced it; with 5 plates stopping at i = 2 it shows 2 if plate 2 is drawn,
					// or 3 if it was replaced.
					graphics.DrawString($"{Plates.Count - i - (isVisible ? 1 : 0)}{PlateStrings.HiddenCountSuffix()}", underlineFont, isHiddenCountLabelHovered ? activeTextBrush : accentTextBrush, hiddenCountLabelRectangle, leftFormat);
					BottomY = hiddenCountLabelRectangle.Bottom;
					break;
				}
			}
			if (!IsCollapsed)
			{
				return;
			}
			// When collapsed, a label right of the collapse button shows active over total plates,
			// 10 pixels wider than its text.
			string text = $"{activeCount}{PlateStrings.CountSeparator()}{Plates.Count}";
			float textWidth = graphics.MeasureString(text, font).Width;
			RectangleF rect = new RectangleF(collapseButtonRectangle.Right, collapseButtonRectangle.Y, textWidth + 10f, PlateHeight);
			graphics.FillRectangle(middleBackPen.Brush, rect);
			graphics.DrawString(text, font, primaryTextBrush, rect, centerFormat);
		}

		internal virtual void DrawPlate(Graphics graphics, ChartWindow window, Pen pen, Brush brush, TPlate plate, ChartCashItemSeries series, Point point)
		{
			// See GetDataIndex for how a null series or an empty point changes the index the plate
			// receives.
			int index = GetDataIndex(window, series, point);
			plate.Draw(graphics, window, pen, brush as SolidBrush, series, index, Rectangle.Empty, point);
		}

		internal void SetPlates(IEnumerable<TPlate> items)
		{
			// The plates are copied into a new list, so adding to or removing from the source
			// collection later does not change them.
			Plates = items.ToList();
		}

		public virtual void OnThemeChanged()
		{
			font = new Font(PlateStrings.FontFamilyName(), 10f, GraphicsUnit.Pixel);
			underlineFont = new Font(PlateStrings.FontFamilyName(), 10f, FontStyle.Underline, GraphicsUnit.Pixel);
			// An alpha of 153 out of 255 makes this background about 60% opaque; the same pen also
			// backs every plate while none is hovered.
			hiddenCountBackgroundPen = new Pen(Color.FromArgb(153, ThemeManager.Instance.CurrentTheme.SecondaryBackColor));
			middleBackPen = new Pen(ThemeManager.Instance.CurrentTheme.MiddleBackColor);
			primaryBackPen = new Pen(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
			accentPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);
			accentTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
			primaryTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
			activeTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.ActiveTextColor);
			secondaryTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
			// Plates that implement IThemeChanged refresh their own resources as well.
			foreach (TPlate plate in Plates)
			{
				(plate as IThemeChanged)?.OnThemeChanged();
			}
		}

		public void Dispose()
		{
			Plates.Clear();
			font.Dispose();
			hiddenCountBackgroundPen.Dispose();
			primaryBackPen.Dispose();
			accentPen.Dispose();
			primaryTextBrush.Dispose();
			activeTextBrush.Dispose();
			secondaryTextBrush.Dispose();
			centerFormat.Dispose();
		}

		internal bool OnMouseMove(ChartMouseNativeEventArgs e)
		{
			if (!HasItems)
			{
				return false;
			}
			// Collapse button hover is tracked even while collapsed, because it is the only live
			// area then.
			IsCollapseButtonHovered = collapseButtonRectangle.Contains(e.Location);
			if (IsCollapsed)
			{
				return false;
			}
			// Hit-tests the rectangles from the last Draw; a plate given Rectangle.Empty contains
			// no point, so it cannot be hovered.
			TPlate plate = Plates.FirstOrDefault((TPlate x) => x.clientRectangle.Contains(e.Location));
			// Moving to another plate, or off all plates, drops the old hover and resets the
			// buttons before a new hover is set.
			if (plate != hoveredPlate)
			{
				ClearHover();
			}
			if (plate != null)
			{
				plate.Hover = true;
				hoveredPlate = plate;
				// Button hover is updated only over a plate, since that is where the buttons are
				// drawn.
				controlsManager.UpdateHover(e);
				isHiddenCountLabelHovered = false;
			}
			else if (hasHiddenPlates)
			{
				isHiddenCountLabelHovered = hiddenCountLabelRectangle.Contains(e.Location);
			}
			// True only over a plate, not over the collapse button or the hidden-count label.
			return plate != null;
		}

		internal bool OnMouseClick(ChartMouseNativeEventArgs e)
		{
			if (!HasItems)
			{
				return false;
			}
			// Checked in priority order: collapse button, hidden-count label, the hovered plate's
			// buttons, then the plate itself if no button took the click; all rely on hover flags
			// from the last OnMouseMove.
			if (IsCollapseButtonHovered)
			{
				IsCollapsed = !IsCollapsed;
				return true;
			}
			if (isHiddenCountLabelHovered)
			{
				RaiseHiddenCountLabelClicked();
				return true;
			}
			if (HasHoveredPlate)
			{
				if (!controlsManager.Click(e))
				{
					OnPlateClicked(hoveredPlate, null);
				}
				return true;
			}
			return false;
		}

		internal void ClearHover()
		{
			if (HasHoveredPlate)
			{
				hoveredPlate.Hover = false;
				hoveredPlate = null;
				controlsManager.ResetHover();
			}
		}

		internal string GetTooltip()
		{
			if (!HasHoveredPlate)
			{
				return null;
			}
			// The middle button has no tooltip, so hovering it returns null.
			if (toggleButton.IsHovered)
			{
				return loc._(PlateStrings.ToggleButtonTooltipKey(), null, PlateStrings.TooltipContext());
			}
			if (lastButton.IsHovered)
			{
				return loc._(PlateStrings.LastButtonTooltipKey(), null, PlateStrings.TooltipContext());
			}
			return null;
		}

		internal NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chartBase)
		{
			// OnMouseMove returns before clearing hover while collapsed, so a hovered plate can
			// remain; the collapsed check keeps the menu from appearing then.
			if (!HasHoveredPlate || IsCollapsed)
			{
				return null;
			}
			return CreateContextMenu(e, chartBase);
		}

		protected virtual NativeContextMenu CreateContextMenu(NativeMouseEventArgs e, ChartBase chartBase)
		{
			return null;
		}

		protected virtual void OnLastButtonClicked(TPlate plate)
		{
		}

		protected virtual void OnToggleButtonClicked(TPlate plate)
		{
		}

		/// <summary>
		/// The base treats every plate as inactive, so without an override the collapsed label
		/// reads 0 over the total and plates use the secondary text brush.
		/// </summary>
		protected virtual bool IsPlateActive(TPlate plate)
		{
			return false;
		}

		protected virtual void OnMiddleButtonClicked(TPlate plate)
		{
		}

		protected virtual void OnPlateClicked(TPlate plate, object parameter = null)
		{
		}

		protected void RaiseHiddenCountLabelClicked()
		{
			HiddenCountLabelClicked?.Invoke();
		}

		private int GetDataIndex(ChartWindow window, ChartCashItemSeries series, Point point)
		{
			if (series == null)
			{
				return -1;
			}
			if (point == Point.Empty)
			{
				// With no pointer position the latest bar is used; 100 historical items give index
				// 99.
				return series.CashItem.historicalData.Count - 1;
			}
			// Pixel X is converted to data X, then to a bar index, which is cut to an int before
			// the series looks up the exact index for that bar.
			long dataX = (long)window.PointsConverter.GetDataX(point.X);
			double barIndex = window.PointsConverter.GetBarIndex(dataX);
			return series.GetIndex((int)barIndex, ChartCashItemSeriesGetIndexType.Exactly);
		}

		private Pen GetPlatePen(TPlate plate)
		{
			// With no hovered plate every plate uses the translucent pen; once one is hovered it
			// gets the primary pen and the rest get the middle pen.
			if (!HasHoveredPlate)
			{
				return hiddenCountBackgroundPen;
			}
			if (!plate.Hover)
			{
				return middleBackPen;
			}
			return primaryBackPen;
		}

		private Brush GetPlateBrush(TPlate plate)
		{
			// Hover wins over active state, and active plates get the primary text brush while
			// inactive ones get the secondary brush.
			if (!plate.Hover)
			{
				if (!IsPlateActive(plate))
				{
					return secondaryTextBrush;
				}
				return primaryTextBrush;
			}
			return activeTextBrush;
		}

		private void ToggleButton_Clicked()
		{
			// The buttons are drawn only over the hovered plate, so that plate is the one they act
			// on.
			OnToggleButtonClicked(hoveredPlate);
		}

		private void MiddleButton_Clicked()
		{
			OnMiddleButtonClicked(hoveredPlate);
		}

		private void LastButton_Clicked()
		{
			OnLastButtonClicked(hoveredPlate);
		}
	}
}
