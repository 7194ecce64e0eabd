using System;
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// This class describes tool bar status event arguments
/// </summary>
public class ShowToolBarStatusEventArgs : EventArgs
{
    #region Variables
    /// <summary>
    /// The status
    /// </summary>
    public bool Status;
    #endregion
}
