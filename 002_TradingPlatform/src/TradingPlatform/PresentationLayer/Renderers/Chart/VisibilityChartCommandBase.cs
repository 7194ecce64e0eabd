using System;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Shows or hides one part of the chart: to a given visibility, or toggled when none is
    /// given. Undo restores the visibility from before Execute, Redo applies the executed one
    /// again. Clone gives a fresh command for the processor's journal.
    /// </summary>
    public abstract class VisibilityChartCommandBase : IChartCommand, ICheckable, IUndoRedo, ICloneable
    {
        private bool? previous;
        private bool applied;

        protected VisibilityChartCommandBase(Chart chart, bool? visibility)
        {
            this.Chart = chart;
            this.Visibility = visibility;
        }

        protected Chart Chart { get; private set; }

        /// <summary>
        /// The visibility to set; null toggles.
        /// </summary>
        public bool? Visibility { get; set; }

        public bool IsActive => this.Chart?.VolumeAnalysisRenderersSet != null && this.GetVisible();

        public virtual bool Visible => this.Chart?.VolumeAnalysisRenderersSet != null;

        public virtual bool Enabled => this.Chart?.VolumeAnalysisRenderersSet != null;

        public abstract string VisualName { get; }

        protected abstract bool GetVisible();

        protected abstract void SetVisible(bool visible);

        public void Execute()
        {
            if (this.Chart?.VolumeAnalysisRenderersSet == null)
                return;
            this.previous = this.GetVisible();
            this.applied = this.Visibility ?? !this.previous.Value;
            this.SetVisible(this.applied);
        }

        public bool CanUndo() => this.previous.HasValue && this.Chart != null && !this.Chart.GoingToDispose;

        public void Undo()
        {
            if (this.previous.HasValue)
                this.SetVisible(this.previous.Value);
        }

        public bool CanRedo() => this.CanUndo();

        public void Redo() => this.SetVisible(this.applied);

        public object Clone()
        {
            var copy = (VisibilityChartCommandBase)this.MemberwiseClone();
            copy.previous = null;
            return copy;
        }

        public void Dispose()
        {
            this.Chart = null;
        }
    }
}
