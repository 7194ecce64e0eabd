namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;

    /// <summary>
    /// POC data item for <see cref="WeekPOCLineDataCacheTool"/> class.
    /// </summary>
    public class WeekPOCLineDataCacheToolItem
    {
        /// <summary>
        /// Item ID.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Text description.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Label value.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Poc line pen.
        /// </summary>
        public Pen Pen {  get;  private set; }

        /// <summary>
        /// Show POC line.
        /// </summary>
        public bool ShowLine;

        /// <summary>
        /// Gets or sets hidden flag.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Best price level.
        /// </summary>
        public double POCPrice { get; private set; }

        /// <summary>
        /// Best price level value.
        /// </summary>
        public double POCValue { get; private set; }

        /// <summary>
        /// Line color.
        /// </summary>
        private Color color;

        /// <summary>
        /// Style of line.
        /// </summary>
        public LineStyle style;

        /// <summary>
        /// POC line color.
        /// </summary>
        public Color Color
        {
            get { return this.color; }
            set
            {
                this.color = value;
                this.ApplyStyle();
            }
        }

        /// <summary>
        /// POC line style.
        /// </summary>
        public LineStyle Style
        {
            get { return this.style; }
            set
            {
                this.style = value;
                this.ApplyStyle();
            }
        }

        /// <summary>
        /// POC line width.
        /// </summary>
        private int width;

        /// <summary>
        /// Gets or sets POC line width.
        /// </summary>
        public int Width
        {
            get { return this.width; }
            set
            {
                try
                {
                    this.width = value;
                    this.ApplyStyle();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Chart calculation field.
        /// </summary>
        public VolumeAnalysisField field = VolumeAnalysisField.TotalDelta;

        /// <summary>
        /// True, when calculated field has been changed.
        /// </summary>
        private bool calculationChanged;

        /// <summary>
        /// Gets or sets chart calculation field.
        /// </summary>
        public VolumeAnalysisField Field
        {
            get
            {
                return this.field;
            }
            set
            {
                this.field = value;
                this.calculationChanged = true;
            }
        }

        /// <summary>
        /// The volume analysis task.
        /// </summary>
        private IVolumeAnalysisCalculationTask volumeAnalysisCalculationTask;

        /// <summary>
        /// Indicates that the loading task was initialized.
        /// </summary>
        public bool LoadingTaskWasInitiazed
        {
            get { return this.volumeAnalysisCalculationTask != null; }
        }

        /// <summary>
        /// Indicates that the loading task in process.
        /// </summary>
        public bool LoadingTaskInProcess
        {
            // A created task counts as in process until it reports Completed; with no task, both
            // this and LoadingTaskFinished are false.
            get { return this.volumeAnalysisCalculationTask != null && this.volumeAnalysisCalculationTask.Progress.State != VolumeAnalysisCalculationState.Completed; }
        }

        /// <summary>
        ///  Indicates that the loading task finished.
        /// </summary>
        public bool LoadingTaskFinished
        {
            get { return this.volumeAnalysisCalculationTask != null && this.volumeAnalysisCalculationTask.Progress.State == VolumeAnalysisCalculationState.Completed; }
        }

        /// <summary>
        /// Price levels of the finished calculation; null until it finishes.
        /// </summary>
        public IDictionary<double, VolumeAnalysisItem> PriceLevels
        {
            get { return this.LoadingTaskFinished ? this.volumeAnalysisCalculationTask.Result.PriceLevels : null; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WeekPOCLineDataCacheToolItem"/> class.
        /// </summary>
        /// <param name="id">Item ID.</param>
        /// <param name="text">Item description.</param>
        /// <param name="label">Label value.</param>
        public WeekPOCLineDataCacheToolItem(string id, string text, string label)
        {
            // A pen is created first because the Width, Style and Color setters below call
            // ApplyStyle, which writes into it.
            this.Pen = new Pen(Brushes.Yellow);
            this.ID = id;
            this.Text = text;
            this.Label = label;
            this.Width = 1;
            this.Style = LineStyle.Solid;
            this.Color = ThemeManager.Instance.CurrentTheme.WarningColor;
            this.Hidden = false;
            this.ApplyStyle();
        }

        /// <summary>
        /// Applies lines style.
        /// </summary>
        private void ApplyStyle()
        {
            try
            {
                // The pen is updated in place, so drawing code that holds this Pen sees the
                // changes with no new object.
                this.Pen.Color = this.color;
                this.Pen.Width = this.width;
                // Failures while styling the pen are swallowed, so a bad width or style leaves the
                // previous pen settings in place.
                Utils.ProcessPen(this.Pen, this.style);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cancel bid/ask data loading task and erase result.
        /// </summary>
        public void AbortTask()
        {
            if (this.volumeAnalysisCalculationTask != null)
            {
                // Handlers are removed before disposal so a late event from the old task cannot
                // set calculationChanged for this item.
                this.volumeAnalysisCalculationTask.Result.ItemUpdated -= this.OnItemUpdated;
                this.volumeAnalysisCalculationTask.Progress.StateChanged -= this.OnProgressStateChanged;
                this.volumeAnalysisCalculationTask.Progress?.AbortLoading();

                this.volumeAnalysisCalculationTask.Dispose();
                this.volumeAnalysisCalculationTask = null;
            }
            // NaN marks that there is no POC until a new calculation completes.
            POCPrice = double.NaN;
            POCValue = double.NaN;
        }

        /// <summary>
        /// Changes calculation progress state.
        /// </summary>
        private void OnProgressStateChanged(object sender, VolumeAnalysisTaskEventArgs e)
        {
            this.calculationChanged = true;
        }

        /// <summary>
        /// Volume analysis updated.
        /// </summary>
        private void OnItemUpdated(object sender, VolumeAnalysisDataEventArgs e)
        {
            this.calculationChanged = true;
        }

        /// <summary>
        /// Recalculate POC indicator.
        /// </summary>
        private void RecalculatePOC()
        {
            // Partial results are ignored; a POC is only computed once the task reports Completed.
            if (this.volumeAnalysisCalculationTask != null 
                && this.volumeAnalysisCalculationTask.Progress != null
                && this.volumeAnalysisCalculationTask.Progress.State == VolumeAnalysisCalculationState.Completed)
            {
                // Starting from double.MinValue means any finite value wins; with no price levels
                // POCValue stays MinValue and POCPrice keeps its earlier value, which is NaN after
                // AbortTask.
                double best = double.MinValue;

                foreach (var volume in this.volumeAnalysisCalculationTask.Result.PriceLevels)
                {
                    var value = volume.Value.GetValue(this.Field);
                    // A strict comparison keeps the first level reached when several levels tie
                    // for the best value.
                    if (value > best)
                    {
                        best = value;
                        this.POCPrice = volume.Key;
                    }
                }
                this.POCValue = best;
                this.POCPrice = this.POCPrice;
            }
        }

        /// <summary>
        /// Releases object resources.
        /// </summary>
        public void Dispose()
        {
            this.AbortTask();
        }

        /// <summary>
        /// Starts volume analysis calculation for the given period.
        /// </summary>
        public void ReloadData(Symbol symbol, DateTime from, DateTime to, VolumeAnalysisField field, ISessionsContainer sessionsContainer,bool forceReload)
        {
            this.Field = field;
            // A window that starts after the current UTC time gets no task, so the item keeps no
            // data and its POC stays NaN.
            if (from > Core.Instance.TimeUtils.DateTimeUtcNow)
            {
                return;
            }

            // Any task that was held before is replaced without being aborted here; the owning
            // tool aborts all items before calling this.
            this.volumeAnalysisCalculationTask = Core.Instance.VolumeAnalysis.CalculateProfile(
                new VolumeAnalysisCalculationRequest
                {
                    Symbol = symbol,
                    From = from,
                    To = to,
                    DeltaCalculationType = symbol.GetDeltaCalculationTypeForVolumeAnalysis(),
                    CalculatePriceLevels = true,
                    SessionsContainer = sessionsContainer,
                    ForceReload = forceReload,
                });
            this.volumeAnalysisCalculationTask.Result.ItemUpdated += this.OnItemUpdated;
            this.volumeAnalysisCalculationTask.Progress.StateChanged += this.OnProgressStateChanged;

        }

        /// <summary>
        /// Indicator settings for Order FLow tool.
        /// </summary>
        public IList<SettingItem> Settings
        {
            get
            {
                var settings = new List<SettingItem>();

                // Line options and label are shown only while the show-line checkbox named with
                // the same ID is true.
                var itemVisibilitySLCondition = new SettingItemRelationVisibility("POCShowLine" + this.ID, true);

                // The ID suffix keeps setting names unique across items, since every item uses the
                // same base names.
                settings.Add(new SettingItemBoolean("POCShowLine" + this.ID, this.ShowLine)
                {
                    Text = "Show POC line".Localize(),
                    VisibilityMode = this.Hidden ? VisibilityMode.Hide : VisibilityMode.Show,
                });

                settings.Add(new SettingItemLineOptions("POCLineOptions" + this.ID,
                    new LineOptions
                    {
                        Color = this.color,
                        LineStyle = this.style,
                        Width = this.width,
                        WithCheckBox = false,
                    }, sortIndex: 30)
                {
                    Text = "POCLineOptions".Localize(),
                    Relation = itemVisibilitySLCondition,
                    VisibilityMode = this.Hidden ? VisibilityMode.Hide : VisibilityMode.Show,
                });

                settings.Add(new SettingItemString("POCLabel" + this.ID, this.Label)
                {
                    Text = "POCLabel".Localize(),
                    Relation = itemVisibilitySLCondition,
                    VisibilityMode = this.Hidden ? VisibilityMode.Hide : VisibilityMode.Show,
                });

                return settings;
            }
            set
            {
                // Each setting is applied only when present, so a partial list leaves the other
                // values unchanged.
                var showPOCLine = value.GetItemByName("POCShowLine" + this.ID);
                if (showPOCLine != null)
                {
                    this.ShowLine = (bool)showPOCLine.Value;
                }

                var pocLineOptions = value.GetItemByName("POCLineOptions" + this.ID);
                if (pocLineOptions != null)
                {
                    var options = (LineOptions)pocLineOptions.Value;
                    // Color, Style and Width each call ApplyStyle, so the pen is restyled three
                    // times in a row.
                    this.Color = options.Color;
                    this.Style = options.LineStyle;
                    this.Width = options.Width;
                }

                var pocLabel = value.GetItemByName("POCLabel" + this.ID);
                if (pocLabel != null)
                {
                    this.Label = (string)pocLabel.Value;
                }
            }
        }

        /// <summary>
        /// Method invokes each 50, 100, 150, etc ms; true when it recalculated the POC.
        /// </summary>
        public bool TickAsync()
        {
            if (this.calculationChanged)
            {
                // The flag is cleared before recalculating, so an update arriving during the
                // recalculation triggers another pass on the next tick.
                this.calculationChanged = false;
                this.RecalculatePOC();
                return true;
            }
            return false;
        }
    }
}
