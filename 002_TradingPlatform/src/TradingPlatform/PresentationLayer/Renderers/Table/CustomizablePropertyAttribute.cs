namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System;
    /// <summary>
    /// Marks a property of a table's settings; isVisible false keeps it out of the settings view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CustomizablePropertyAttribute : Attribute
    {
        public CustomizablePropertyAttribute(bool isVisible = true)
        {
            IsVisible = isVisible;
        }

        public bool IsVisible { get; }
    }
}
