/*
 * TotalColumnBase adds highlighting options for columns that show a total: a color pair with a
 * checkbox and a threshold for large values, and a second pair and threshold for small values.
 * Subclasses provide TotalText and TotalValue. The options appear in Settings only when
 * AllowTotalFiltration is true, but the setter reads them back whenever they are present. Two
 * relation callbacks enable each threshold editor only while its color pair's checkbox is ticked.
 * CGrid draws separator lines: vertical ones at the right edge of each visible column in Columns,
 * horizontal ones at the top of each row, chosen by Mode. Its color comes from the theme or from
 * settings.
 */
namespace TradingPlatform.PresentationLayer.Plugins.DOM.ColumnsV2
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Renderers;
    using TradingPlatform.PresentationLayer.Renderers.LadderView;
    using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
    using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
    using TradingPlatform.PresentationLayer.Plugins;
    using j;
    using 겱;
    using TradingPlatform.PresentationLayer.Plugins.Model.Columns;
    using TradingPlatform.PresentationLayer.Renderers.Scalper.Controls;

    /// <summary>
    /// Базовый столбец с фильтрацией крупных ордеров.
    /// </summary>
    internal abstract class TotalColumnBase : ScalperColumnBase
    {
        #region Фильтрация крупных ордеров
        #region Фоновые цвета
        /// <summary>
        /// Every set creates a new SolidBrush. The brush fields are internal so drawing code reads
        /// them directly, and they stay null until OnThemeChanged or the Settings setter assigns a
        /// color.
        /// </summary>
        internal Color TotalFilterBackColor
        {
            get { return totalFilterBackColor; }
            private set
            {
                totalFilterBackColor = value;

                TotalFilterBackBrush = new SolidBrush(value);
            }
        }
        private Color totalFilterBackColor;
        internal SolidBrush TotalFilterBackBrush;

        internal Color TotalFilterTextColor
        {
            get { return totalFilterTextColor; }
            private set
            {
                totalFilterTextColor = value;

                TotalFilterTextBrush = new SolidBrush(value);
            }
        }
        private Color totalFilterTextColor;
        internal SolidBrush TotalFilterTextBrush;

        /// <summary>
        /// Фильтровать крупные ордера.
        /// </summary>
        internal bool UseTotalFilter
        {
            get { return useTotalFilter; }
            private set
            {
                useTotalFilter = value;
            }
        }
        private bool useTotalFilter;

        /// <summary>
        /// Пороговое значение для фильтрации.
        /// </summary>
        internal double TotalFilterValue
        {
            get { return totalFilterValue; }
            private set
            {
                totalFilterValue = value;
            }
        }
        private double totalFilterValue;

        /// <summary>
        /// Same pattern as the large-order colors: each set replaces the matching brush.
        /// </summary>
        internal Color TotalFilterLessBackColor
        {
            get { return totalFilterLessBackColor; }
            private set
            {
                totalFilterLessBackColor = value;

                TotalFilterLessBackBrush = new SolidBrush(value);
            }
        }
        private Color totalFilterLessBackColor;
        internal SolidBrush TotalFilterLessBackBrush;

        internal Color TotalFilterLessTextColor
        {
            get { return totalFilterLessTextColor; }
            private set
            {
                totalFilterLessTextColor = value;

                TotalFilterLessTextBrush = new SolidBrush(value);
            }
        }
        private Color totalFilterLessTextColor;
        internal SolidBrush TotalFilterLessTextBrush;

        /// <summary>
        /// Фильтровать меньше допустимых значений.
        /// </summary>
        internal bool UseTotalFilterLess
        {
            get { return useTotalFilterLess; }
            private set
            {
                useTotalFilterLess = value;
            }
        }
        private bool useTotalFilterLess;

        /// <summary>
        /// Пороговое значение для фильтрации.
        /// </summary>
        internal double TotalFilterLessValue
        {
            get { return totalFilterLessValue; }
            private set { totalFilterLessValue = value; }
        }
        private double totalFilterLessValue;
        #endregion
        /// <summary>
        /// Разрешить фильтрацию крупных ордеров на DOM.
        /// </summary>
        public bool AllowTotalFiltration
        {
            get { return allowTotalFiltration; }
            set { allowTotalFiltration = value; }
        }
        private bool allowTotalFiltration;

        // Основной текст для всех столбцов, сюда выводится итоговое значение
        public abstract string TotalText { get; }
        // Итоговое значение
        public abstract double TotalValue { get; }

        // Выравнивание текста в ячейке
        public StringFormat TotalAlignment
        {
            get { return totalAlignment; }
            set { totalAlignment = value; }
        }
        private StringFormat totalAlignment;
        #endregion

        public TotalColumnBase(ScalperGeneralSettings generalSettings, Level2ModelBase dataModel, IModifierKeys modifierKeys) : base(generalSettings, dataModel, modifierKeys)
        {
            // Both thresholds default to 100 with both filters off. The filter settings stay
            // hidden until AllowTotalFiltration is set to true.
            TotalFilterValue = 100;
            TotalFilterLessValue = 100;
            UseTotalFilter = UseTotalFilterLess = false;
            AllowTotalFiltration = false;
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // A theme change overwrites all four filter colors, replacing any colors applied
            // earlier from settings.
            TotalFilterBackColor = ThemeManager.Instance.CurrentTheme.StatusWarningColor;
            TotalFilterTextColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            TotalFilterLessBackColor = ThemeManager.Instance.CurrentTheme.SuccessColor;
            TotalFilterLessTextColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
        }

        public override System.Collections.Generic.IList<SettingItem> Settings
        {
            get
            {
                var result = base.Settings;

                // Фильтровать ордера
                var settingItemGroup = new SettingItemSeparatorGroup(loc._(ll.걪걻(), null, ll.걪겈()), 300);

                if (AllowTotalFiltration)
                {
                    result.Add(new SettingItemPairColor(ll.걪걇(), new PairColor(TotalFilterTextColor, TotalFilterBackColor, loc._(ll.걧(), null, ll.걪겈()), loc._(ll.것(), null, ll.걪겈())), 300) { Text = loc._(ll.걪검(), null, ll.걪겈()), SeparatorGroup = settingItemGroup, WithCheckBox = true, Checked = UseTotalFilter });
                    // The threshold is tied by name to the large-order pair, so
                    // OnTotalFilterRelation enables it only while that pair is checked. Values
                    // below 0 are not allowed.
                    result.Add(new SettingItemDouble(ll.걪걋(), TotalFilterValue, 310) { Text = loc._(ll.겦(), null, ll.걪겈()), SeparatorGroup = settingItemGroup, Minimum = 0d, Relation = new SettingItemRelation(new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<object>> { {  ll.걪걇(), new System.Collections.Generic.List<object>()} }, OnTotalFilterRelation) });

                    result.Add(new SettingItemPairColor(ll.걪겫(), new PairColor(TotalFilterLessTextColor, TotalFilterLessBackColor, loc._(ll.걧(), null, ll.걪겈()), loc._(ll.것(), null, ll.걪겈())), 320) { Text = loc._(ll.걪걠(), null, ll.걪겈()), SeparatorGroup = settingItemGroup, WithCheckBox = true, Checked = UseTotalFilterLess });
                    // Mirrors the large-order threshold, but is tied to the small-order pair and
                    // uses OnTotalFilterLessRelation.
                    result.Add(new SettingItemDouble(ll.걪걧(), TotalFilterLessValue, 330) { Text = loc._(ll.겦(), null, ll.걪겈()), SeparatorGroup = settingItemGroup, Minimum = 0d, Relation = new SettingItemRelation(new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<object>> { { ll.걪겫(), new System.Collections.Generic.List<object>() } }, OnTotalFilterLessRelation) });
                }

                return result;
            }
            set
            {
                base.Settings = value;

                // Wraps the list so items can be looked up by name.
                var settings = new SettingsHolder(value); // Удобный интерфейс

                // Фильтрация.
                if (settings.TryGetValue(ll.걪걇(), out var item) && (item as SettingItemPairColor) is SettingItemPairColor settingItemPairColor && (settingItemPairColor.Value as PairColor) is PairColor pairColor)
                {
                    UseTotalFilter = settingItemPairColor.Checked;
                    TotalFilterTextColor = pairColor.Color1;
                    TotalFilterBackColor = pairColor.Color2;
                }

                // The threshold is applied only when the value is boxed as a double. For example,
                // a boxed int 50 fails the pattern and leaves the threshold at its old value.
                if (settings.TryGetValue(ll.걪걋(), out item) && (item != null ? item.Value : null) is double n)
                    TotalFilterValue = n;

                // Same rules as the large-order pair, applied to the small-order flag and colors.
                if (settings.TryGetValue(ll.걪겫(), out item) && (item as SettingItemPairColor) is SettingItemPairColor settingItemPairColor2 && (settingItemPairColor2.Value as PairColor) is PairColor pairColor2)
                {
                    UseTotalFilterLess = settingItemPairColor2.Checked;
                    TotalFilterLessTextColor = pairColor2.Color1;
                    TotalFilterLessBackColor = pairColor2.Color2;
                }

                if (settings.TryGetValue(ll.걪걧(), out item) && (item != null ? item.Value : null) is double n2)
                    TotalFilterLessValue = n2;
            }
        }
        /// <summary>
        /// Доступность порога фильтрации крупных ордеров.
        /// </summary>
        private bool OnTotalFilterRelation(SettingItemRelationParameters args)
        {
            // Returns true only when the dependent item's Enabled state actually changed. Any
            // other name, a non-pair item, an unchanged state, or a logged exception all return
            // false.
            bool result = false;

            try
            {
                if (args.ChangedItem.Name.Equals(ll.걪걇()))
                {
                    var settingItemPairColor = args.ChangedItem as SettingItemPairColor;
                    if (settingItemPairColor != null)
                    {
                        var checkBoxVal = settingItemPairColor.Checked;
                        // The comparison prevents a change from being reported when the state
                        // already matches the checkbox.
                        if (checkBoxVal != args.DependentItem.Enabled)
                        {
                            args.DependentItem.Enabled = checkBoxVal;
                            result = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            return result;
        }
        /// <summary>
        /// Доступность порога фильтрации малых ордеров.
        /// </summary>
        private bool OnTotalFilterLessRelation(SettingItemRelationParameters args)
        {
            // Same logic as OnTotalFilterRelation, keyed on the small-order pair's name.
            bool result = false;

            try
            {
                if (args.ChangedItem.Name.Equals(ll.걪겫()))
                {
                    var settingItemPairColor = args.ChangedItem as SettingItemPairColor;
                    if (settingItemPairColor != null)
                    {
                        var checkBoxVal = settingItemPairColor.Checked;
                        if (checkBoxVal != args.DependentItem.Enabled)
                        {
                            args.DependentItem.Enabled = checkBoxVal;
                            result = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            return result;
        }
    }

    /// <summary>
    /// Класс визуального отображения сетки DOM.
    /// </summary>
    internal class CGrid : global::TradingPlatform.PresentationLayer.Renderers.Scalper.RendererObjects.Level2RendererBase
    {
        private Color GridColor
        {
            get { return gridColor; }
            set
            {
                gridColor = value;

                // The pen is rebuilt on each set and stays null until OnThemeChanged or the
                // Settings setter assigns a color.
                gridPen = new Pen(gridColor, PenWidth);
            }
        }
        private Color gridColor;

        private Pen gridPen;

        private const int PenWidth = 1;

        /// <summary>
        /// Столбцы для заливки.
        /// </summary>
        public System.Collections.Generic.List<ScalperColumnBase> Columns = new System.Collections.Generic.List<ScalperColumnBase>();

        /// <summary>
        /// Both line directions are drawn until settings choose otherwise.
        /// </summary>
        public GridLinesMode Mode = GridLinesMode.Both;

        public CGrid(Level2ModelBase dataModel) : base(dataModel)
        {
        }

        /// <summary>
        /// Рисование
        /// </summary>
        public override void Draw(Graphics gr)
        {
            // The base is drawn first, so the lines paint over it.
            base.Draw(gr);

            // Вертикальная разделительная сетка для колонок
            if (Mode == GridLinesMode.Vertical || Mode == GridLinesMode.Both)
            {
                for (var i = 0; i < Columns.Count; i++)
                {
                    var column = Columns[i];
                    if (column.Visible)
                    {
                        // One line spans the full grid height at each visible column's right edge.
                        // For example, a column whose right edge is 120 gets a line at x = 120
                        // from Rectangle.Top to Rectangle.Bottom.
                        gr.DrawLine(gridPen, column.Rectangle.Right, Rectangle.Top, column.Rectangle.Right, Rectangle.Bottom);
                    }
                }
            }

            // Горизонтальная разделительная сетка для строк
            if (Mode == GridLinesMode.Horizontal || Mode == GridLinesMode.Both) // Горизонтальная сетка
            {
                // One line is drawn at the top of each row. For example, 3 rows of 20 px give
                // lines at Y, Y+20 and Y+40; no line is drawn below the last row.
                for (var i = 0; i < level2Model.ItemsCount; i++)
                {
                    var y = Rectangle.Y + i * level2Model.Tick_HeightPixel;
                    gr.DrawLine(gridPen, Rectangle.Left, y, Rectangle.Right, y);
                }
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // A theme change resets the grid color, replacing any color taken from settings.
            GridColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
        }

        #region Локализация
        public override IList<SettingItem> Settings
        {
            get
            {
                var result = base.Settings;

                result.Add(new SettingItemColor(ll.겵걣(), GridColor, 30) { Text = loc._(ll.겵겻(), null, ll.겵걝()) });

                var selectorItems = new System.Collections.Generic.List<SelectItem>();
                // The selector lists every GridLinesMode value, storing each value as an int.
                foreach (GridLinesMode itemValue in Enum.GetValues(typeof(GridLinesMode)))
                    selectorItems.Add(new SelectItem(itemValue.GetDescription(), (int)itemValue) { Text = loc._(itemValue.GetDescription(), null, ll.겵걝()) });

                // The current Mode is preselected by matching its int value.
                result.Add(new SettingItemSelectorLocalized(ll.겵걃(), selectorItems.GetItemByValue((int)Mode), selectorItems) { Text = loc._(ll.겹걌(), null, ll.겵걝()), SortIndex = 20 });

                return result;
            }
            set
            {
                // This column's own values are applied before base.Settings. The direct casts
                // throw InvalidCastException on a value of another type, instead of skipping it as
                // the pattern checks in TotalColumnBase do.
                var settings = new SettingsHolder(value); // Удобный интерфейс

                // Цвет разделительной сетки
                if (settings.TryGetValue(ll.겵걣(), out var item))
                    GridColor = (Color)item.Value;

                if (settings.TryGetValue(ll.겵걃(), out item))
                    Mode = (GridLinesMode)(int)((SelectItem)item.Value).Value;

                base.Settings = value;
            }
        }
        #endregion
    }
}
