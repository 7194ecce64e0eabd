namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Makes a cell a control: a check box, a link, a button, a histogram or a value editor
    /// (ControlType). A click on it runs Command with the cell's table, row and value.
    /// </summary>
    public class TableEditingInfo
    {
        public ControlType ControlType;

        /// <summary>
        /// Whether the control is drawn (and, for buttons, reacts to clicks).
        /// </summary>
        public bool IsDrawControl = true;
        public bool IsDisabled;

        public bool OnlyImageForButton;
        public string ButtonGlyph;
        public TableEditingInfoButtonColor ButtonColor;
        public TableItemStyle CustomGlyphButtonStyle;
        public bool DrawCheckBoxAsRadioButton;
        public TableHistogramItemInfo TableHistogramItemInfo;

        /// <summary>
        /// Clickable zones of the cell by id, laid out when the cell is drawn, and the zone last
        /// pressed (-1 for none).
        /// </summary>
        public Dictionary<int, Rectangle> CellZones;
        public int ActiveZone = -1;

        /// <summary>
        /// The setting that the value editor (ControlType.EditPlugin) edits.
        /// </summary>
        public SettingItem SettingItem;

        public Action<TableCommandParameters> Command;

        public SettingItem GetSettingItem() => SettingItem;

        /// <summary>
        /// The id of the zone that holds the point, or -1.
        /// </summary>
        public int GetZone(Point pt)
        {
            if (CellZones != null)
            {
                foreach (var zone in CellZones)
                {
                    if (zone.Value.Contains(pt))
                        return zone.Key;
                }
            }
            return -1;
        }

        /// <summary>
        /// Runs Command unless the control is disabled or has none; true when it ran.
        /// </summary>
        public bool TryExecuteCommand(TableCommandParameters parameters)
        {
            if (IsDisabled || Command == null)
                return false;

            Command(parameters);
            return true;
        }
    }
}
