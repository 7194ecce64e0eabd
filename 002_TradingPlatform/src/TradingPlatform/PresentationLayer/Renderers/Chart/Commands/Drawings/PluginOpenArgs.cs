namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    /// <summary>
    /// Names of the parameters a settings window is opened with: the object whose settings it
    /// edits and the window's title.
    /// </summary>
    public static class PluginOpenArgs
    {
        public const string Customizable = nameof(Customizable);

        public const string Title = nameof(Title);
    }
}
