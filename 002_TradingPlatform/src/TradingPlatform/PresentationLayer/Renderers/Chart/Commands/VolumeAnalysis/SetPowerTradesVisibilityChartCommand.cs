/*
 * Undoable command that shows, hides or toggles power trades on a chart, hidden on DomSurfaceChart
 * and TPOChart. Only showing is gated. If neither licence rule item named by ll.i24() or ll.i25()
 * exists and the rules manager does not allow the chart's symbol, a licence error is raised and
 * nothing changes. After a change the chart is notified, then the renderer either loads its areas
 * or clears its trades.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;
using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis
{
    public class SetPowerTradesVisibilityChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        private Chart _chart;
        private readonly bool? _visibility;

        public SetPowerTradesVisibilityChartCommand(Chart chart, bool? visibility = null)
        {
            _chart = chart;
            _visibility = visibility;
        }
        public bool IsActive => _chart?.PowerTradesRenderer?.Visible ?? false;
        public bool Visible => _chart != null && !(_chart is DomSurfaceChart) && !(_chart is TPOChart);
        public bool Enabled => _chart != null;

        public string VisualName => ll.i21();

        public void Execute()
        {
            SetVisibility(_visibility ?? !_chart.PowerTradesRenderer.Visible);
        }
        private void SetVisibility(bool visibility)
        {
            if (visibility)
            {
                var ruleName = ll.i24();

                // The second rule name is looked up only when the first lookup returns null.
                var rule = Core.Instance.Licences.GetLicenceRuleItem(ruleName) ?? Core.Instance.Licences.GetLicenceRuleItem(ll.i25());
                if (rule == null)
                {
                    // Fallback when no rule item exists: a per-symbol permission check, which may
                    // receive a null symbol if the chart has no model.
                    if (!Core.Instance.RulesManager.IsAllowedBySymbol(_chart?.Model?.Symbol, ll.i25()))
                    {
                        // Returning here leaves the renderer, the notification and the loaded data
                        // untouched.
                        Core.Instance.Licences.OnLicenceCheckError(ll.i26(), ruleName);
                        return;
                    }
                }
            }

            // Hiding skips the licence block entirely, so it always reaches this point.
            _chart.PowerTradesRenderer.Visible = visibility;
            // Listeners are told of the new state before areas are loaded or trades cleared.
            _chart.CallOnPowerTradesVisibilityChanged(visibility, true);
            
            if (visibility) 
                _chart.PowerTradesRenderer.LoadAreas(false);
            else 
                _chart.PowerTradesRenderer.ClearPowerTrades();
        }
        public bool CanUndo()
        {
            return _chart is { GoingToDispose: false };
        }
        public void Undo()
        {
            // With a forced value, Undo applies its opposite. Undoing a forced hide therefore goes
            // through the licence check and may be refused.
            var visibility = _visibility == null ? null : !_visibility;
            SetVisibility(visibility ?? !_chart.PowerTradesRenderer.Visible);
        }
        public bool CanRedo()
        {
            return _chart is { GoingToDispose: false };
        }
        public void Redo()
        {
            Execute();
        }
        public void Dispose()
        {
            _chart = null;
        }
    }
}
