namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// What IHtmlBindable.GetHtmlValue reads from the page.
    /// </summary>
    public enum HtmlGetValueAction
    {
        GetWindowSize,
        GetElementScreenRectangle,
        IsElementExists,
        IsAnyInputFocused,
    }
}
