/*
 * Draws a per-price comment next to each row of a DOM ladder, outlines the row under the mouse,
 * and on a click opens an editor whose callback stores the typed text for that price. Comments
 * live in a LevelNamesCache that keeps one SymbolLevelNames per symbol. LoadSymbolComments picks
 * the current symbol's set into symbolComments. Draw, ProcessMouseClick and the clear-menu action
 * all work on that set, so LoadSymbolComments must run before Draw or a click, since neither
 * checks it for null. ProcessMouseMove records the hovered price that Draw compares with each
 * row's price.
 */
namespace TradingPlatform.PresentationLayer.Plugins.DOM.ColumnsV2
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Plugins;
    using TradingPlatform.PresentationLayer.Renderers;
    using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
    using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
    using j;
    using 겱;
    using ScalperInternals;
    using TradingPlatform.PresentationLayer.Plugins.Model.Columns;

    /// <summary>
    /// Колонка комментариев
    /// </summary>
    internal class CommentColumn : ScalperColumnBase
    {
        /// <summary>
        /// Used only to convert the clicked row's origin to screen coordinates for placing the
        /// comment editor.
        /// </summary>
        private readonly INativeControl nativeControl;

        /// <summary>
        /// Supplies the pixel-to-price and price-to-pixel conversions for mouse handling and is
        /// passed to Regroup when comments are loaded.
        /// </summary>
        private readonly DOMDataModelBase domModel;

        #region Комментарии
        #region Свойства
        public Color HoverRectColor
        {
            get { return hoverRectColor; }
            set
            {
                hoverRectColor = value;

                // The pen is rebuilt on every set and stays null until this setter first runs.
                // Draw passes it to DrawRectangle whenever a row matches the hovered price.
                hoverRectPen = new Pen(value, HoverRectPenWidth);
            }
        }
        private Color hoverRectColor;
        private const int HoverRectPenWidth = 1;
        private Pen hoverRectPen;

        public Color CommentTextColor
        {
            get { return commentTextColor; }
            set
            {
                // Skips rebuilding the brush when the color has not changed.
                if (commentTextColor == value) return;
                commentTextColor = value;

                // An empty color means no custom color: the null brush makes Draw fall back to the
                // base TextBrush.
                if (value.IsEmpty)
                    commentTextBrush = null;
                else
                    commentTextBrush = new SolidBrush(commentTextColor);
            }
        }
        private Color commentTextColor;
        private Brush commentTextBrush;

        public Color CommentBackColor
        {
            get { return commentBackColor; }
            set
            {
                if (commentBackColor == value) return;
                commentBackColor = value;

                // A null back brush makes Draw skip the fill, so only the comment text is painted.
                if (value.IsEmpty)
                    commentBackBrush = null;
                else
                    commentBackBrush = new SolidBrush(commentBackColor);
            }
        }
        private Color commentBackColor;
        private Brush commentBackBrush;

        /// <summary>
        /// Кэш комментариев.
        /// </summary>
        public LevelNamesCache CommentCache
        {
            get { return commentCache; }
            private set
            {
                commentCache = value;
            }
        }
        /// <summary>
        /// Holds one SymbolLevelNames per symbol through CacheBySymbol and is disposed with the
        /// column.
        /// </summary>
        private LevelNamesCache commentCache;

        /// <summary>
        /// The current symbol's comments, assigned only by LoadSymbolComments and null until then.
        /// </summary>
        private SymbolLevelNames symbolComments;
        #endregion

        public double MouseOnPrice
        {
            get { return mouseOnPrice; }
            private set { mouseOnPrice = value; }
        }
        /// <summary>
        /// Set to double.MinValue when the mouse leaves the column, so no row price matches and
        /// nothing is outlined.
        /// </summary>
        private double mouseOnPrice;
        #endregion
        public CommentColumn(ScalperGeneralSettings generalSettings, DOMDataModelBase indicators, Level2ModelBase dataModel, INativeControl nativeControl) : base(generalSettings, dataModel, nativeControl as IModifierKeys)
        {
            this.nativeControl = nativeControl;
            domModel = indicators;

            ContentAligment = NativeAlignment.Center;
            AllowCustomizeForeColor = false;

            // Created here so Settings and Dispose can use the cache before any symbol has been
            // loaded.
            CommentCache = new LevelNamesCache();
        }
        public override string ColumnId => ll.걪것();
        /// <summary>
        /// Рисование
        /// </summary>
        public override void Draw(Graphics gr)
        {
            // The base content is drawn first, so the fills and comment text paint over it.
            base.Draw(gr);

            if (model == null || !Visible)
                return;

            var font = Font ?? GeneralSettings.MainTextFont;
            var textBrush = commentTextBrush ?? TextBrush;

            // One row tall. Its Y is set per row inside the loop.
            Rectangle centerRectangle = new Rectangle
            {
                X = Rectangle.X,
                Height = model.Tick_HeightPixel,
                Width = Rectangle.Width,
            };

            // Inset by one pixel on each side. For example, a 100 px wide column with 20 px rows
            // gives a 98x18 outline starting at X+1, Y+1.
            Rectangle hoverRectangle = new Rectangle
            {
                X = centerRectangle.X + 1,
                Height = centerRectangle.Height - 2,
                Width = centerRectangle.Width - 2,
            };

            // Shifted only after hoverRectangle has taken its X, so the text gets a 2 px left gap
            // while the outline stays at the inset position.
            centerRectangle.X += 2;

            for (int PriceIndex = 0; PriceIndex < model.Items.Count; PriceIndex++)
            {
                var priceItem = model.Items[PriceIndex];

                // Row i starts at i * row height. For example, with 20 px rows, index 3 starts at
                // Rectangle.Y + 60.
                centerRectangle.Y = Rectangle.Y + PriceIndex * model.Tick_HeightPixel;
                hoverRectangle.Y = centerRectangle.Y + 1;

                // Exact double comparison: only a row whose price equals the stored hovered value
                // is outlined.
                if (priceItem.Price == MouseOnPrice)
                {
                    // Подсвечивание под курсором
                    gr.DrawRectangle(hoverRectPen, hoverRectangle);
                }

                string val;

                // Rows without a stored comment draw nothing. Rows with one get the optional fill
                // and then the text in the same rectangle.
                if (symbolComments.TryGetName(priceItem.Price, true, out val))
                {
                    if (commentBackBrush != null)
                    {
                        gr.FillRectangle(commentBackBrush, centerRectangle); // Заливка комментария
                    }

                    gr.DrawString(val, font, textBrush, centerRectangle, contentFormat);
                }
            }
        }
        public override void Localize()
        {
            base.Localize();

            HeaderText = loc._(ll.걪것(), null, ll.걪겳()); // Комментарии
        }
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // Emptying both colors nulls their brushes, so after a theme change the text uses
            // TextBrush and no fill is drawn until settings supply colors again.
            CommentTextColor = Color.Empty;
            CommentBackColor = Color.Empty;
            HoverRectColor = ThemeManager.Instance.CurrentTheme.AccentHoverColor; // Подсвечивание строки на которой находится курсор на DOM-таблице
        }
        #region Локализация
        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;

                // The separator group of the first base setting that has one, so the color pair
                // shows in that same group. It is null if no base setting has a group.
                var Thinner = settings?.FirstOrDefault(a => a.SeparatorGroup != null)?.SeparatorGroup;

                // Комментарии
                settings.Add(new SettingItemGroup(ll.걪겶(), CommentCache.Settings));
                // Either color of the pair may be disabled. If it comes back as Color.Empty, the
                // property setters turn it into a null brush.
                settings.Add(new SettingItemPairColor(ll.걪겠(), new PairColor(CommentTextColor, CommentBackColor, loc._(ll.걧(), null, ll.걪겳()), loc._(ll.것(), null, ll.걪겳())), 150) { Text = loc._(ll.걪겓(), null, ll.걪겳()), AllowDisableColor1 = true, AllowDisableColor2 = true, SeparatorGroup = Thinner });

                return settings;
            }
            set
            {
                base.Settings = value;

                // Cache settings are applied only when the group is present and its value is a
                // list of items; otherwise the cache keeps its current settings.
                var currentValue = value.GetItemByName(ll.걪겶()) as SettingItemGroup;
                if (currentValue is SettingItemGroup && (currentValue.Value as System.Collections.Generic.IList<SettingItem>) is System.Collections.Generic.IList<SettingItem> itemGroupSettings)
                    CommentCache.Settings = itemGroupSettings;

                var pairColorItem = value.GetItemByName(ll.걪겠()) as SettingItemPairColor;
                // Color1 drives the comment text and Color2 the comment fill.
                if (pairColorItem != null && (pairColorItem.Value as PairColor) is PairColor pairColor)
                {
                    CommentTextColor = pairColor.Color1;
                    CommentBackColor = pairColor.Color2;
                }
            }
        }
        #endregion
        /// <summary>
        /// Контекстное меню.
        /// </summary>
        public override IEnumerable<NativeMenuItem> GetColumnPopupMenu()
        {
            // The base menu is copied into a list, or an empty list is used if the base returns
            // null.
            var result = base.GetColumnPopupMenu()?.ToList() ?? new List<NativeMenuItem>();

            result.Add(new NativeMenuSeparator());
            // The added item clears every comment of the current symbol through
            // OnCommentMenuClick.
            result.Add(new NativeMenuItem {
                Action = OnCommentMenuClick,
                Text   = loc._(ll.걪겢(), null, ll.걪겳())
            });

            return result;
        }
        /// <summary>
        /// Уничтожить.
        /// </summary>
        public override void Dispose()
        {
            // The cache is disposed before the base cleanup.
            CommentCache?.Dispose();

            base.Dispose();
        }
        /// <summary>
        /// Щелчок мыши: редактирование комментария к цене.
        /// </summary>
        public override bool ProcessMouseClick(TradingPlatform.PresentationLayer.Renderers.LadderView.ScalperMouseNativeEventArgs e)
        {
            // Edges count as inside: a click exactly on Rectangle.Right or Bottom is still
            // handled.
            if (!Visible)
                return false;

            // Мимо столбца
            if (e.X < Rectangle.X || e.X > Rectangle.Right)
                return false;

            // Выше или ниже столбца
            if (e.Y < Rectangle.Top || e.Y > Rectangle.Bottom)
                return false;

            // The price is converted back to a pixel so the editor aligns with the top of the row
            // rather than the click point.
            var Price = domModel.PixelToPrice(Rectangle.Y, e.Y);

            // Строка под курсором
            var hoverRect = new Rectangle(Rectangle.X, domModel.PriceToPixel(Rectangle.Top, Price), Rectangle.Width, model.Tick_HeightPixel);
            // The editor is placed in screen coordinates at the row's top-left corner.
            var locationInSceen = nativeControl.PointToScreen(hoverRect.X, hoverRect.Y);

            // Настройки комментария
            var valueSetting = new SettingItemString(ll.거(), ll.걁()) { ApplyOnEachInput = true };

            // Старый комментарий
            if (symbolComments.TryGetName(Price, false, out string val))
            {
                valueSetting.Value = val;
            }

            // The callback runs later, when the editor reports text. It writes to the captured
            // Price in symbolComments and does nothing while the model has no symbol.
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name       = ll.걳걱(),
                Parameters = new PluginParameters()
                                    .Add(ll.걉(), valueSetting )
                                    .Add(ll.겵(), locationInSceen)
                                    .Add(ll.겕겥(), new Size(hoverRect.Width, 30))
                                    .Add(ll.걼겓(), (Action<object>)(commentText =>
                                    {
                                        if (model.Symbol != null)
                                            symbolComments.SetName(Price, commentText.ToString());
                                    })),
            });

            // The editor is opened first, and then the base click result is returned.
            return base.ProcessMouseClick(e);
        }


        public override bool ProcessMouseMove(TradingPlatform.PresentationLayer.Renderers.LadderView.ScalperMouseNativeEventArgs e)
        {
            // Leaving the column clears the hover state and reports the move as not handled.
            if (!Visible || e.X < Rectangle.X || e.X > Rectangle.Right || e.Y < Rectangle.Top || e.Y > Rectangle.Bottom)
            {
                // Выше или ниже сетки или за границей экрана
                MouseOnPrice = double.MinValue;
                return false;
            }

            // Returns true so the move counts as handled inside the column.
            MouseOnPrice = domModel.PixelToPrice(Rectangle.Y, e.Y);

            return true;
        }
        /// <summary>
        /// Gets or creates the comment set for the model's symbol and makes it current. With no
        /// model or symbol, it returns early and the previous set stays current.
        /// </summary>
        public void LoadSymbolComments()
        {
            if (model?.Symbol == null)
                return;

            SymbolLevelNames commentBySymbol;

            if (!CommentCache.CacheBySymbol.TryGetValue(model.Symbol, out commentBySymbol))
                CommentCache.CacheBySymbol[model.Symbol] = commentBySymbol = new SymbolLevelNames();

            symbolComments = commentBySymbol;

            // Regroup is given the DOM model each time the set is loaded.
            symbolComments.Regroup(domModel);
        }
        private void OnCommentMenuClick(NativeMenuItem obj)
        {
            // The null check makes clearing before any load a no-op.
            symbolComments?.Clear();
        }
    }
}
