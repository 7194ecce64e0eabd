/*
 * Shows a market depth ladder: bid columns on the left, a fixed separator, then ask columns in
 * mirror order, with a header, grid, totals row, scroll bar and an optional position panel. Column
 * widths are stored as ratios of the control width. LayoutRenderers turns them into pixel
 * rectangles. Resizing and visibility changes first rewrite the ratios and then re-run layout. The
 * position panel is not in Renderers, so drawing, localizing, timer refresh, mouse-down, settings
 * and disposal are forwarded to it by hand. InitRenderers reads dataModel, so InitDataModel must
 * have run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Renderers.PositionIfoRenderer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.PresentationLayer.Plugins.Scalper;
using ScalperLayout;
using CursorsNative = TradingPlatform.PresentationLayer.Plugins.NativeCursors;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    public class MarketDepthControl : ScalperControlBase
    {
        /// <summary>
        /// Lower bound for a dragged column width. A column already narrower than this is only held
        /// at its current width.
        /// </summary>
        private const int MinColumnWidth = 20;
        private const int PositionInfoHeight = 34;
        /// <summary>
        /// 24 pixels.
        /// </summary>
        private const int HeaderHeight = 2 * 12;

        private ColumnsHeaderRenderer headerRenderer;
        private PositionInfoRenderer positionInfoRenderer;
        private GridRenderer gridRenderer;

        private TotalsRenderer totalsRenderer;

        private InfoColumnRenderer askInfoColumn;
        private PriceColumnRenderer askPriceColumn;
        private SizeColumnRenderer askSizeColumn;
        private DetailColumnRenderer askDetailColumn;
        private VolumeColumnRenderer askVolumeColumn;
        private EdgeColumnRenderer askEdgeColumn;
        private InfoColumnRenderer bidInfoColumn;
        private PriceColumnRenderer bidPriceColumn;
        private SizeColumnRenderer bidSizeColumn;
        private DetailColumnRenderer bidDetailColumn;
        private VolumeColumnRenderer bidVolumeColumn;
        private EdgeColumnRenderer bidEdgeColumn;
        private SeparatorColumnRenderer separatorColumn;
        private TopBarRenderer topBarRenderer;

        /// <summary>
        /// Column renderers in left-to-right layout order. Each one's Order field matches its index
        /// after Populate sorts the list.
        /// </summary>
        private readonly List<ColumnRenderer> columns;

        private ScalperScrollBarRenderer scrollBarRenderer;

        private MDDataModel dataModel;


        public override Symbol Symbol
        {
            // Guarded because the setter may run before InitRenderers creates the position panel.
            set
            {
                base.Symbol = value;
                if (positionInfoRenderer != null)
                    positionInfoRenderer.Instrument = value;
            }
        }

        public override Account Account
        {
            set
            {
                base.Account = value;
                if (positionInfoRenderer != null)
                    positionInfoRenderer.Account = value;
            }
        }

        public override bool AbbreviateVolumes
        {
            get
            {
                return base.AbbreviateVolumes;
            }
            // Unlike Symbol and Account, this setter assumes InitRenderers has already created the
            // size and volume columns.
            set
            {
                base.AbbreviateVolumes = value;
                bidSizeColumn.AbbreviateVolumes = value;
                askSizeColumn.AbbreviateVolumes = value;
                askVolumeColumn.AbbreviateVolumes = value;
                bidVolumeColumn.AbbreviateVolumes = value;
            }
        }

        public MarketDepthControl(IRenderingNativeControl native, IGetOrderParameters visualTradingController, IFormattedValueProvider formattedValueProvider) :
            base(native, visualTradingController, formattedValueProvider)
        {
            columns = new List<ColumnRenderer>();
        }

        protected override void InitDataModel()
        {
            dataModel = new MDDataModel();
            model = dataModel;
        }

        protected override void InitRenderers()
        {
            base.InitRenderers();

            positionInfoRenderer = new PositionInfoRenderer();
            // Showing or hiding the panel re-runs layout, so the grid and totals move to fill or
            // free the bottom 34 pixels.
            positionInfoRenderer.VisabilityChanged += LayoutRenderers;

            Renderers.Add(headerRenderer = new ColumnsHeaderRenderer(GeneralSettings));
            headerRenderer.AddLayoutChangedHandler(OnHeaderLayoutChanged);

            // Starts hidden. LayoutRenderers gives it zero height while hidden, so the header sits
            // at the top.
            Renderers.Add(topBarRenderer = new TopBarRenderer(GeneralSettings, model) { Visible = false });

            // List position decides horizontal placement. The bid columns run from edge to volume,
            // the separator sits in the middle, and the ask columns repeat the bid columns in
            // reverse.
            columns.AddRange(new ColumnRenderer[]
            {
                bidEdgeColumn = new EdgeColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Bid) { Name = j.ll.걌갽() },
                bidPriceColumn = new PriceColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Bid) { Name = j.ll.걌겎() },
                bidSizeColumn = new SizeColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Bid) { Name = j.ll.걌겁(), TotalAlignment = new StringFormat { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap } },
                bidInfoColumn = new InfoColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Bid) { Name = j.ll.걌겏() },
                bidDetailColumn = new DetailColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Bid) { Name = j.ll.걌겤() },
                bidVolumeColumn = new VolumeColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Bid) { Name = j.ll.걌걦() },
                separatorColumn = new SeparatorColumnRenderer(GeneralSettings, dataModel) { Name = j.ll.걌격(), IsResizable = false, IsFixedWidth = true },
                askVolumeColumn = new VolumeColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Ask) { Name = j.ll.걌걛() },
                askDetailColumn = new DetailColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Ask) { Name = j.ll.걌걅() },
                askInfoColumn = new InfoColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Ask) { Name = j.ll.걌겑() },
                askSizeColumn = new SizeColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Ask) { Name = j.ll.걌갿(), TotalAlignment = new StringFormat { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Far, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap } },
                askPriceColumn = new PriceColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Ask) { Name = j.ll.걌걐() },
                askEdgeColumn = new EdgeColumnRenderer(GeneralSettings, dataModel, ScalperDataItemType.Ask) { Name = j.ll.걌겟() }
            });

            // Visibility is set before the widths are computed, because SetEqualColumnWidths
            // counts only visible columns.
            SetDefaultColumnsVisibility();

            Renderers.AddRange(columns);
            // The last column can't be dragged. In layout it takes whatever width is left instead
            // of its ratio.
            columns[columns.Count - 1].IsResizable = false;

            var i = 0;
            foreach (var r in columns)
            {
                r.Order = i++;
                // Both handlers rewrite the width ratios and then re-run layout.
                r.AddWidthChangedHandler(OnColumnWidthChanged);
                r.VisibilityChanged += OnColumnVisibilityChanged;
            }

            headerRenderer.Columns = columns;
            headerRenderer.AllowSetColumnsVisibility = true;

            Renderers.Add(gridRenderer = new GridRenderer(model)
            {
                LinesMode = GridLinesMode.Vertical
            });
            gridRenderer.Columns.AddRange(columns);

            Renderers.Add(totalsRenderer = new TotalsRenderer(GeneralSettings, model, columns));

            // Must follow the assignment of headerRenderer.Columns, because the count is taken
            // from that list.
            SetEqualColumnWidths();

            Renderers.Add(scrollBarRenderer = new ScalperScrollBarRenderer(RedrawBuffer, dataModel));
        }

        protected override void LayoutRenderers()
        {
            base.LayoutRenderers();

            // The panel's top is always 34 pixels above the bottom. When hidden, only its height
            // drops to zero.
            positionInfoRenderer.ControlBounds = new Rectangle(0, Bounds.Height - PositionInfoHeight, Bounds.Width + 1, positionInfoRenderer.Visible ? PositionInfoHeight : 0);

            topBarRenderer.Rectangle = new Rectangle(0, 0, Bounds.Width, topBarRenderer.Visible ? 30 : 0);

            headerRenderer.Rectangle = new Rectangle(0, topBarRenderer.Rectangle.Bottom, Bounds.Width, HeaderHeight);

            // Only the 2-pixel width matters when the separator is visible. The column loop below
            // keeps that width and moves X to the running offset.
            separatorColumn.Rectangle = new Rectangle(Bounds.Width / 2, 0, 2, Bounds.Height);

            // The grid ends at the panel's top whether or not the panel is shown.
            gridRenderer.Rectangle = new Rectangle(0, headerRenderer.Rectangle.Bottom, Bounds.Width, positionInfoRenderer.ControlBounds.Top - headerRenderer.Rectangle.Bottom);

            var w = 0;
            // Row area height. It stops at the panel's top when the panel is visible and at the
            // control's bottom otherwise.
            model.Height = (positionInfoRenderer.Visible ? positionInfoRenderer.ControlBounds.Top : Bounds.Height) - headerRenderer.Rectangle.Bottom;
            for (var i = 0; i < columns.Count; i++)
            {
                var r = columns[i];
                if (!r.Visible) continue;
                // Hidden columns take no space. Example: at a width of 400 and a ratio of 0.25, a
                // column gets 100 pixels. If the last column is visible, it gets 400 minus the
                // pixels already used, so rounding losses land there.
                var cw = (i != columns.Count - 1) ? (int)(r.WidthRatio * Bounds.Width) : Bounds.Width - w;
                var rw = cw;
                // Fixed-width columns keep their current pixel width and ignore their ratio.
                if (r.IsFixedWidth)
                    rw = r.Rectangle.Width;
                r.Rectangle = new Rectangle(w, headerRenderer.Rectangle.Bottom, rw, model.Height);
                w += rw;
            }

            // The totals row is one tick row high and sits directly above the position panel, or
            // at the bottom when the panel has zero height.
            totalsRenderer.Rectangle = new Rectangle(0, Bounds.Height - positionInfoRenderer.ControlBounds.Height - model.Tick_HeightPixel, Bounds.Width, model.Tick_HeightPixel);

            // A 16-pixel bar starting 8 pixels left of the right edge, spanning the row area.
            scrollBarRenderer.Rectangle = new Rectangle(Bounds.Right - 4 - 4, headerRenderer.Rectangle.Bottom, 16, model.Height);
        }

        public override void Populate()
        {
            base.Populate();
            // Restores left-to-right order from each column's Order value.
            columns.Sort((a, b) => a.Order.CompareTo(b.Order));
        }

        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            if (positionInfoRenderer != null)
                positionInfoRenderer.Draw(gr);
        }

        public override void Localize()
        {
            base.Localize();
            if (positionInfoRenderer != null)
                positionInfoRenderer.Localize();
            columns.ForEach(r => r.Localize());
        }

        protected override void InstanceOnTimer1BackgrEvent()
        {
            if (positionInfoRenderer != null)
                positionInfoRenderer.Recalculate();
            // Position figures are recalculated before the base handler runs.
            base.InstanceOnTimer1BackgrEvent();
        }

        private void SetDefaultColumnsVisibility()
        {
            askEdgeColumn.Visible = false;
            askPriceColumn.Visible = true;
            askSizeColumn.Visible = true;
            askInfoColumn.Visible = false;
            askDetailColumn.Visible = false;
            askVolumeColumn.Visible = false;
            bidEdgeColumn.Visible = false;
            bidPriceColumn.Visible = true;
            bidSizeColumn.Visible = true;
            bidInfoColumn.Visible = false;
            bidDetailColumn.Visible = false;
            bidVolumeColumn.Visible = false;
        }

        private void SetEqualColumnWidths()
        {
            // Fixed-width columns such as the separator are excluded. With the defaults, price and
            // size on both sides give 4, so every column, hidden ones included, gets a ratio of
            // 0.25.
            var vc = headerRenderer.Columns.Count(r => r.Visible && !r.IsFixedWidth);
            var w = 1d / vc;
            foreach (var r in columns)
                r.WidthRatio = w;
        }

        private void OnHeaderLayoutChanged()
        {
            LayoutRenderers();
        }
        private void OnColumnWidthChanged(ColumnWidthChangedEventArgs a)
        {
            this.ResizeColumn(a.Column, a.NewWidth);
        }


        protected override void ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            base.ProcessMouseMove(e);

            var foundSplitter = false;
            // The split cursor appears only when the pointer is over a column boundary and
            // vertically inside the header band.
            foreach (var r in columns)
                if (r.IsOverSplitter(e.Location.X))
                    if (e.Y >= headerRenderer.Rectangle.Top && e.Y <= headerRenderer.Rectangle.Bottom)
                    {
                        foundSplitter = true;
                        break;
                    }
            NativeControl.CursorNative = foundSplitter ? CursorsNative.VSplit : CursorsNative.Default;

            string ttp = string.Empty;
            // The first renderer in list order that returns non-empty text provides the tooltip.
            // If none does, the tooltip is set to empty.
            foreach (var r in this.Renderers)
            {
                ttp = r.GetToolTip(e.Location);
                if (!string.IsNullOrEmpty(ttp))
                    break;
            }
            NativeControl.ToolTip = ttp;
        }

        private void OnColumnVisibilityChanged(ScalperRendererBase a)
        {
            // Ratios of visible non-separator columns are scaled to sum to 1. Example: four
            // visible columns at 0.25 plus a newly shown one at 0.25 sum to 1.25, so each becomes
            // 0.2. Hidden columns keep their ratio for when they reappear.
            var visibleSumWidth = 0d;
            for (var i = 0; i < columns.Count; i++)
                if (columns[i].Visible && !columns[i].IsSeparator)
                    visibleSumWidth += columns[i].WidthRatio;

            for (var i = 0; i < columns.Count; i++)
                if (columns[i].Visible)
                    columns[i].WidthRatio = columns[i].WidthRatio / visibleSumWidth;

            LayoutRenderers();
            RedrawBuffer();
        }

        private void ResizeColumn(ColumnRenderer a, int newWidth)
        {
            if (a == null)
                return;
            // Example: a control 400 wide, with a 100-pixel column (ratio 0.25) dragged to 140.
            // The new ratio is 0.35, so curChangeKoef is -0.1. Two visible right-hand columns at
            // 0.25 each sum to 0.5, and each gets -0.1 × 0.5 = -0.05, ending at 0.2. The total is
            // unchanged.
            var minColWidth = Math.Min(MinColumnWidth, a.Rectangle.Width);
            newWidth = Math.Max(newWidth, minColWidth);
            var changeKoefWidth = (double)newWidth / Bounds.Width;
            // Only columns to the right of the dragged one absorb the change. Columns to its left
            // keep their widths.
            var index = columns.IndexOf(a) + 1;
            var curChangeKoef = a.WidthRatio - changeKoefWidth;
            a.WidthRatio = changeKoefWidth;
            var sumKoef = 0d;
            for (var i = index; i < columns.Count; i++)
                if (columns[i].Visible)
                    sumKoef += columns[i].WidthRatio;

            // With no visible column to the right, there is nowhere to pass the difference, so
            // the column keeps its previous ratio.
            if (sumKoef <= 0)
            {
                a.WidthRatio += curChangeKoef;
                return;
            }

            // Every column to the right, hidden ones included, is adjusted in proportion to its
            // ratio over the visible sum.
            for (var i = index; i < columns.Count; i++)
                columns[i].WidthRatio += curChangeKoef * (columns[i].WidthRatio / sumKoef);

            LayoutRenderers();
        }

        protected override void ProcessMouseDown(ScalperMouseNativeEventArgs e)
        {
            // Clicks inside the visible position panel go only to the panel and never reach the
            // ladder.
            if (positionInfoRenderer != null && positionInfoRenderer.Visible && positionInfoRenderer.ControlBounds.Contains(e.Location))
            {
                positionInfoRenderer.ProcessMouseDown(e);
                return;
            }

            base.ProcessMouseDown(e);
        }


        protected override void ProcessMouseEnter(EventArgs e)
        {
            base.ProcessMouseEnter(e);
            scrollBarRenderer.ShowScroll(e);
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;

                // Position panel settings are stored as a nested group under a fixed key. The
                // setter reads them back by that same key.
                settings.Add(new SettingItemGroup(j.ll.걌걔(), positionInfoRenderer.Settings));

                return settings;
            }
            set
            {
                base.Settings = value;

                var holder = new SettingsHolder(value);
                SettingItem g;
                // If the key is absent, the position panel keeps its current settings.
                if (holder.TryGetValue(j.ll.걌걔(), out g))
                    positionInfoRenderer.Settings = (IList<SettingItem>)g.Value;
            }
        }

        public override void Dispose()
        {
            if (positionInfoRenderer != null)
            {
                // The handler is detached before disposal so a late visibility change can't
                // trigger layout on a disposed control.
                positionInfoRenderer.VisabilityChanged -= LayoutRenderers;
                positionInfoRenderer.Dispose();
            }
            base.Dispose();
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            if (positionInfoRenderer != null)
                positionInfoRenderer.ThemeChanged(true);

            // Level styles 0 to 4 use the accent colour with alpha 255, 200, 150, 100 and 50, so
            // each style is paler than the one before. Border pens have alpha 0 and do not show.
            dataModel.levelStyles[0].BackColor = Color.FromArgb(255, TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor);
            dataModel.levelStyles[0].FontColor = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            dataModel.levelStyles[0].SeparatorPen = new Pen(Color.FromArgb(0, TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor));

            dataModel.levelStyles[1].BackColor = Color.FromArgb(200, TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor);
            dataModel.levelStyles[1].FontColor = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            dataModel.levelStyles[1].SeparatorPen = new Pen(Color.FromArgb(0, TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor));

            dataModel.levelStyles[2].BackColor = Color.FromArgb(150, TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor);
            dataModel.levelStyles[2].FontColor = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            dataModel.levelStyles[2].SeparatorPen = new Pen(Color.FromArgb(0, TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor));

            dataModel.levelStyles[3].BackColor = Color.FromArgb(100, TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor);
            dataModel.levelStyles[3].FontColor = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            dataModel.levelStyles[3].SeparatorPen = new Pen(Color.FromArgb(0, TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor));

            dataModel.levelStyles[4].BackColor = Color.FromArgb(50, TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor);
            dataModel.levelStyles[4].FontColor = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            dataModel.levelStyles[4].SeparatorPen = new Pen(Color.FromArgb(0, TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor));

            // For both gradient kinds, ask cells move toward the sell colour and bid cells toward
            // the buy colour, with primary text colour.
            dataModel.MostSaturatedAskForeColorRelativeToVolume = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            dataModel.MostSaturatedAskBackColorRelativeToVolume = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SellColor;

            dataModel.MostSaturatedBidForeColorRelativeToVolume = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            dataModel.MostSaturatedBidBackColorRelativeToVolume = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.BuyColor;

            dataModel.MostSaturatedAskForeColorStepToMax = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            dataModel.MostSaturatedAskBackColorStepToMax = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SellColor;

            dataModel.MostSaturatedBidForeColorStepToMax = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            dataModel.MostSaturatedBidBackColorStepToMax = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.BuyColor;

            // Rows with no level or gradient styling use the secondary background, and the default
            // separator pen uses the same colour.
            dataModel.RowDefaultColor = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            dataModel.RowFontDefaultColor = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            dataModel.SeparatorDefaultPen = new Pen(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        }
    }
}
