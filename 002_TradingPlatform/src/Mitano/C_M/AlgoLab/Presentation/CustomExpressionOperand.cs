/*
 * Wraps an expression operand so the platform can edit it as a customizable object. Reading
 * Settings passes straight through to the operand, and writing it stores the new list on the
 * operand and then reports the change.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace Mitano.C_M.AlgoLab.Presentation
{
    class CustomExpressionOperand : ICustomizable
    {
        private readonly IExpressionOperand expressionOperand;
        private readonly OperandSettingsChangedHandler settingChanged;

        public CustomExpressionOperand(IExpressionOperand operand, OperandSettingsChangedHandler settingChanged)
        {
            this.expressionOperand = operand;
            this.settingChanged = settingChanged;
        }

        public IList<SettingItem> Settings
        {
            get { return this.expressionOperand.Settings; }
            set
            {
                this.expressionOperand.Settings = value;
                // The handler runs only after the operand already holds the new list, so it reads
                // the updated settings; a null handler is skipped.
                this.settingChanged?.Invoke(this.expressionOperand, value);
            }
        }
    }
}
