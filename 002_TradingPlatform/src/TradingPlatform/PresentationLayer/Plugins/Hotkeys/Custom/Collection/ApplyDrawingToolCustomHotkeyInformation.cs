namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    /// <summary>
    /// A hotkey that picks a drawing tool on the chart.
    /// </summary>
    public class ApplyDrawingToolCustomHotkeyInformation : CustomHotkeyInformation
    {
        public ApplyDrawingToolCustomHotkeyInformation(CustomHotkeysType hotkeyType) : base(hotkeyType)
        {
        }

        public DrawingType? SelectedTool { get; set; }

        public override bool HasSettings => true;

        public override bool HasErrors => SelectedTool == null;

        /// <summary>
        /// The drawing tools, grouped by the first word of their description.
        /// </summary>
        public Dictionary<string, List<DrawingType>> GetAvailableTools() => Enum.GetValues(typeof(DrawingType))
            .Cast<DrawingType>()
            .Where(type => !type.Equals(default(DrawingType)))
            .GroupBy(type => type.GetDescription().Split(' ')[0])
            .ToDictionary(group => group.Key, group => group.ToList());
    }
}
