using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace 걼
{
    /// <summary>
    /// Base for the cursor info panels. Draw(graphics, chart, rows) runs filtering, then sizing, then
    /// the background, then the rows in order, and subclasses override each step.
    /// </summary>
    internal abstract class InfoWindowBase : IInfoWindowComponent, 걼견
    {
        /// <summary>
        /// Сокращение чисел.
        /// </summary>
        private bool abbreviate;

        /// <summary>
        /// Номер бара.
        /// </summary>
        private int barIndex;

        private Rectangle bounds;
        private bool hover;
        private bool shortMode;
        private Font labelFont;
        private Font valueFont;

        /// <summary>
        /// Отступ меток от граница
        /// </summary>
        protected abstract int LABEL_INDENT { get; }
        protected Brush labelBrush;
        protected Brush valueBrush;
        protected Brush backgroundBrush;

        /// <summary>
        /// Выравнивание текста инфопанели.
        /// </summary>
        protected StringFormat stringFormat;

        public bool Abbreviate
        {
            get
            {
                return abbreviate;
            }

            set
            {
                abbreviate = value;
            }
        }

        public int BarIndex
        {
            get
            {
                return barIndex;
            }

            set
            {
                barIndex = value;
            }
        }

        public Rectangle Bounds
        {
            get
            {
                return bounds;
            }

            set
            {
                bounds = value;
            }
        }

        public bool Hover
        {
            get
            {
                return hover;
            }

            set
            {
                hover = value;
            }
        }

        public bool ShortMode
        {
            get
            {
                return shortMode;
            }

            set
            {
                shortMode = value;
            }
        }

        protected int RowHeight
        {
            get
            {
                // 2 pixels of padding above the value font height. For a 13-pixel font each row
                // takes 15 pixels.
                return ValueFont.Height + 2;
            }
        }

        /// <summary>
        /// Установка шрифта.
        /// </summary>
        public virtual Font LabelFont
        {
            get
            {
                return labelFont;
            }

            set
            {
                labelFont = value;
            }
        }

        /// <summary>
        /// Установка шрифта.
        /// </summary>
        public virtual Font ValueFont
        {
            get
            {
                return valueFont;
            }

            set
            {
                valueFont = value;
            }
        }

        public InfoWindowBase()
        {
            // NoWrap with ellipsis trimming keeps every value on one line. Text wider than its
            // clipped rectangle ends in "…" instead of pushing into the next row.
            stringFormat = new StringFormat()
            {
                FormatFlags = StringFormatFlags.NoWrap,
                Trimming = StringTrimming.EllipsisCharacter
            };

            // A virtual call from the constructor: the subclass override runs before the subclass
            // constructor body. Setters it calls, such as the font overrides, must allow for
            // fields not yet assigned.
            this.겅();
        }

        /// <summary>
        /// Построение панели.
        /// </summary>
        /// <param name="graphics">Объект для пересчета.</param>
        /// <param name="chart">Окно чарта.</param>
        /// <param name="rows">Список данных.</param>
        public virtual void Draw(Graphics graphics, ChartWindow chart, List<IInfoWindowMenuItem> rows)
        {
            var visibleRows = this.FilterRows(rows);

            // Bounds must be set before DrawBackground and GetStartPoint, because both read them.
            this.CalculateBounds(graphics, chart, visibleRows);

            this.DrawBackground(graphics, chart);

            var startPoint = this.GetStartPoint(chart);
            var x = startPoint.X;
            var y = startPoint.Y;

            foreach (var row in visibleRows)
            {
                this.DrawRow(graphics, row, ref x, ref y, chart);
            }
        }

        /// <summary>
        /// Построение фона панели.
        /// </summary>
        /// <param name="graphics">Render.</param>
        protected virtual void DrawBackground(Graphics graphics, ChartWindow chart)
        {
        }

        /// <summary>
        /// Рассчёт длины строки с заголовком.
        /// </summary>
        /// <param name="row">Объект для измерения.</param>
        /// <param name="graphics">Render.</param>
        /// <returns>Длина строки.</returns>
        protected virtual int MeasureLabel(IInfoWindowMenuItem row, Graphics graphics)
        {
            // Labels are measured with ValueFont, not LabelFont. This only holds up while both
            // fonts are the same, as in the shown subclasses.
            return (int)graphics.MeasureString(this.GetLabel(row), ValueFont).Width + LABEL_INDENT;
        }

        /// <summary>
        /// Рассчёт длины строки со значением.
        /// </summary>
        /// <param name="row">Объект для измерения.</param>
        /// <param name="graphics">Render.</param>
        /// <returns>Длина строки.</returns>
        protected virtual int MeasureValue(IInfoWindowMenuItem row, Graphics graphics)
        {
            var value = row.GetFormattedValue(BarIndex, Abbreviate);
            // Adds 10 pixels of spacing after each value.
            return (int)graphics.MeasureString(value, ValueFont).Width + 10;
        }

        public virtual void 겅()
        {
        }

        /// <summary>
        /// Возвращает стартовую точку InfoPanel.
        /// </summary>
        /// <param name="chart">Окно чарта.</param>
        /// <returns>Стартовая точка.</returns>
        protected virtual Point GetStartPoint(ChartWindow chart)
        {
            return new Point(Bounds.X + 3, Bounds.Y);
        }

        /// <summary>
        /// Возвращает скорректированный список данных в соответствии с настройками конкретной реализации.
        /// </summary>
        /// <param name="rows">Исходный список данных.</param>
        /// <returns>Скорректированный список данных.</returns>
        protected virtual List<IInfoWindowMenuItem> FilterRows(List<IInfoWindowMenuItem> rows)
        {
            return rows.Where((row) =>
            {
                return row.Visible;
            }).ToList();
        }

        /// <summary>
        /// Проверка прямоугольника данных в пределах видимой области.
        /// </summary>
        /// <param name="rectangle">Тестируемый прямоугольник.</param>
        /// <param name="chart">Объект Chart.</param>
        /// <returns>Возвращаемый прямоугольник.</returns>
        protected static Rectangle ClipToChart(Rectangle rectangle, ChartWindow chart)
        {
            // Only the right edge is clipped. A rectangle past the left, top or bottom edge is
            // returned unchanged.
            if (rectangle.Left >= chart.ClientRectangle.Right)
                return Rectangle.Empty;

            if (rectangle.Right > chart.ClientRectangle.Right)
            {
                rectangle.Width = chart.ClientRectangle.Right - rectangle.Left;
            }

            return rectangle;
        }

        /// <summary>
        /// Рассчёт границ панели.
        /// </summary>
        protected abstract void CalculateBounds(Graphics graphics, ChartWindow chart, List<IInfoWindowMenuItem> rows);

        /// <summary>
        /// Построение строки с данными.
        /// </summary>
        protected abstract void DrawRow(Graphics graphics, IInfoWindowMenuItem row, ref int x, ref int y, ChartWindow chart);

        protected string GetLabel(IInfoWindowMenuItem row)
        {
            if (!ShortMode)
                return row.LocatizedLongLabel;
            // In ShortMode the short label gets a suffix appended, and the long label is used
            // otherwise.
            return row.LocalizedShortLabel + j.ll.걩걙();
        }
    }
}
