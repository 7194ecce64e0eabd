/*
 * Draws the header strip of a scalper ladder and handles mouse input on it. Each visible column in
 * 견겢 gets a header cell with centred text, a grid line on its right edge and, while the column is
 * loading, a dot whose colour alternates on each TickAsync. A left press on a column edge starts a
 * resize, and horizontal movement past 5 pixels starts a drag that moves a column to a new
 * position on release. ProcessMouseDown, ProcessMouseMove and ProcessMouseUp share the resize and
 * drag fields, and Draw reads those fields to paint the dragged ghost and the insertion line. The
 * context menu toggles column visibility and raises ColumnsVisibilitySet.
 */
namespace 걼
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Linq;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.BusinessLayer.Native;
	using TradingPlatform.PresentationLayer.Plugins;
	using TradingPlatform.PresentationLayer.Renderers;
	using TradingPlatform.PresentationLayer.Renderers.LadderView;
	using TradingPlatform.PresentationLayer.Renderers.Scalper;
	using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
	using 걱 = 겱;
	using TradingPlatform.PresentationLayer.Plugins.Model.Columns;

	/// Renders the header.
	internal class 걼걄 : ScalperRendererBase
	{
		/// <summary>
		/// List order is the display order, and a finished drag rewrites each column's Index to
		/// match it.
		/// </summary>
		public List<ScalperColumnBase> 견겢;
		private bool allowSetColumnsVisibility;
		private SolidBrush loadingOnBrush;
		private SolidBrush loadingOffBrush;
		private ColorResource gridColor;
		private Font font;
		/// <summary>
		/// Flipped by TickAsync and used by Draw to pick the on or off brush for the loading dot.
		/// </summary>
		private bool blink;
		private StringFormat textFormat;
		private bool isResizing;
		private bool isDragging;
		private ScalperColumnBase activeColumn;
		/// <summary>
		/// The width and right edge at mouse-down are kept as the base for resizing, so each move
		/// sets the width from the original size rather than adding up small steps.
		/// </summary>
		private int resizeStartWidth;
		private int resizeStartRight;
		private readonly ScalperGeneralSettings generalSettings;
		/// <summary>
		/// Holds column left minus mouse-down X, so the ghost keeps its offset from the cursor:
		/// left 100 and press at 130 give -30, and with the mouse at 200 the ghost starts at 170.
		/// </summary>
		private double dragOffset;
		private Point mouseLocation;
		private Point mouseDownLocation;
		private ScalperColumnBase targetColumn;
		/// <summary>
		/// Invoked after a column is moved by dragging and after a menu item toggles a column's
		/// visibility.
		/// </summary>
		private Action columnsVisibilitySet;

		public bool AllowSetColumnsVisibility
		{
			get => this.allowSetColumnsVisibility;
			set => this.allowSetColumnsVisibility = value;
		}

		private ColorResource GridColor
		{
			get => this.gridColor;
			set => this.gridColor = value;
		}

		private Font Font
		{
			get => this.font;
			set => this.font = value;
		}

		/// <summary>
		/// The columns visibility set.
		/// </summary>
		public event Action ColumnsVisibilitySet
		{
			add => this.columnsVisibilitySet += value;
			remove => this.columnsVisibilitySet -= value;
		}

		/// <summary>
		/// True when the cursor is in the left half of the target column, using integer half-width:
		/// target X 100 and width 60 (Right 160) with the mouse at 120 give 40 &gt; 30, so the
		/// insert goes left. It needs targetColumn to be non-null.
		/// </summary>
		private bool IsLeftInsert => this.targetColumn.Rectangle.Right - this.mouseLocation.X > this.targetColumn.Rectangle.Width / 2;

		/// <inheritdoc/>
		public override IList<SettingItem> Settings
		{
			get
			{
				// The font, colour pair and grid colour items each carry a relation keyed to the
				// name of the visibility item.
				var list = base.Settings;

				var visibleCondition = new SettingItemRelationVisibility(j.ll.걳검(), true);
				var separatorGroup = new SettingItemSeparatorGroup(string.Empty, 25);

				list.Add(new SettingItemBoolean(j.ll.걳검(), this.Visible)
				{
					Text = loc._(j.ll.걳걋(), null, j.ll.걳겫()), SortIndex = 10, SeparatorGroup = separatorGroup
				});
				list.Add(new SettingItemFont(j.ll.걳걠(), this.Font)
				{
					Text = loc._(j.ll.걓(), null, j.ll.걳겫()), Relation = visibleCondition, SortIndex = 15, UseGeneral = true, SeparatorGroup = separatorGroup
				});
				list.Add(new SettingItemPairColor(j.ll.걳걧(), new PairColor(this.ForeColor, this.BackColor, loc._(j.ll.걧(), null, j.ll.걳겫()), loc._(j.ll.것(), null, j.ll.걳겫()))) { Text = loc._(j.ll.걳것(), null, j.ll.걳겫()), Relation = visibleCondition, SortIndex = 20, SeparatorGroup = separatorGroup });
				list.Add(new SettingItemColor(j.ll.걳겳(), this.GridColor.Color)
				{
					Text = loc._(j.ll.걳겶(), null, j.ll.걳겫()), Relation = visibleCondition, SortIndex = 30, SeparatorGroup = separatorGroup
				});

				return list;
			}

			set
			{
				// Only items found in the incoming list are applied, and missing ones leave the
				// current values in place.
				var enabled = value.GetItemByName(j.ll.걳검());
				if (enabled != null)
					this.Visible = (bool)enabled.Value;

				if (value.GetItemByName(j.ll.걳걧()) is SettingItemPairColor color && color.Value is PairColor pairColor)
				{
					this.ForeColor = pairColor.Color1;
					this.BackColor = pairColor.Color2;
				}

				var gridColor = value.GetItemByName(j.ll.걳겳());
				if (gridColor != null)
					this.GridColor.Color = (Color)gridColor.Value;

				var textFont = value.GetItemByName(j.ll.걳걠());
				if (textFont != null)
					this.Font = (Font)textFont.Value;
			}
		}

		public 걼걄(ScalperGeneralSettings generalSettings)
		{
			// GridColor must exist before OnThemeChanged runs, because that method assigns
			// GridColor.Color.
			this.GridColor = new ColorResource();
			this.generalSettings = generalSettings;
			this.견겢 = new List<ScalperColumnBase>();

			// OnThemeChanged sets Font to null, so Draw uses the general settings font until a
			// font setting is applied.
			this.OnThemeChanged();
		}

		/// <inheritdoc/>
		public override void Draw(Graphics gr)
		{
			if (!this.Visible)
				return;

			base.Draw(gr);

			var sm = gr.SmoothingMode;
			var font = this.Font ?? this.generalSettings.MainTextFont;

			try
			{
				// The caller's smoothing mode is restored in the finally block, even if drawing
				// throws.
				gr.SmoothingMode = SmoothingMode.HighQuality;

				foreach (ScalperColumnBase column in this.견겢)
				{
					if (!column.Visible) continue;

					if (column.Rectangle.IsEmpty) continue;

					if (!column.Rectangle.IsEmpty)
					{
						// A header cell takes the column's horizontal span and the header's own
						// vertical span.
						var columnRect = new Rectangle(column.Rectangle.X, this.Rectangle.Y, column.Rectangle.Width, this.Rectangle.Height);
						if (column.IsLoading)
						{
							// A 20x20 square inflated by -6 becomes an 8x8 dot starting at (X+6,
							// Y+7), and the text area then shifts right by 15 pixels.
							var loadingRect = new Rectangle(columnRect.X, columnRect.Y + 1, 20, 20);
							loadingRect.Inflate(-6, -6);
							gr.FillEllipse(this.blink ? this.loadingOnBrush : this.loadingOffBrush, loadingRect);
							columnRect.X += 15;
							columnRect.Width -= 15;
						}

						if (!string.IsNullOrEmpty(column.HeaderText))
							gr.DrawString(column.HeaderText, font, this.foreBrush, columnRect, this.textFormat);

						//Отрисовка разделительной линии между колонками
						gr.DrawLine(this.GridColor.Pen, column.Rectangle.Right, this.Rectangle.Top, column.Rectangle.Right, this.Rectangle.Bottom);
					}
					
					//Отрисовка основной рамки
					gr.DrawLine(this.GridColor.Pen, this.Rectangle.X, this.Rectangle.Y, this.Rectangle.Right, this.Rectangle.Y);
					gr.DrawLine(this.GridColor.Pen, this.Rectangle.X, this.Rectangle.Bottom - 1, this.Rectangle.Right, this.Rectangle.Bottom - 1);


					
					//Отрисовка перетаскивания колонок
					if (this.isDragging && this.activeColumn != null)
					{
						var defaultPen = new Pen(Color.DarkGray)
						{
							DashStyle = DashStyle.Dash
						};

						var accentPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor)
						{
							DashStyle = DashStyle.Dash
						};


						var collectingBrush = new SolidBrush(Color.Black);
						// The ghost is placed at the cursor plus dragOffset and has the active
						// column's width.
						var collectingRect = new Rectangle(this.mouseLocation.X + (int)this.dragOffset, this.Rectangle.Y, this.activeColumn.Rectangle.Width, this.Rectangle.Height - 1);
						gr.FillRectangle(collectingBrush, collectingRect);
						gr.DrawRectangle(this.activeColumn != this.targetColumn ? accentPen : defaultPen, collectingRect);

						if (!string.IsNullOrEmpty(this.activeColumn.HeaderText))
							gr.DrawString(this.activeColumn.HeaderText, font, this.foreBrush, collectingRect, this.textFormat);


						accentPen.Width = 2;

						if (this.targetColumn != null && this.activeColumn != this.targetColumn) //Отрисовка линии вставки
						{
							// The insertion line goes on the left or right edge of the target, and
							// an edge at x 0 is moved to 1.
							var leftRight = this.IsLeftInsert ? this.targetColumn.Rectangle.Left : this.targetColumn.Rectangle.Right;
							if (leftRight == 0) leftRight = 1; //Фикс, для корректной отрисовки

							gr.DrawLine(accentPen, leftRight, this.Rectangle.Bottom, leftRight, this.activeColumn.Rectangle.Height + this.Rectangle.Height);
						}
					}
				}
			}
			finally
			{
				gr.SmoothingMode = sm;
			}
		}

		/// <inheritdoc/>
		public override void OnThemeChanged()
		{
			base.OnThemeChanged();

			this.Font = null;
			// Header text is centred on one line and truncated with an ellipsis when it does not
			// fit.
			this.textFormat = new StringFormat(TradingPlatform.BusinessLayer.Utils.Utils.StringFormatCenterCenter)
			{
				Trimming = StringTrimming.EllipsisCharacter,
				FormatFlags = StringFormatFlags.NoWrap
			};

			this.ForeColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
			this.BackColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
			this.GridColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

			this.loadingOnBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.WarningColor);
			this.loadingOffBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
		}

		/// <inheritdoc/>
		public override bool ProcessMouseDown(ScalperMouseNativeEventArgs e)
		{
			// The press point is stored before any early return, so ProcessMouseMove can measure
			// drag distance from it.
			this.mouseDownLocation = e.Location;

			// Only a left press inside the header is handled here, and none while a resize is
			// already running.
			if (!this.Rectangle.Contains(e.Location) || this.isResizing || e.Button != NativeMouseButtons.Left)
				return base.ProcessMouseDown(e);

			// A double click on a resize edge calls ResizeToContent on that column instead of starting a resize.
			if (e.Clicks > 1)
			{
				var etalonColumn = this.GetResizableColumn(e);
				if (etalonColumn == null)
					return base.ProcessMouseDown(e);

				etalonColumn.ResizeToContent();
				return true;
			}

			// A single press on a resize edge starts the resize and asks for mouse capture, so
			// moves outside the header still arrive.
			this.activeColumn = this.GetResizableColumn(e);
			if (this.activeColumn == null)
				return base.ProcessMouseDown(e);

				this.isResizing = true;
				this.resizeStartWidth = this.activeColumn.Rectangle.Width;
				this.resizeStartRight = this.activeColumn.Rectangle.Right;
				e.NeedMouseCapture = true;

				return true;
		}

		/// <inheritdoc/>
		public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
		{
			if (!this.Rectangle.Contains(e.Location) && !this.isResizing && !this.isDragging)
				return base.ProcessMouseMove(e);

			if (this.isResizing)
			{
				// Positions left of the header are clamped to its left edge. With start width 80
				// and start right 300, the mouse at 320 gives delta 20 and a width of 100.
				var etalonX = e.X;

				if (e.X < this.Rectangle.Left)
					etalonX = this.Rectangle.Left;

				var delta = etalonX - this.resizeStartRight;

				this.activeColumn.ShowResizeColumn(new ScalperColumnResizeHandlerArgs(this.activeColumn, this.resizeStartWidth + delta));

				return true;
			}

			if (!this.isDragging && e.Button == NativeMouseButtons.Left)
			{
				// Dragging starts after more than 5 pixels of horizontal movement. The active
				// column is found at the press X and may be null, in which case Draw skips the
				// ghost and a release only clears state.
				if (Math.Abs(this.mouseDownLocation.X - e.Location.X) > 5)
				{
					this.isDragging = true;
					this.activeColumn = this.GetColumnAt(new Point(this.mouseDownLocation.X, this.Rectangle.Top + 1));
					if (this.activeColumn != null)
						this.dragOffset = this.activeColumn.Rectangle.Left - this.mouseDownLocation.X;

					e.NeedMouseCapture = true;

					return true;
				}
			}

			// During a drag or a plain hover, the cursor and the column under it are recorded for
			// Draw, IsLeftInsert and ProcessMouseUp.
			this.mouseLocation = e.Location;
			this.targetColumn = this.GetColumnAt(new Point(e.Location.X, this.Rectangle.Top + 1));

			return true;
		}

		/// <inheritdoc/>
		public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e)
		{
			// The width is applied through ShowResizeColumn during each move, so ending a resize
			// only clears state.
			if (this.isResizing)
			{
				this.isResizing = false;
				this.activeColumn = null;

				return true;
			}

			if (this.isDragging)
			{
				if (this.activeColumn != null && this.targetColumn != null && this.activeColumn != this.targetColumn)
				{
					// The active column is removed before the target's index is read, so the index
					// refers to the shortened list. For example, dragging A onto the right half of
					// C in [A,B,C,D] gives [B,C,D], C at 1, insert at 2, and the result [B,C,A,D].
					this.견겢.Remove(this.activeColumn);

					var inserIndex = this.견겢.IndexOf(this.targetColumn);
					if (!this.IsLeftInsert)
						inserIndex++;

					this.견겢.Insert(inserIndex, this.activeColumn);

					// Every column's Index is rewritten to match its new list position.
					for (var i = 0; i < this.견겢.Count; i++)
						this.견겢[i].Index = i;

					this.columnsVisibilitySet?.Invoke();
				}

				// Drag state is cleared on every release, including one where no column was moved.
				this.isDragging = false;
				this.activeColumn = null;
				this.targetColumn = null;
				this.mouseDownLocation = Point.Empty;

				return true;
			}

			return base.ProcessMouseUp(e);
		}

		/// <inheritdoc/>
		public override string GetToolTip(Point mouseCoords)
		{
			// Returns the tooltip of the first visible column whose header cell contains the
			// point, or an empty string if none does.
			foreach (ScalperColumnBase column in this.견겢)
			{
				if (!column.Visible) continue;

				if (new Rectangle(column.Rectangle.X, this.Rectangle.Y, column.Rectangle.Width, this.Rectangle.Height).Contains(mouseCoords))
					return column.ToolTip;
			}

			return string.Empty;
		}

		/// <inheritdoc/>
		public override NativeCursors GetCursor(Point location)
		{
			if (!this.Rectangle.Contains(location))
				return base.GetCursor(location);

			if (this.isResizing)
				return NativeCursors.VSplit;

			ScalperColumnBase column = null;
			// The VSplit cursor shows while resizing, or over an edge accepted by
			// CheckResizeCursorState on a resizable column.
			foreach (ScalperColumnBase eachColumn in this.견겢.Where(a => a.AllowResize && !a.ResizeTempDisabled))
			{
				if (!eachColumn.CheckResizeCursorState(location.X)) continue;

				column = eachColumn;
				break;
			}

			if (column != null)
				return NativeCursors.VSplit;

			return base.GetCursor(location);
		}

		/// <inheritdoc/>
		public override IEnumerable<NativeMenuItem> GetMenuItems(NativeMouseEventArgs e)
		{
			// Returns null when visibility management is off or the click is outside the header.
			// Otherwise the clicked column's own menu comes first, followed by a separator.
			if (!this.AllowSetColumnsVisibility) return null;

			if (!this.Rectangle.Contains(e.Location)) return null;

			var result = new List<NativeMenuItem>();

			var currentColumn = this.GetColumnAt(e.Location);
			if (currentColumn != null)
			{
				var columnMenu = currentColumn.GetColumnPopupMenu();
				if (columnMenu != null)
				{
					result.AddRange(columnMenu.ToArray());
					result.Add(new NativeMenuSeparator());
				}
			}

			foreach (ScalperColumnBase column in this.견겢)
			{
				// Each manageable, non-hidden column adds one checkable item, and separator
				// columns become menu separators.
				if (!column.AllowManageVisibility || column.Hidden) continue;

				if (column.IsSeparator)
				{
					result.Add(new NativeMenuSeparator());
					continue;
				}

				NativeMenuItem visibilityItem = new NativeMenuItem
				{
					Text = loc._(column.HeaderText, null, j.ll.걳겫()), IsCheckable = true, Checked = column.Visible, ClickType = NativeMenuClickType.Classic, Action = menuItem =>
					{
						// Unchecking is refused when exactly one visible non-separator column
						// remains, and the check mark is restored.
						if (!menuItem.Checked && this.견겢.Where(a => !a.IsSeparator).Where(a => a.Visible).Count() == 1) //If there is only one column left, do NOT hide it.
						{
							menuItem.Checked = column.Visible;
							return;
						}

						column.Visible = !column.Visible;

						menuItem.Checked = column.Visible;

						this.columnsVisibilitySet?.Invoke();
					}
				};

				result.Add(visibilityItem);
			}

			return result;
		}

		/// <inheritdoc/>
		public override void TickAsync()
		{
			this.blink = !this.blink;
		}
		
		/// <summary>
		/// Each column's rectangle is stretched to the header's height and Y before the hit test.
		/// The first visible match in list order is returned, or null if none matches.
		/// </summary>
		private ScalperColumnBase GetColumnAt(Point point)
		{
			foreach (ScalperColumnBase column in this.견겢)
			{
				var columnRect = column.Rectangle;
				columnRect.Height = this.Rectangle.Height;
				columnRect.Y = this.Rectangle.Y;
				
				if (column.Visible && columnRect.Contains(point))
					return column;
			}
			
			return null;
		}

		/// <summary>
		/// Returns the first visible, resizable, not temporarily disabled column whose
		/// CheckResizeCursorState accepts the pointer X, or null if none does.
		/// </summary>
		private ScalperColumnBase GetResizableColumn(ScalperMouseNativeEventArgs args) => this.견겢.Where(c => c.Visible).Where(c => c.AllowResize).Where(c => !c.ResizeTempDisabled).Where(c => c.CheckResizeCursorState(args.X)).FirstOrDefault();
	}
}
