using System;
using System.Collections.Generic;
using System.Drawing;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// A column of the market depth ladder: the bid side's columns, a separator and the ask side's
    /// columns stand side by side, each drawing one side's levels of the model row by row.
    /// </summary>
    internal abstract class ColumnRenderer : DOMRendererBase
    {
        private readonly List<Action<ColumnWidthChangedEventArgs>> widthChangedHandlers = new List<Action<ColumnWidthChangedEventArgs>>();

        /// <summary>
        /// Side of the book the column shows.
        /// </summary>
        protected readonly ScalperDataItemType dataType;

        protected ColumnRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, ScalperDataItemType dataType)
            : base(generalSettings, model)
        {
            this.dataType = dataType;
            this.IsResizable = true;
            this.WidthRatioChanged += (column, width) =>
            {
                foreach (var handler in this.widthChangedHandlers.ToArray())
                    handler(new ColumnWidthChangedEventArgs(this, width));
            };
        }

        /// <summary>
        /// Position of the column from the left.
        /// </summary>
        public int Order { get; set; }

        public bool IsResizable { get; set; }

        /// <summary>
        /// A fixed-width column keeps its width when the others share the control's width.
        /// </summary>
        public bool IsFixedWidth { get; set; }

        public virtual bool IsSeparator => false;

        protected override bool CanResize => this.IsResizable;

        /// <summary>
        /// Market depth model when the column shows one; its bid and ask lists hold the levels.
        /// </summary>
        protected MDDataModel DataModel => this.model as MDDataModel;

        /// <summary>
        /// Levels of the column's side, best first.
        /// </summary>
        protected List<MDDataItem> SideItems => this.DataModel == null ? null : this.dataType == ScalperDataItemType.Ask ? this.DataModel.AskItems : this.DataModel.BidItems;

        public bool IsOverSplitter(int x) => this.IsOverResizeZone(x);

        public void AddWidthChangedHandler(Action<ColumnWidthChangedEventArgs> handler)
        {
            if (handler != null)
                this.widthChangedHandlers.Add(handler);
        }

        public override void Draw(Graphics gr)
        {
            if (this.DataModel == null)
            {
                base.Draw(gr);
                return;
            }

            if (!this.Visible)
                return;

            // A market depth model lists each side's levels apart; row i shows the i-th level of
            // the column's side, drawn in the colours the model gave the level.
            this.FillBackground(gr);
            this.contentWidth = 0;
            var items = this.SideItems;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var cell = this.GetRowRectangle(i);
                if (cell.Top > this.Rectangle.Bottom)
                    break;

                using (var back = new SolidBrush(item.BackColor))
                    gr.FillRectangle(back, cell);
                if (item.separatorPen != null && this.generalSettings.GridType == GridType.Horizontal)
                    gr.DrawLine(item.separatorPen, cell.X, cell.Bottom - 1, cell.Right, cell.Bottom - 1);
                using (var fore = new SolidBrush(item.FontColor))
                    this.DrawText(gr, this.GetLevelText(item), fore, cell);
            }
        }

        private void FillBackground(Graphics gr)
        {
            if (this.backBrush != null)
                gr.FillRectangle(this.backBrush, this.Rectangle);
        }

        /// <summary>
        /// Text of one level of a market depth model.
        /// </summary>
        protected virtual string GetLevelText(MDDataItem item) => string.Empty;
    }
}
