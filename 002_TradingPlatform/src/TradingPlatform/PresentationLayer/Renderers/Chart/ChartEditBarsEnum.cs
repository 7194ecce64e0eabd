using System.Reflection;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Specifies bars edit options.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ChartEditBarsEnum
    {
        /// <summary>
        /// Edit bar.
        /// </summary>
        EditBar,

        /// <summary>
        /// Remove bar.
        /// </summary>
        RemoveBar,

        /// <summary>
        /// Reset all changes.
        /// </summary>
        ResetAllChanges,

        /// <summary>
        /// Finish editing.
        /// </summary>
        FinishEditing
    }

}
