/*
 * Builds and maintains the grouped row layout of a table renderer, and sets up its drawing
 * resources, theme colours and mouse wiring. Regroup sorts a copy of the rows and inserts a group
 * row before each run of equal group-column text, then swaps the new list and the group dictionary
 * in under the lock on m_TableRows. After that it recomputes group visibility from the children
 * and restores expanded or collapsed states saved by SaveGroupsState. The constructor must run
 * OnThemeChanged before Buffer exists, which is why BGIsDirty checks Buffer for null. Search,
 * EndSearch and the filter alert all go through ApplyAlertFilter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.ScrollBar;

// ReSharper disable VirtualMemberCallInConstructor

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
  public partial class Table : Renderer, IDisposable, ICustomizable, IColumnDefinitionProvider
  {
    /// <summary>
    ///   Перегруппировка и пересортировка
    /// </summary>
    public void Regroup()
    {
      // Any exception is swallowed, but the finally block still marks the buffer dirty, so the
      // table is redrawn even after a failed regroup.
      try
      {
        // clearing
        lock (m_TableRows)
        {
          // Group rows from the previous grouping are taken out of the row list first, so the sort
          // below sees only data rows.
          foreach (KeyValuePair<string, TableGroupRow> kv in m_GroupRows)
            rows.Remove(kv.Value);

          m_GroupRows.Clear();
        }

        // setting default VisibleByGrouping
        bool visibleByGroupingToSet = fGroupIndex == -1;
        // With grouping on, every data row starts hidden by grouping. With grouping off, every row
        // is visible by grouping and no group rows are rebuilt.
        for (int i = 0; i < rows.Count; i++)
          rows[i].VisibleByGrouping = visibleByGroupingToSet;

        // if no grouping
        if (fGroupIndex == -1)
        {
          // The early return still passes through the finally block, so the buffer is marked dirty
          // in this path too.
          Resort();
          return;
        }

        // show grouped column if it was hide
        if (!columns[fGroupIndex].visible)
          FillNewVisibleColumn(fGroupIndex, true);

        // The sort works on a copy, so the live list is not reordered while other code may be
        // reading it; the copy replaces it only at the swap below.
        List<TableRow> groupedRows = new(rows.ToArray());
        groupedRows.Sort(new RowsComparer(this));
        List<TableRow> tableRows = new();
        Dictionary<string, TableGroupRow> tableGroupRows = new();

        string groupValue = null;

        // Int columns are turned into group text through a separate flag, which is why the column
        // type is checked once here, before the loop.
        bool isIntType = ColumnDefinitions[fGroupIndex].ColumnType == TableComparingType.Int;
        for (int i = 0; i < groupedRows.Count; i++)
        {
          TableRow row = groupedRows[i];

          // A null group text becomes the literal name of Strings.Null, so rows with no value
          // still share one group.
          string rowGroupValue = GetGroupValueText(row, isIntType);
          rowGroupValue = rowGroupValue ?? nameof(Strings.Null);

          // Groups come from runs of equal adjacent text in the sorted order. For example, values
          // A, A, B give the sequence: group A, row, row, group B, row.
          if (groupValue != rowGroupValue)
          {
            groupValue = rowGroupValue;
            TableGroupRow tableGroupRow = new(this)
            {
              GroupValue = groupValue
            };
            // The dictionary is keyed by group text. Each group row is placed in the output list
            // directly in front of its first child.
            tableGroupRows[groupValue] = tableGroupRow;
            tableRows.Add(tableGroupRow);
          }

          tableGroupRows[groupValue].ChildRows.Add(row);
          tableRows.Add(row);
        }

        // The row list and group dictionary are replaced together under the same lock used for
        // clearing, so a reader holding that lock never sees one updated without the other.
        lock (m_TableRows)
        {
          this.rows = tableRows;
          m_GroupRows = tableGroupRows;
        }

        // Visibility runs before saved states are applied, so a group with no visible child rows
        // stays hidden whatever state it had.
        ProcessGroupRowsVisibility();
        ChangeGroupRowsStates();
      }
      catch
      {
        // ignored
      }
      finally
      {
        Buffer.IsDirty = true;
      }
    }

    /// <summary>
    ///   Save group states
    /// </summary>
    public void SaveGroupsState()
    {
      // Nothing is saved when there are no groups, so any earlier saved states are kept.
      if (m_GroupRows is not { Count: > 0 })
        return;

      lock (m_TableRows)
      {
        // Saved states are keyed by group text. A value that disappears keeps its entry, so its
        // state is restored if the group comes back later.
        foreach (KeyValuePair<string, TableGroupRow> kv in m_GroupRows)
          groupsState[kv.Value.GroupValue] = kv.Value.Expanded;
      }
    }

    #region ChangeGroupRowsStates

    /// <summary>
    /// Applies saved expand states after a regroup, changing only groups whose current state
    /// differs from the saved one.
    /// </summary>
    private void ChangeGroupRowsStates()
    {
      if (m_GroupRows is { Count: > 0 })
      {
        if (groupsState is { Count: > 0 })
        {
          foreach (KeyValuePair<string, TableGroupRow> kv in m_GroupRows)
          {
            if (groupsState.ContainsKey(kv.Value.GroupValue))
            {
              // Expand and Collapse are called only when the state actually differs, which avoids
              // extra work on groups that already match.
              if (!kv.Value.Expanded && groupsState[kv.Value.GroupValue])
                kv.Value.Expand();
              else if (kv.Value.Expanded && !groupsState[kv.Value.GroupValue])
                kv.Value.Collapse();
            }
            else
            {
              // A group that has no saved entry is expanded only when DefaultGroupRowsVisibility
              // is set; otherwise it is left in its new state.
              if (DefaultGroupRowsVisibility)
                kv.Value.Expand();
            }
          }
        }
        else
        {
          // When nothing has been saved at all, a different flag, DefaultExpandGroupRow, decides
          // whether every group is expanded.
          if (DefaultExpandGroupRow)
            ExpandAll();
        }
      }
    }

    #endregion ChangeGroupRowsStates

    /// <summary>
    ///   Returns group row count
    /// </summary>
    public int GroupRowsCount => m_GroupRows?.Count ?? 0;

    /// <summary>
    /// Static, so one processor is shared by every table instance. It is created and started once,
    /// in the static constructor.
    /// </summary>
    private static readonly ActionBufferedProcessor BufferedProcessorSort;

    static Table()
    {
      BufferedProcessorSort = new ActionBufferedProcessor();
      BufferedProcessorSort.Start();
    }

    /// <summary>
    ///   Hides group rows without visible child rows
    /// </summary>
    public void ProcessGroupRowsVisibility()
    {
      // With grouping off there are no group rows whose visibility needs updating.
      if (fGroupIndex == -1)
        return;

      // Guard flag that turns away a call made while a pass is already running. It is cleared in
      // the finally block, so an exception cannot leave it stuck on.
      if (_processingGroupRowsVisibility)
        return;

      _processingGroupRowsVisibility = true;
      try
      {
        bool changed = false;
        foreach (KeyValuePair<string, TableGroupRow> kv in m_GroupRows)
        {
          // A group row is visible exactly when at least one of its child rows is visible; a group
          // with no children ends up hidden.
          bool hasVisibleChild = kv.Value.ChildRows.Any(row => row.Visible);

          // Once one group has changed, the rest are not compared again, but every group's Visible
          // is still assigned.
          if (!changed)
            changed = kv.Value.Visible != hasVisibleChild;

          kv.Value.Visible = hasVisibleChild;
        }

        // The buffer is invalidated only if some group's visibility actually changed.
        if (changed)
          Buffer.IsDirty = true;
      }
      catch
      {
        // ignored
      }
      finally
      {
        _processingGroupRowsVisibility = false;
      }
    }

    /// <summary>
    /// Colours every double value in the visible columns, passing 0 as the comparison value. Group
    /// rows and non-double cells are skipped.
    /// </summary>
    public void ColorColumns()
    {
      for (int columnIndex = 0; columnIndex < Columns.Count; columnIndex++)
      {
        if (!columns[columnIndex].visible)
          continue;

        for (int i = 0; i < rows.Count; i++)
        {
          TableRow row = rows[i];
          if (row is not TableGroupRow && row.cells[columnIndex].Value is double value)
            row.ColorCells(columnIndex, value, 0d, true);
        }
      }
    }

    /// <summary>
    /// Rebuilds the set of column indices that must be updated every time: the two necessary
    /// columns, the sort column, the group column, every column used by enabled alerts or by the
    /// filter's system conditions, and total columns. An index of -1 means that role is unused.
    /// </summary>
    public void UpdateForceUpdateColumns()
    {
      forceUpdateColumns.Clear();

      if (NecessaryColumn1 != -1)
        forceUpdateColumns.Add(NecessaryColumn1);

      if (NecessaryColumn2 != -1)
        forceUpdateColumns.Add(NecessaryColumn2);

      if (SortIndex != -1)
        forceUpdateColumns.Add(SortIndex);

      if (fGroupIndex != -1)
        forceUpdateColumns.Add(fGroupIndex);

      for (int i = 0; i < alerts.Count; i++)
      {
        if (!alerts[i].Enabled)
          continue;

        // Only enabled alerts count. Their condition groups are walked, and only
        // TableAlertCondition entries name columns.
        var conditionGroups = alerts[i].ConditionGroups;
        for (int groupIndex = 0; groupIndex < conditionGroups.Count; groupIndex++)
        {
          var conditions = conditionGroups[groupIndex].Conditions;
          for (int conditionIndex = 0; conditionIndex < conditions.Count; conditionIndex++)
          {
            if (conditions[conditionIndex] is TableAlertCondition condition)
              AddForceUpdateColumns(condition);
          }
        }
      }

      // Filter system conditions are added whether or not the filter alert is enabled.
      if (filterAlert != null && filterAlert.SystemConditions != null && filterAlert.SystemConditions.Count > 0)
      {
        for (int groupIndex = 0; groupIndex < filterAlert.SystemConditions.Count; groupIndex++)
        {
          var conditions = filterAlert.SystemConditions[groupIndex].Conditions;
          for (int conditionIndex = 0; conditionIndex < conditions.Count; conditionIndex++)
          {
            if (conditions[conditionIndex] is TableAlertCondition condition)
              AddForceUpdateColumns(condition);
          }
        }
      }

      _updateVisibilityColumns.Clear();
      // When totals are shown, each non-hidden column with showTotal is recorded by its Index.
      // Indices not already in the list are then added to forceUpdateColumns.
      if (ShowTotal)
      {
        for (int i = 0; i < Columns.Count; i++)
        {
          if (columns[i].showTotal && !columns[i].Hidden)
            _updateVisibilityColumns.Add(columns[i].Index);
        }

        for (int i = 0; i < _updateVisibilityColumns.Count; i++)
        {
          if (!forceUpdateColumns.Contains(_updateVisibilityColumns[i]))
            forceUpdateColumns.Add(_updateVisibilityColumns[i]);
        }
      }

      // Non-hidden columns coloured against their previous value are collected by Index into a
      // separate list.
      _updateColouringColumns.Clear();
      for (int i = 0; i < Columns.Count; i++)
      {
        if (!columns[i].Hidden && Columns[i].colouringMode == ColouringModes.Previous)
          _updateColouringColumns.Add(columns[i].Index);
      }
    }

    /// <summary>
    /// Adds the condition's first column and, if set, its second column (-1 means none). Each is
    /// added only if it is below the column count and not already present.
    /// </summary>
    private void AddForceUpdateColumns(TableAlertCondition condition)
    {
      int columnIndex = condition.ColumnIndex;
      if (!forceUpdateColumns.Contains(columnIndex) && columnIndex < Columns.Count)
        forceUpdateColumns.Add(columnIndex);

      columnIndex = condition.Column2Index;
      if (columnIndex != -1 && !forceUpdateColumns.Contains(columnIndex) && columnIndex < Columns.Count)
        forceUpdateColumns.Add(columnIndex);
    }

    /// <summary>
    /// Turns firstVisibleRow, which counts only displayed rows, into an index in rows. For example,
    /// with displayed flags [no, yes, yes, no, yes] and firstVisibleRow 2, the displayed rows are
    /// at indices 1, 2 and 4, so the result is 4.
    /// </summary>
    public int GetFirstScrolledRow()
    {
      int visibleIndex = 0;
      int result = 0;
      try
      {
        for (int i = 0; i < rows.Count; i++)
        {
          TableRow row = rows[i];
          // A row counts only if it is visible by grouping, by its own Visible flag and by
          // searching.
          if (row.VisibleByGrouping && row.Visible && row.VisibleBySearching)
          {
            if (visibleIndex == firstVisibleRow)
            {
              result = i;
              break;
            }

            visibleIndex++;
          }
        }
      }
      catch
      {
        // ignored
      }

      // Returns 0 when firstVisibleRow is past the last displayed row or when the loop throws.
      return result;
    }

    /// <summary>
    /// Items collected here for disposal alongside the table.
    /// </summary>
    public List<IDisposable> itemsToDispose = new();
    private Font _generalFont = new Font(Resources.Fonts.FontFamilyName, 10);

    #region Private fields

    /// <summary>
    /// Initial pen and brushes. OnThemeChanged replaces them with theme colours, and the
    /// constructor calls it.
    /// </summary>
    private Pen _tableGridPen = new(Color.FromArgb(0, 86, 108)) { Width = 1 };

    private SolidBrush _tableBrushGridInHeader = new(Color.FromArgb(110, 222, 250));
    private SolidBrush _tableBrushWhite = new(Color.FromArgb(255, 255, 255));
    private SolidBrush _backGroundSolidBrush = new(Color.FromArgb(19, 30, 40));
    private SolidBrush _tableBrushBack = new(Color.FromArgb(28, 38, 47));

    private double _dpiScale = 1.0;

    /// <summary>
    ///   Columns with totals and with value colouring
    /// </summary>
    private readonly List<int> _updateVisibilityColumns = new();
    private readonly List<int> _updateColouringColumns = new();

    /// <summary>
    /// Sizing state; -1 marks a width that has not been computed yet.
    /// </summary>
    private double _autoSizeGrowCoef = 1;
    private int _lineWidth = -1;
    private int _columnsWidth = -1;

    // grouping extensions
    private Dictionary<string, TableGroupRow> m_GroupRows = new();
    /// <summary>
    /// Expanded flag per group text, written by SaveGroupsState and read by ChangeGroupRowsStates.
    /// </summary>
    public Dictionary<string, bool> groupsState = new();

    /// <summary>
    /// Also used in this file as the lock object guarding rows and m_GroupRows.
    /// </summary>
    private Dictionary<string, TableRow> m_TableRows = new();

    /// <summary>
    /// Display order of all rows, including group rows while grouping is on.
    /// </summary>
    private List<TableRow> rows = new();

    private List<TableRow> _rowsCache = new();

    #endregion

    public bool AutoRowHeight = true;

    /// <summary>
    /// -1 means no sort column.
    /// </summary>
    public int sortIndex = -1;

    public bool needResort = true;

    public bool Asc = true;

    public bool GroupAsc = true;

    public bool AllowCollapseGroupRows = true;

    /// <summary>
    ///   movind type for table
    /// </summary>
    private TableMovingType movingType = TableMovingType.None;

    /// <summary>
    ///   last start point mouse
    /// </summary>
    private Point lastMouseDownPoint = Point.Empty;

    /// <summary>
    ///   Active column index
    /// </summary>
    protected int ActiveColumnIndex = -1;

    /// <summary>
    ///   Active row index
    /// </summary>
    protected int ActiveRowIndex = -1;

    /// <summary>
    ///   Table columns list
    /// </summary>
    private readonly List<TableColumn> Columns = new();

    /// <summary>
    ///   sorted columns collection
    /// </summary>
    protected List<TableColumn> sortedColumns = new();

    public bool DrawTableBorder = true;
    public bool DrawGroupRowBorder = true;

    public AlertBaseCollection alerts = new(TableAlert.CreateTableAlert);

    public List<int> forceUpdateColumns = new();

    public int NecessaryColumn1 = -1;
    public int NecessaryColumn2 = -1;

    /// <summary>
    ///   Can user do filtration in table?
    /// </summary>
    public bool AllowFilter = true;

    /// <summary>
    ///   Can users create alerts in table?
    /// </summary>
    public bool AllowAlert = true;

    /// <summary>
    ///   Can user do sorting in table?
    /// </summary>
    public bool AllowSorting = true;

    private bool _columnsResizingAllowed = true;

    /// <summary>
    ///   Can user do resizing of table columns?
    /// </summary>
    public bool AllowColumnsResizing = true;

    /// <summary>
    ///   Can user do reordering of columns?
    /// </summary>
    public bool AllowColumnsReordering = true;

    /// <summary>
    ///   Can we add new columns to overall list. User may restore hided colums or add new if we have this option.
    /// </summary>
    public bool AllowCustomColumn = true;

    /// <summary>
    ///   Allow header context menu
    /// </summary>
    public bool AllowHeaderContextMenu = true;

    /// <summary>
    /// Allow group context menu
    /// </summary>
    public bool AllowGroupContextMenu = true;

    /// <summary>
    ///   Returns lock mark visibility
    /// </summary>
    public bool AllowLockSorting = true;

    public bool AllowAutoSort = true;

    public bool AllowAutoSize = true;

    public bool AllowSeparatorsInHeader = true;

    private bool _allowDragRows = true;

    private bool _allowValueColouring = true;

    private int _minColumnWidth = 19;
    private readonly int _maxScrollOpacity = 3;

    public bool AllowCopyClipboard = true;

    private TableMonitoringNewColumns _monitoringNewColumns = new();

    private TableSelectionType _selectionType = TableSelectionType.Click;

    /// <summary>
    ///   List alert columns
    /// </summary>
    private readonly List<TableColumn> m_AlertColumns = new();

    /// <summary>
    /// Editing information for group row cells, keyed by int.
    /// </summary>
    public Dictionary<int, TableEditingInfo> GroupRowCellsEditingInfo = new();

    private bool _allowCellsEditing = true;

    /// <summary>
    ///   Grouping state controll
    /// </summary>
    public int fGroupIndex = -1;

    /// <summary>
    /// Is grouping allowed
    /// </summary>
    public bool AllowGrouping = true;

    public bool EnableScrollOnMouseWheel = true;

    /// <summary>
    /// Order matters here: OnThemeChanged runs before Buffer is created, and BGIsDirty tolerates
    /// that. The selected colours are then set again, so SelectedForeColor ends up as
    /// AccentTextColor rather than the value OnThemeChanged set.
    /// </summary>
    public Table(IRenderingNativeControl native, IClipboardManager clipboardManager) : base(native)
    {
      hoverEffectDelays = new List<string>();

      DisposeItemOnRemove = true;
      clipboardManager = clipboardManager;
      AddMouseActions(native);
      _scrollPanelAnimation = new ScrollAnimationRenderer(SetDirty);

      ShowGrid = TableGridType.Horizontal;
      stringFormatTop = new StringFormat
      {
        LineAlignment = StringAlignment.Center,
        Alignment = StringAlignment.Near,
        FormatFlags = StringFormatFlags.NoWrap,
        Trimming = StringTrimming.EllipsisCharacter
      };

      StringFormatTopHeader = new StringFormat
      {
        LineAlignment = StringAlignment.Center,
        Alignment = StringAlignment.Center,
        FormatFlags = StringFormatFlags.NoWrap,
        Trimming = StringTrimming.EllipsisCharacter
      };

      StringFormatBottomHeader = new StringFormat
      {
        LineAlignment = StringAlignment.Center,
        Alignment = StringAlignment.Far,
        FormatFlags = StringFormatFlags.NoWrap,
        Trimming = StringTrimming.EllipsisCharacter
      };


      Font = Resources.Fonts.TableDefault;

      // The glyph font uses the icon family at the same size as the table font, so icons line up
      // with the text.
      GlyphsFont = new Font(Resources.Fonts.IconsFont9.FontFamily, Font.Size);

      HeaderContextMenu = new NativeContextMenu(Array.Empty<NativeMenuItem>())
      {
        MenuType = ContextMenuType.Text

      };

      OnThemeChanged();

      // The buffer redraws through 걼 on a low-priority thread, so drawing may
      // happen off the caller's thread.
      Buffer = new BufferedGraphic(걼, Refresh, native.DisposeImage, native.IsDisplayed, BufferedGraphicRequiredThreadType.LowPriority);

      SelectedForeColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
      SelectedBackColor = ThemeManager.Instance.CurrentTheme.AccentColor;

      // The filter alert is created before the search alert, and both live in the alerts
      // collection.
      CreateFilterIfNotExists();
      AddSearchAlert();
      alerts.CreateNewSearchAlert = GetNativeSearchAlert;
    }

    /// <summary>
    /// Creates the filter alert and adds it to the alert list. It is called from the constructor.
    /// </summary>
    private void CreateFilterIfNotExists()
    {
      filterAlert = CreateFilter();
      alerts.alerts.Add(filterAlert);
    }

    /// <summary>
    /// Replaces any earlier search conditions with one SearchCondition for the key, then enables
    /// the search alert and reapplies filtering.
    /// </summary>
    public void Search(string key)
    {
      searchAlert.SetConditionsPlain(new List<ConditionBase>()
      {
        new SearchCondition(key)
      }, false);
      searchAlert.Enabled = true;
      ApplyAlertFilter();
    }

    public void EndSearch()
    {
      // Each row in rows is made visible by searching before filtering is reapplied, so rows
      // hidden by the last search come back.
      searchAlert.ConditionGroups.Clear();
      foreach (TableRow row in rows)
        row.VisibleBySearching = true;

      searchAlert.Enabled = false;
      ApplyAlertFilter();
    }

    private TableAlert CreateFilter()
    {
      // The filter starts disabled. Its name and id are both the literal name of
      // TableResources.Filter.
      TableAlert tableAlert = new()
      {
        FilterAlert = true,
        Enabled = false,
        Name = nameof(TableResources.Filter),
        UniqueId = nameof(TableResources.Filter)
      };

      // Matching rows are hidden through a HidingAction attached to the filter alert.
      HidingAction action = new(tableAlert);
      tableAlert.AddAction(action);

      return tableAlert;
    }

    /// <summary>
    /// Same storage as TableBackColor; setting either changes both.
    /// </summary>
    public virtual Color BackColor
    {
      get => TableBackColor;
      set => TableBackColor = value;
    }

    public override void OnThemeChanged()
    {
      base.OnThemeChanged();
      BackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

      // New brushes and a new pen are created on every theme change, replacing the current ones.
      _tableBrushTextColor = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
      TableBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
      RowBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
      GridColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
      HeaderGridColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
      HeaderBackColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
      TotalBackColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
      TextColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
      TotalForeColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
      HeaderTextColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
      SelectedForeColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
      SelectedBackColor = ThemeManager.Instance.CurrentTheme.AccentColor;
      AlternatingRowBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
      AlternatingRowForeColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
      _tableBrushGridInHeader = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
      _tableBrushWhite = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
      _backGroundSolidBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
      // The corner between the two scrollbars, painted while the horizontal one shows.
      EmptySpaceBackground = _backGroundSolidBrush;
      _tableBrushBack = new SolidBrush(ThemeManager.Instance.CurrentTheme.MiddleBackColor);
      _tableGridPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);

      foreach (TableColumn column in Columns)
      {
        // Value-change colouring: backgrounds are cleared and foregrounds take the theme's sell
        // colour for a fall and buy colour for a rise.
        column.ValueDownBackColor = Color.Empty;
        column.ValueUpBackColor = Color.Empty;
        column.ValueDownForeColor = ThemeManager.Instance.CurrentTheme.SellColor;
        column.ValueUpForeColor = ThemeManager.Instance.CurrentTheme.BuyColor;
      }

      defaultButtonStyle = new TableButtonItemStyle
      {
        BackGroundColorNormal = ThemeManager.Instance.CurrentTheme.PrimaryBackColor,
        BackGroundColorHover = ThemeManager.Instance.CurrentTheme.PrimaryBackColor,
        BackGroundColorDisabled = ThemeManager.Instance.CurrentTheme.MiddleBackColor,
        BorderColorNormal = ThemeManager.Instance.CurrentTheme.PrimaryBackColor,
        BorderColorHover = ThemeManager.Instance.CurrentTheme.SecondaryTextColor,
        BorderColorDisabled = ThemeManager.Instance.CurrentTheme.MiddleBackColor,
        FontNormal = ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
        FontHovered = ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
        FontDisabled = ThemeManager.Instance.CurrentTheme.SecondaryTextColor,

        SelectedBackGroundColorNormal = ThemeManager.Instance.CurrentTheme.AccentColor,
        SelectedBackGroundColorHover = ThemeManager.Instance.CurrentTheme.AccentColor,
        SelectedBackGroundColorDisabled = ThemeManager.Instance.CurrentTheme.AccentColor,
        SelectedBorderColorNormal = ThemeManager.Instance.CurrentTheme.AccentHoverColor,
        SelectedBorderColorHover = ThemeManager.Instance.CurrentTheme.ContextMenuTextColor,
        SelectedBorderColorDisabled = ThemeManager.Instance.CurrentTheme.AccentHoverColor,
        SelectedFontNormal = ThemeManager.Instance.CurrentTheme.ContextMenuTextColor,
        SelectedFontHovered = ThemeManager.Instance.CurrentTheme.ContextMenuTextColor,
        SelectedFontDisabled = ThemeManager.Instance.CurrentTheme.AccentHoverColor
      };

      buyButtonStyle = new TableButtonItemStyle
      {
        BackGroundColorNormal = ThemeManager.Instance.CurrentTheme.BuyColor,
        BackGroundColorHover = ThemeManager.Instance.CurrentTheme.BuyColorHover,
        BackGroundColorDisabled = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        BorderColorNormal = ThemeManager.Instance.CurrentTheme.BuyColor,
        BorderColorHover = ThemeManager.Instance.CurrentTheme.BuyColorHover,
        BorderColorDisabled = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        FontNormal = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        FontHovered = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        FontDisabled = ThemeManager.Instance.CurrentTheme.PrimaryBackColor,
        SelectedBackGroundColorNormal = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.BuyColor),
        SelectedBackGroundColorHover = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.BuyColorHover),
        SelectedBackGroundColorDisabled = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.SecondaryBackColor),
        SelectedBorderColorNormal = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.BuyColor),
        SelectedBorderColorHover = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.BuyColorHover),
        SelectedBorderColorDisabled = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.SecondaryBackColor),
        SelectedFontNormal = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        SelectedFontHovered = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        SelectedFontDisabled = ThemeManager.Instance.CurrentTheme.PrimaryBackColor
      };

      sellButtonStyle = new TableButtonItemStyle
      {
        BackGroundColorNormal = ThemeManager.Instance.CurrentTheme.SellColor,
        BackGroundColorHover = ThemeManager.Instance.CurrentTheme.SellColorHover,
        BackGroundColorDisabled = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        BorderColorNormal = ThemeManager.Instance.CurrentTheme.SellColor,
        BorderColorHover = ThemeManager.Instance.CurrentTheme.SellColorHover,
        BorderColorDisabled = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        FontNormal = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        FontHovered = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        FontDisabled = ThemeManager.Instance.CurrentTheme.PrimaryBackColor,
        SelectedBackGroundColorNormal = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.SellColor),
        SelectedBackGroundColorHover = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.SellColorHover),
        SelectedBackGroundColorDisabled = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.SecondaryBackColor),
        SelectedBorderColorNormal = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.SellColor),
        SelectedBorderColorHover = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.SellColorHover),
        SelectedBorderColorDisabled = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.SecondaryBackColor),
        SelectedFontNormal = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        SelectedFontHovered = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        SelectedFontDisabled = ThemeManager.Instance.CurrentTheme.PrimaryBackColor
      };

      warningButtonStyle = new TableButtonItemStyle
      {
        BackGroundColorNormal = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.WarningColor),
        BackGroundColorHover = ThemeManager.Instance.CurrentTheme.WarningColor,
        BackGroundColorDisabled = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        BorderColorNormal = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.WarningColor),
        BorderColorHover = ThemeManager.Instance.CurrentTheme.WarningColor,
        BorderColorDisabled = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        FontNormal = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        FontHovered = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        FontDisabled = ThemeManager.Instance.CurrentTheme.PrimaryBackColor,
        SelectedBackGroundColorNormal = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.WarningColor),
        SelectedBackGroundColorHover = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.WarningColor),
        SelectedBackGroundColorDisabled = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.SecondaryBackColor),
        SelectedBorderColorNormal = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.WarningColor),
        SelectedBorderColorHover = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.WarningColor),
        SelectedBorderColorDisabled = Color.FromArgb(125, ThemeManager.Instance.CurrentTheme.SecondaryBackColor),
        SelectedFontNormal = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        SelectedFontHovered = ThemeManager.Instance.CurrentTheme.SecondaryBackColor,
        SelectedFontDisabled = ThemeManager.Instance.CurrentTheme.PrimaryBackColor
      };

      defaultSelectButtonStyle = new TableItemStyle
      {
        FontNormal = ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
        FontHovered = ThemeManager.Instance.CurrentTheme.ActiveTextColor,
        FontDisabled = ThemeManager.Instance.CurrentTheme.SecondaryTextColor,
        SelectedFontNormal = ThemeManager.Instance.CurrentTheme.AccentTextColor,
        SelectedFontHovered = ThemeManager.Instance.CurrentTheme.ContextMenuTextColor,
        SelectedFontDisabled = ThemeManager.Instance.CurrentTheme.ContextMenuTextDisabledColor
      };

      defaultLinkStyle = new TableItemStyle
      {
        FontNormal = ThemeManager.Instance.CurrentTheme.AccentColor,
        FontHovered = ThemeManager.Instance.CurrentTheme.AccentTextColor,
        FontDisabled = ThemeManager.Instance.CurrentTheme.DisabledTextColor,
        SelectedFontNormal = ThemeManager.Instance.CurrentTheme.AccentTextColor,
        SelectedFontHovered = ThemeManager.Instance.CurrentTheme.ActiveTextColor,
        SelectedFontDisabled = ThemeManager.Instance.CurrentTheme.DisabledTextColor
      };

      // Does nothing during construction, because Buffer is still null at that point.
      BGIsDirty();
    }

    public override void OnResize()
    {
      base.OnResize();

      Rectangle bounds = Bounds;

      // A zero-sized control is ignored, so the last known size and the buffer stay as they were.
      if (bounds.Width == 0 || bounds.Height == 0)
        return;

      lastControlWidth = bounds.Width;
      lastControlHeight = bounds.Height;

      try
      {
        //for correct resize semples table
        if (IsEditing)
          EndEdit(true);

        // The buffer is resized only for a positive size, and it is marked dirty after resizing.
        Width = bounds.Width;
        Height = bounds.Height;

        if (Width > 0 && Height > 0)
        {
          Buffer.Resize(Width, Height);
          Buffer.IsDirty = true;
        }

        // The visible-row cache is rebuilt for the new height.
        UpdateVisibleCache();

        if (scrollOffset > 0 && RowsTotalHeight - scrollOffset < Width)
          scrollOffset -= Width - (isVerticalScrollVisible ? ScrollBarWidth : 0) - (RowsTotalHeight - scrollOffset);
      }
      catch
      {
        // ignored
      }
    }

    public void BGIsDirty()
    {
      if (Buffer != null)
        Buffer.IsDirty = true;
    }

    /// <summary>
    /// Returns the buffer's current image; drawing happens in the buffer's own redraw.
    /// </summary>
    public override IntPtr Render() => Buffer.CurrentImage;

    /// <summary>
    ///   Adds mouse action on the nativeControl
    /// </summary>
    /// <param name="nativeControl"></param>
    private void AddMouseActions(IRenderingNativeControl nativeControl)
    {
      // Each native mouse event is forwarded to the table's own handlers.
      nativeControl.MouseDownNative += OnTableMouseDownNative;
      nativeControl.MouseMoveNative += OnTableMouseMoveNative;
      nativeControl.MouseUpNative += OnTableMouseUpNative;
      nativeControl.MouseWheelNative += OnTableMouseWheelNative;
      nativeControl.MouseEnterNative += OnTableMouseEnterNative;
      nativeControl.MouseLeaveNative += OnTableMouseLeaveNative;
    }

    private void OnTableMouseLeaveNative(NativeMouseEventArgs args)
    {
      _scrollPanelAnimation.AnimateScrollHide();
    }

    private void OnTableMouseEnterNative(NativeMouseEventArgs args)
    {
      // Entering the control starts the scroll panel's show animation; leaving starts its hide
      // animation.
      _scrollPanelAnimation.AnimateScrollShow(128);
    }

    private void OnTableMouseWheelNative(NativeMouseEventArgs args)
    {
      OnMouseWheel(args);
    }

    private void OnTableMouseUpNative(NativeMouseEventArgs args)
    {
      OnMouseUp(args);
    }

    private void OnTableMouseMoveNative(NativeMouseEventArgs args)
    {
      OnMouseMove(args);
    }

    private void OnTableMouseDownNative(NativeMouseEventArgs args)
    {
      OnMouseDown(args);
      // External subscribers are notified only after the table has handled the mouse-down itself.
      NativeMouseEventHandler?.Invoke(this, args);
    }

    /// <summary>
    /// Always false.
    /// </summary>
    private bool EditingControlCatchWheel => false;
  }
}
