namespace Mitano.C_M.AlgoLab.Presentation
{
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Plugins;
    /// <summary>
    /// An operand's settings were changed to the given ones.
    /// </summary>
    public delegate void OperandSettingsChangedHandler(IExpressionOperand operand, IList<SettingItem> settings);
}
