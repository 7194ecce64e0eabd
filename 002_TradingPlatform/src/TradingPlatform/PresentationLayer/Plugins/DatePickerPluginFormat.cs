using System;
using System.Numerics;

namespace TradingPlatform.PresentationLayer.Plugins;

/// <summary>
/// Indicates DatePicker selection mode
/// </summary>
public enum DatePickerPluginFormat
{
    /// <summary>
    /// Exclude time and allow only date selection
    /// </summary>
    Date,

    /// <summary>
    /// Include time and allow date/time selection
    /// </summary>
    DateTime,
}
