/*
 * Adds table items as rows, keyed by item id in m_TableRows and ordered in the rows list. AddItem
 * returns the existing row for a known id; otherwise it builds a row, enforces the row limit when
 * ungrouped, then either appends or prepends it, or files it under a group row keyed by the
 * grouping column's formatted text, creating that group if needed. Afterwards it restores the
 * sticky scroll position, marks the buffer dirty unless drawing is suspended, and flags a resort
 * when auto-sorting.
 */
using System;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

public partial class Table : Renderer, IDisposable, ICustomizable, IColumnDefinitionProvider
{
	public TableRow AddItem(TableItem item)
	{
		if (item == null)
		{
			return null;
		}
		count++;
		// A known id keeps its existing row; the incoming item is disposed and that row returned,
		// so callers must not use the item afterwards.
		if (m_TableRows.TryGetValue(item.ItemId, out var tableRow))
		{
			if (!suspendDrawing)
			{
				NeedUpdateInfo = true;
				Buffer.IsDirty = true;
			}
			item.Dispose();
			return tableRow;
		}
		lock (m_TableRows)
		{
			tableRow = new TableRow(item, this);
			try
			{
				CheckColumnVisibility(tableRow, Columns);
			}
			catch
			{ }
			tableRow.FillRowByItem(item);

			// The limit applies only without grouping. For example, with limit 100, 100 rows and
			// AddToEnd true, the first visible row is evicted before the new one is appended.
			if (fGroupIndex == -1 && fRowsLimit > 0)
			{
				if (!tableRow.Visible && RowAddingBehavior == TableRowAddingBehavior.Stream)
				{
					return null;
				}
				int num = UseVisibleRowsForRowsLimit ? GetRowsCount(TableRowType.VisibleByFilter) : rows.Count;
				if (fRowsLimit > 0 && num >= fRowsLimit)
				{
					TableRow row = AddToEnd ? FirstVisibleRow : LastVisibleRow;
					m_TableRows.Remove(row.item.ItemId);
					rows.Remove(row);
					this.걤(row.item.ItemId);
					row.Dispose();
				}
			}
			m_TableRows[item.ItemId] = tableRow;
			if (fGroupIndex == -1)
			{
				if (AddToEnd)
				{
					rows.Add(tableRow);
				}
				else
				{
					rows.Insert(0, tableRow);
				}
			}
			if (fGroupIndex != -1)
			{
				// A null formatted value becomes the empty string, so all such rows share one
				// group.
				string text = tableRow.cells[fGroupIndex].FormattedValue;
				if (text == null)
				{
					text = string.Empty;
				}
				if (m_GroupRows.TryGetValue(text, out var value))
				{
					InsertRowSorted(tableRow, rows.IndexOf(value) + 1);
					value.ChildRows.Add(tableRow);
					tableRow.VisibleByGrouping = value.Expanded;
				}
				else
				{
					value = new TableGroupRow(this)
					{
						GroupValue = text
					};
					m_GroupRows[text] = value;
					if (DefaultExpandGroupRow)
					{
						value.Expand();
					}
					// A new group row is placed by sort order from the top, and its first child
					// goes directly beneath it.
					int num2 = InsertRowSorted(value, 0);
					rows.Insert(num2 + 1, tableRow);
					value.ChildRows.Add(tableRow);
					tableRow.VisibleByGrouping = value.Expanded;
				}
			}
		}

		if (UseSticking && stickItem != null)
		{
			// The stuck row is searched from its last known index onward; if it is not found,
			// sticking is cleared.
			int index = rows.IndexOf(stickItem, stickIndex);
			if (index == -1)
			{
				stickItem = null;
				stickIndex = 0;
			}
			else if (CheckIndex(ref index))
			{
				stickIndex = index;
				firstVisibleRow = index;
			}
		}
		if (!suspendDrawing)
		{
			NeedUpdateInfo = true;
			Buffer.IsDirty = true;
		}
		if (AutoSort && SortIndex != -1)
		{
			needResort = true;
		}
		return tableRow;
	}

	public TableRow FindRow(string itemId)
	{
		m_TableRows.TryGetValue(itemId, out var value);
		return value;
	}

	/// <summary>
	/// Scans from startIndex, treating a negative value as 0, and inserts before the first row that
	/// the comparer orders after the new row, returning the index used.
	/// </summary>
	private int InsertRowSorted(TableRow row, int startIndex)
	{
		if (rows.Count == 0)
		{
			rows.Insert(0, row);
			return 0;
		}
		RowsComparer comparer = new RowsComparer(this);
		int num = 0;
		if (startIndex > 0)
		{
			num = startIndex;
		}
		for (int i = num; i < rows.Count; i++)
		{
			if (comparer.Compare(row, rows[i]) < 0)
			{
				rows.Insert(i, row);
				return i;
			}
		}
		rows.Insert(startIndex, row);
		return startIndex;
	}
}
