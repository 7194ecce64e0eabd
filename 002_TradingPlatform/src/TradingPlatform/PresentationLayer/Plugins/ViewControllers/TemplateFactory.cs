namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    /// <summary>
    /// Names of the templates that view controllers use when they are given none.
    /// </summary>
    public static class TemplateFactory
    {
        public const string DefaultConditionItemTemplateName = "DefaultConditionItemTemplateName";
    }
}
