/*
 * Shows a comment column for prices. Comments are kept in a LevelNamesCache keyed by symbol. Reset
 * picks the current symbol's set and regroups it with the DOM model, and DrawCell paints a tinted
 * cell with the text. A left click opens an editor plugin whose callback writes the new text back
 * for the clicked price. The whole cache is saved as a hidden settings group, and restoring it
 * calls Reset so the column shows the loaded comments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ScalperInternals;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// The user's comments on prices of the symbol. A click on a row opens an editor for the
    /// comment of that price; the comments are kept per symbol and saved with the settings.
    /// </summary>
    internal class CommentRenderer : DOMRendererBase
    {
        /// <summary>
        /// The name under which the comments group is written and looked up; the getter and the
        /// setter must use the same name.
        /// </summary>
        private const string CommentsSettingName = "Comments";

        private readonly DOMDataModelBase domModel;
        private readonly IRenderingNativeControl nativeControl;
        private readonly LevelNamesCache commentCache = new LevelNamesCache();
        private readonly ColorResource commentBackColor = new ColorResource();
        /// <summary>
        /// Null when the model has no symbol. Drawing then shows nothing and clicks go to the base.
        /// </summary>
        private SymbolLevelNames symbolComments;

        public CommentRenderer(ScalperGeneralSettings generalSettings, DOMDataModelBase domModel, Level2ModelBase model, IRenderingNativeControl nativeControl)
            : base(generalSettings, model)
        {
            this.domModel = domModel;
            this.nativeControl = nativeControl;
        }

        /// <summary>
        /// Takes the comments of the model's current symbol.
        /// </summary>
        public void Reset()
        {
            var symbol = this.model?.Symbol;
            if (symbol == null)
            {
                this.symbolComments = null;
                return;
            }

            // A symbol seen for the first time gets an empty set, which is stored in the cache so
            // later edits to it are kept.
            if (!this.commentCache.CacheBySymbol.TryGetValue(symbol, out var comments))
                this.commentCache.CacheBySymbol[symbol] = comments = new SymbolLevelNames();

            this.symbolComments = comments;
            this.symbolComments.Regroup(this.domModel);
        }

        protected override void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
            // Rows without a comment, or with an empty one, are left untouched.
            if (this.symbolComments == null || !this.symbolComments.TryGetName(item.Price, true, out string comment) || string.IsNullOrEmpty(comment))
                return;

            gr.FillRectangle(this.commentBackColor.Brush, cell);
            this.DrawText(gr, comment, this.textColor.Brush, cell);
        }

        public override bool ProcessMouseClick(ScalperMouseNativeEventArgs e)
        {
            int index;
            double price;
            // Row and price are read together under the model's synchronizer, so both come from
            // one state of the model.
            lock (this.model.ObjectSynchronizer)
            {
                index = this.GetRowIndex(e.Location);
                price = this.GetPrice(e.Location);
            }
            // Clicks outside a price, clicks with any button other than left, clicks with no
            // symbol set, and clicks on the column's resize edge all go to the base.
            if (double.IsNaN(price) || e.Button != TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Left || this.symbolComments == null || this.IsOverResizeZone(e.X))
                return base.ProcessMouseClick(e);

            var cell = this.GetRowRectangle(index);
            // The set is captured locally, so the editor's callback writes into the set that was
            // current at click time even if Reset switches symbol later.
            var comments = this.symbolComments;

            var valueSetting = new SettingItemString(j.ll.거(), j.ll.걁()) { ApplyOnEachInput = true };
            if (comments.TryGetName(price, false, out string oldComment))
                valueSetting.Value = oldComment;

            // The editor opens at the row's screen position, with the cell's width and a height of
            // 30 pixels. Its callback stores the text at the clicked price, turning null into an
            // empty string.
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = j.ll.걳걱(),
                Parameters = new PluginParameters()
                    .Add(j.ll.걉(), valueSetting)
                    .Add(j.ll.겵(), this.nativeControl.PointToScreen(cell.X, cell.Y))
                    .Add(j.ll.겕겥(), new Size(cell.Width, 30))
                    .Add(j.ll.걼겓(), (Action<object>)(text => comments.SetName(price, text?.ToString() ?? string.Empty)))
            });
            return true;
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;
                // The comments are added as a hidden group, so they are saved together with the
                // column's other settings.
                settings.Add(new SettingItemGroup(CommentsSettingName, this.commentCache.Settings) { VisibilityMode = VisibilityMode.Hidden });
                return settings;
            }
            set
            {
                base.Settings = value;
                // Settings without the group, or whose group value is not a list, leave the
                // current comments unchanged.
                if (value?.GetItemByName(CommentsSettingName) is SettingItemGroup group && group.Value is IList<SettingItem> items)
                {
                    this.commentCache.Settings = items;
                    this.Reset();
                }
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // The accent colour at alpha 48 gives a faint tint under the text.
            this.commentBackColor.Color = Color.FromArgb(48, ThemeManager.Instance.CurrentTheme.AccentColor);
        }

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Comment");
        }

        public override void Dispose()
        {
            this.commentCache.Dispose();
            this.commentBackColor.Dispose();
            base.Dispose();
        }
    }
}
