/*
 * Shows one volume analysis figure per ladder price for the current day. RequestDataLoad cancels
 * any earlier calculation and starts a new profile calculation for the symbol. It subscribes to
 * that task's progress, and OnStateChanged saves the result once the task reports the finished
 * state. Draw works out the largest absolute value over all price levels before base drawing calls
 * DrawCell. Each cell then draws a bar scaled to that maximum, plus the formatted value.
 * ClearData, which RequestDataLoad and Dispose both call, unsubscribes from the task, aborts it
 * and disposes it.
 */
using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// One volume analysis figure (volume, delta, trades ...) of the current day at each price of
    /// the ladder, with a bar relative to the largest value. The profile is calculated in the
    /// background when a load is requested.
    /// </summary>
    internal class VolumeAnalysisRenderer : DOMRendererBase
    {
        /// <summary>
        /// State of a finished calculation.
        /// </summary>
        private const VolumeAnalysisCalculationState Finished = (VolumeAnalysisCalculationState)16;

        private readonly ColorResource histogramColor = new ColorResource();
        /// <summary>
        /// Only a running or finished request holds this task, and it is null after ClearData.
        /// </summary>
        private IVolumeAnalysisCalculationTask task;
        /// <summary>
        /// OnStateChanged sets this and ClearData resets it, while Draw and DrawCell each read it
        /// once into a local.
        /// </summary>
        private VolumeAnalysisData data;
        /// <summary>
        /// Draw recomputes this on every pass, so all cells of one pass share one scale.
        /// </summary>
        private double maxValue;

        public VolumeAnalysisRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, IRenderingNativeControl nativeControl)
            : base(generalSettings, model)
        {
        }

        /// <summary>
        /// Figure the column shows.
        /// </summary>
        public VolumeAnalysisField FieldType { get; set; }

        /// <summary>
        /// Tells the volume analysis columns of one ladder apart.
        /// </summary>
        public int UniqueID { get; set; }

        /// <summary>
        /// Starts calculating the day's profile of the model's symbol.
        /// </summary>
        public void RequestDataLoad(bool forceReload)
        {
            // Old figures are removed first, even when the method returns early. So a hidden
            // column, or one without a symbol, ends up blank and with no task running.
            this.ClearData();

            var symbol = this.model?.Symbol;
            if (symbol == null || !this.Visible)
                return;

            var dom = this.model as DOMDataModelBase;
            // The range runs from midnight UTC of the current date up to now. When the model isn't
            // a DOM model, the request falls back to no volume filter, the default delta type, a
            // NaN tick size and no sessions.
            var now = Core.Instance.TimeUtils.DateTimeUtcNow;
            this.task = Core.Instance.VolumeAnalysis.CalculateProfile(new VolumeAnalysisCalculationRequest
            {
                Symbol = symbol,
                From = now.Date,
                To = now,
                FilteredVolume = dom?.VolumeAnalysisFilterVolume ?? 0,
                CustomStep = 1,
                DeltaCalculationType = VolumeAnalysisUtils.ConvertToDeltaCalculationType(dom?.DeltaCalculationType ?? DeltaCalculationTypeWithDefault.Default, symbol),
                ForceReload = forceReload,
                CustomTickSize = dom?.CustomTickSize ?? double.NaN,
                SessionsContainer = dom?.SessionsContainer,
                CalculatePriceLevels = true
            });
            // The handler is attached only after the task has been created. ClearData detaches it
            // again before aborting the task.
            this.task.Progress.StateChanged += this.OnStateChanged;
        }

        /// <summary>
        /// Stops a running calculation and forgets the figures.
        /// </summary>
        public void ClearData()
        {
            if (this.task != null)
            {
                // The abort and the unsubscribe are skipped when the task has no Progress, but the
                // task is still disposed.
                if (this.task.Progress != null)
                {
                    this.task.Progress.StateChanged -= this.OnStateChanged;
                    this.task.Progress.AbortLoading();
                }
                this.task.Dispose();
                this.task = null;
            }
            this.data = null;
        }

        private void OnStateChanged(object sender, VolumeAnalysisTaskEventArgs e)
        {
            // Every other state leaves the saved figures as they are.
            if (e.CalculationState == Finished)
                this.data = this.task?.Result;
        }

        public override void Draw(Graphics gr)
        {
            var current = this.data;
            // Absolute values are used, so negative figures such as delta scale the bars too. No
            // levels gives a maximum of 0, which turns the bars off.
            this.maxValue = current?.PriceLevels == null || current.PriceLevels.Count == 0 ? 0 : current.PriceLevels.Values.Max(v => Math.Abs(v.GetValue(this.FieldType)));
            base.Draw(gr);
        }

        protected override void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
            var current = this.data;
            // Levels are looked up by exact price, and a price without a level leaves its cell
            // empty.
            if (current?.PriceLevels == null || !current.PriceLevels.TryGetValue(item.Price, out var level))
                return;

            double value = level.GetValue(this.FieldType);
            if (double.IsNaN(value) || value == 0)
                return;

            if (this.maxValue > 0)
            {
                // Worked example: a maximum of 200, a value of -50 and an 80 px cell give a 20 px
                // bar, always drawn from the left edge.
                int width = (int)(cell.Width * Math.Abs(value) / this.maxValue);
                gr.FillRectangle(this.histogramColor.Brush, cell.X, cell.Y + 1, width, cell.Height - 2);
            }

            this.DrawText(gr, VolumeAnalysisUtils.GetValueString(value, this.FieldType, this.CurrentSymbol, this.generalSettings.FormattedValueProvider), this.textColor.Brush, cell);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.histogramColor.Color = Color.FromArgb(80, ThemeManager.Instance.CurrentTheme.AccentColor);
        }

        public override void Localize()
        {
            base.Localize();
            // The header is the field's enum name passed through localisation.
            this.HeaderText = loc._(this.FieldType.ToString());
        }

        public override void Dispose()
        {
            // This aborts any running calculation and detaches the handler before the colour is
            // released.
            this.ClearData();
            this.histogramColor.Dispose();
            base.Dispose();
        }
    }
}
