namespace TradingPlatform.PresentationLayer.Plugins
{
    using System;
    /// <summary>
    /// A button on a group of settings (add, clone, delete ...): what it runs, how it looks and
    /// whether it asks first.
    /// </summary>
    public class GroupActionInfo
    {
        public GroupActionInfo(Func<object, string> action)
        {
            Action = action;
        }

        /// <summary>
        /// Runs for the group; it gets this info and gives back the id of what it made, if anything.
        /// </summary>
        public Func<object, string> Action { get; }

        public string Tooltip { get; set; }

        public IconType IconType { get; set; }

        public object Tag { get; set; }

        public string Marker { get; set; }

        public bool NeedActionConfirmation { get; set; }

        public string ConfirmationText { get; set; }

        public ManualChangesApplyingType ManualChangesApplyingType { get; set; }

        public string Execute() => Action?.Invoke(this);
    }
}
