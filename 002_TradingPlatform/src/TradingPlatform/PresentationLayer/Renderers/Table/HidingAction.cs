/*
 * Alert action that toggles a table item's visibility: Run makes the item visible and AntiRun
 * hides it. When the alert is a filter alert, the item's FilterVisibility follows the same value.
 * A static ItemHiding event stores its handlers in one delegate shared by every instance.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class HidingAction : TableAlertAction
    {
        #region Delegate

        public delegate void ShowActionHandlerHandler(TableItem item, bool visible);

        #endregion
        #region Fields

        /// <summary>
        /// Static, so handlers added through any instance stay registered until they are removed.
        /// </summary>
        private static ShowActionHandlerHandler showHandler;

        #endregion
        #region Events

        public static event ShowActionHandlerHandler ItemHiding
        {
            add { showHandler += value; }
            remove { showHandler -= value; }
        }
        #endregion

        public HidingAction(AlertBase alert) : base(alert) { }

        #region Overrides

        protected override TableAlertActionCodes ActionCode
        { get { return TableAlertActionCodes.HidingAction; } }

        public override void Run(object sender)
        {
            if (sender is TableItem item1)
            {
                item1.Visible = true;
                if (Alert.FilterAlert)
                {
                    item1.FilterVisibility = true;
                }
            }
        }

        public override void AntiRun(object sender)
        {
            if (sender is TableItem item1)
            {
                item1.Visible = false;
                if (Alert.FilterAlert)
                {
                    item1.FilterVisibility = false;
                }
            }
        }

        public override object Clone(AlertBase newAlert)
        {
            // Only the Enabled flag is copied; the action has no other per-instance state.
            return new HidingAction(newAlert) { Enabled = Enabled };
        }
        #endregion
    }
}
