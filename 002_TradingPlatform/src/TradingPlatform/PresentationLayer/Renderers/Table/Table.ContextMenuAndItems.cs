/*
 * Builds the table's shared context menu with group-by, headers, alert-creation and edit-columns
 * entries, and toggles grouping from it. It also exports the visible table to `ExporterData` and
 * offers generic queries and bulk removal over rows, taken under a lock on `rows`. Adding or
 * removing a custom column goes through `RedrawColumns`. That method resizes every row's cell list
 * and `ColumnDefinitions` to the column count, then recomputes indexes, colors, sorting and the
 * header menu and marks the buffer dirty. A timed info label is painted over the table, and nested
 * delegate and parameter types are declared.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding.Extensions;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Exporting;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
	public partial class Table : Renderer, ICustomizable, IColumnDefinitionProvider
	{
		/// <summary>
		/// A new list is built on every get. The group submenu lists only non-custom columns that
		/// allow grouping, and the column matching the current `GroupIndex` is checked.
		/// </summary>
		protected override IEnumerable<NativeMenuItem> CommonMenuItems
		{
			get
			{
				List<NativeMenuItem> ccc = new List<NativeMenuItem>();
				if (AllowGroupContextMenu)
				{
					NativeMenuItem groupCol = new NativeMenuItem { Text = loc._("Group by"), ClickType = NativeMenuClickType.Close };
					groupCol.Items = new List<NativeMenuItem>();
					foreach (TableColumn c in this.columns)
					{
						if (c.IsCustom || !c.AllowGrouping) continue;
						groupCol.Items.Add(new NativeMenuItem
						{
							Text = c.HeaderText,
							IsCheckable = true,
							Checked = this.GroupIndex == c.Index,
							Action = ContextMenu_Group,
							Tag = c.Index
						});
					}

					// The group submenu is dropped when no column qualifies. The headers submenu
					// below is added even if empty.
					if (groupCol.Items.Count > 0)
						ccc.Add(groupCol);
				}
				if (AllowHeaderContextMenu)
				{
					NativeMenuItem groupCol = new NativeMenuItem { Text = loc._("Headers"), ClickType = NativeMenuClickType.Close };
					groupCol.Items = new List<NativeMenuItem>();
					ccc.Add(groupCol);
					// The items from `HeaderContextMenu` are placed in the submenu as the same
					// instances, not copies.
					foreach (var item in HeaderContextMenu.Items)
					{
						groupCol.Items.Add(item);
					}
				}

				if (ShowCreatePanelContextMenu)
					ccc.Add(GetAlertCreationMenuItem());
				if (AllowHeaderContextMenu)
					ccc.Add(new NativeMenuItem { Text = loc._("Edit columns"), ClickType = NativeMenuClickType.Close, Action = ContextMenuStrip_EditClick });

                return ccc;
			}
		}

		/// <summary>
		/// `Tag` holds the column index set when the menu was built. Clicking the checked column
		/// ungroups: with `GroupIndex` 2, clicking column 2 gives -1, while clicking column 3 gives
		/// 3. Rows are then regrouped and all items refreshed.
		/// </summary>
		private void ContextMenu_Group(NativeMenuItem nativeMenuItem)
		{
			int index = (int)nativeMenuItem.Tag;

			if (GroupIndex == index)
			{
				GroupIndex = -1;
			}
			else
			{
				this.GroupIndex = index;
			}

			Regroup();

			UpdateAllItems();
		}

		/// <summary>
		/// Hidden columns are skipped both in the header list and in each row's cells, so exported
		/// cell positions line up with exported columns. Non-hidden but invisible columns are still
		/// exported with their `Visible` flag. Group rows and invisible rows are left out.
		/// </summary>
		public ExporterData GetExpoprterData()
		{
			ExporterData d = new ExporterData();
			foreach (TableColumn c in columns)
			{
				if (c.Hidden)
					continue;

				d.Columns.Add(new ExporterColumn
				{
					Header = c.HeaderText,
					Visible = c.Visible,
					ColumnValueType = ExporterColumn.ConvertTableToCellValueType(c.SortRule)
				});
			}
			foreach (TableRow row in RowsArray)
			{
				if (!row.Visible || row is TableGroupRow)
					continue;

				ExporterRow er = new ExporterRow();
				// This indexes `columns[n]` for every cell, so a row must not have more cells than
				// there are columns; `RefreshAllRowCells` keeps the counts equal.
				for (int n = 0; n < row.cells.Count; n++)
				{
					if (columns[n].Hidden)
						continue;

					var (value, formattedValue) = row.GetCellValue(n);
					er.Cells.Add(new ExporterCell
					{
						Value = value,
						FormattedValue = formattedValue
					});
				}
				d.Rows.Add(er);
			}
			return d;
		}

		/// <summary>
		/// The entry is enabled only when the first selected item has a `CurrentSymbol`. The
		/// submenu of alert and plugin rows is built only in that case.
		/// </summary>
		private NativeMenuItem GetAlertCreationMenuItem()
		{
			var item = SelectedItems.Count > 0 ? SelectedItems.FirstOrDefault() : null;
			NativeMenuItem miCreate = new NativeMenuItem { Text = loc._("Create"), ClickType = NativeMenuClickType.Classic, Enabled = item != null && item.CurrentSymbol != null };
			if (miCreate.Enabled && item != null)
			{
				miCreate.Items = new List<NativeMenuItem>
				{
					this.GetRow("&Price Alert", Strings.PrimaryAlert, item.CurrentSymbol),
					this.GetRow("&TimeFrame Alert", Strings.SecondaryAlert, item.CurrentSymbol),
					this.GetRow("T&iming Alert", Strings.TimerAlert, item.CurrentSymbol),
					this.GetRow("&Volume Alert", Strings.VolumeAlert, item.CurrentSymbol),
					this.GetRow("&Table Alert", Strings.TableAlert, item.CurrentSymbol),
					this.GetRow("&AutoTrading Condition", Strings.AutoTradingConditionsPluginNew, item.CurrentSymbol),
					this.GetRow("&Indicator Alert", Strings.IndicatorAlert, item.CurrentSymbol),
					this.GetRow("&One-Cancels-Another", Strings.OneCancelsAnotherPlugin, item.CurrentSymbol),
				};
			}
			return miCreate;
		}

		/// <summary>
		/// The menu text is localized with the plugin key. The action opens that plugin with the
		/// symbol captured when the menu was built, not the selection at click time.
		/// </summary>
		private NativeMenuItem GetRow(string text, string plugin, Symbol symbol)
		{
			return new NativeMenuItem
			{
				Text = loc._(text, plugin),
				Action = x =>
				{
					Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
					{
						Name = plugin,
						Parameters = new PluginParameters
						{
							{ Strings.Symbol, symbol }
						}
					});
				}
			};
		}

		public List<T> GetSelectedItems<T>(Predicate<T> predicate = null)
		{
			// This returns null when `SelectedItems` is null. `Cast` throws if a `DataObject` is
			// not a `T`.
			return SelectedItems?
				.Select(a => a.DataObject)
				.Cast<T>()
				.Where(predicate != null ? x => predicate(x) : x => true)
				.ToList();
		}

		/// <summary>
		/// Group rows are skipped, and each remaining row's `DataObject` is cast to `T`. The result
		/// is null when `RowsArray` is null.
		/// </summary>
		public List<T> GetItems<T>(Predicate<T> predicate = null)
		{
			lock (rows)
			{
				return RowsArray?
					.Where(a => a is not TableGroupRow)
					.Select(a => a.item.DataObject)
					.Cast<T>()
					.Where(predicate != null ? x => predicate(x) : x => true)
					.ToList();
			}
		}

		/// <summary>
		/// Each `TableRow` itself is cast to `T` for the predicate, so `T` must be a row type.
		/// Group rows are included.
		/// </summary>
		public List<TableRow> GetRows<T>(Predicate<T> predicate = null)
		{
			lock (rows)
			{
				return RowsArray?
					.Where(predicate != null ? a => predicate((T)(object)a) : x => true)
					.ToList();
			}
		}

		/// <summary>
		/// This works like `GetItems` but returns the row's `TableItem` rather than its data
		/// object.
		/// </summary>
		public List<T> GetTableItems<T>(Predicate<T> predicate = null)
		{
			lock (rows)
			{
				return RowsArray
					?.Where(a => a is not TableGroupRow)
					.Select(a => a.item)
					.Cast<T>()
					.Where(predicate != null ? x => predicate(x) : x => true)
					.ToList();
			}
		}

		/// <summary>
		/// A null predicate selects every non-group item. Drawing is suspended during removal and
		/// the buffer is marked dirty afterwards. Exceptions are logged, not rethrown.
		/// </summary>
		public void RemoveTableItems<T>(Predicate<T> predicate) where T : TableItem
		{
			lock (rows)
			{
				try
				{
					if (!rows.Any())
					{
						return;
					}

					// The matches are materialized into an array first, so the loop works on a
					// fixed set while `RemoveItem` runs.
					var items = RowsArray?
						.Where(a => a is not TableGroupRow)
						.Select(a => a.item)
						.Cast<T>()
						.Where(predicate != null ? x => predicate(x) : x => true)
						.ToArray();

					if (!items.Any())
					{
						return;
					}

					this.SuspendDrawing = true;

					foreach (T item in items)
					{
						RemoveItem(item.ItemId);
					}

					this.SuspendDrawing = false;
					this.Buffer.IsDirty = true;
				}
				catch (Exception ex)
				{
					Core.Instance.Loggers.Log(ex);
				}
			}
		}

		public void AddCustomColumn(TableColumnCustom column)
		{
			this.Columns.Add(column);
			this.RedrawColumns();
		}

		public void RemoveCustomColumn(TableColumnCustom column)
		{
			this.Columns.Remove(column);
			this.RedrawColumns();
		}

		/// <summary>
		/// Each row is padded with empty cells or trimmed from the end to the column count. With 5
		/// columns, a row of 3 cells gains 2, and a row of 7 loses its last 2.
		/// </summary>
		private void RefreshAllRowCells()
		{
			var cellsTotal = this.Columns.Count;
			for (int i = 0; i < this.rows.Count; i++)
			{
				var row = this.rows[i];
				if (row.cells.Count < cellsTotal)
				{
					var newCellsCount = cellsTotal - row.cells.Count;
					for (int j = 0; j < newCellsCount; j++)
					{
						row.cells.Add(new TableCell());
					}
				}
				else if (row.cells.Count > cellsTotal)
				{
					var removeCellsCount = row.cells.Count - cellsTotal;
					for (int j = 0; j < removeCellsCount; j++)
					{
						row.cells.RemoveAt(row.cells.Count - 1);
					}
				}
			}
		}

		private void RedrawColumns()
		{
			try
			{
				this.RefreshAllRowCells();
				var columnsTotal = this.Columns.Count;

				// Definitions are extended or trimmed here so that they match the column count.
				if (this.ColumnDefinitions.Length != columnsTotal)
				{
					if (this.ColumnDefinitions.Length > columnsTotal)
					{
						// Trimming keeps the first definitions in order.
						this.ColumnDefinitions = this.ColumnDefinitions.Take(columnsTotal).ToArray();
					}
					else
					{
						var columnDefinitions = new List<TableColumnDefinition>(this.ColumnDefinitions);
						for (int i = this.ColumnDefinitions.Length; i < columnsTotal; i++)
						{
							// Columns beyond the existing definitions are assumed to be custom
							// columns; a failed cast ends up in the empty catch below.
							columnDefinitions.Add(((TableColumnCustom)this.columns[i]).ColumnDefinition);
						}

						this.ColumnDefinitions = columnDefinitions.ToArray();
					}
				}

				this.columns.ForEach(x => x.RecalIndex());
				ColorColumns();
				UpdateSortedColumns();
				UpdateForceUpdateColumns();
				UpdateHeaderContextMenu();
				this.Buffer.IsDirty = true;
				// Column recreation is requested only when `Autosize` is off.
				this.recreateColumns = !Autosize;
			}
			catch { }
		}

		public string InfoLabel
		{
			get => infoLabelText;
			set => infoLabelText = value;
		}

		private void DrawInfoLabel(Graphics gr)
		{
			try
			{
				// The label shows only while the tick counter is positive. Its box sits at
				// (20,30), 20 px high, with the measured text width plus 20 px of padding: 100 px
				// of text gives a 120×20 box.
				if (InfoLabelTickCounter > 0)
				{
					string text = this.InfoLabel;
					int infoLabelRectWidth = (int)gr.MeasureString(text, Font).Width + 20;
					Rectangle infoLabelRect = new Rectangle(20, 30, infoLabelRectWidth, 20);

					gr.FillRectangle(new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor), infoLabelRect);
					gr.DrawString(text, Font, new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor), infoLabelRect, StringFormatCenterCenter);
				}
			}
			catch
			{ }
		}
		private void SetDirty()
		{
			Buffer.IsDirty = true;
		}

		private AlertBase GetNativeSearchAlert()
		{
			// Hotkey subscriptions are refreshed before the search alert is returned.
			this.UpdateHotkeysSubscriptions();
			return searchAlert;
		}

		private void ContextMenuStrip_EditClick(NativeMenuItem menuItem)
		{
			OnSettingsContextMenuClickHanlder?.Invoke();
		}

		/// <summary>
		/// `Up` comes from the constructor argument, and `Processed` starts false for handlers to
		/// set.
		/// </summary>
		public class QuickTableScrollingParams
		{
			public bool Up;
			public bool Processed;
			public QuickTableScrollingParams(bool direction)
			{
				Up = direction;
			}
		}

		public delegate void AmountChangeHandler(string newAmountText, bool hasFilter, string filterStr);
		public delegate void ClickCheckBoxInHeaderHandler(object sender, int columnIndex);
		public delegate void DrawCellHandler(Graphics gr, TableDrawingCellEventArgs ev);
		public delegate string FormatGroupValueHandler(string groupValue);
		public delegate void ItemMouseDoubleClickHandler(TableItem item);
		public delegate NativeCursors ProcessCursorHandler(Table table, Point pt, NativeCursors cur, TableHitTestInfo info);
		public delegate void TablePaintRowHandler(Graphics gr, TableRow row, bool selected);
		public delegate void TableRowHandler(TableRow row);
	}
}
