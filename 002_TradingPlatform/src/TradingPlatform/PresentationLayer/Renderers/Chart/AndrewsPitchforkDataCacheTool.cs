/*
 * Defines a three-point pitchfork drawing that always needs exactly three points and draws with
 * rays. Its settings add one line-options item in which only the style can be edited, and that
 * style is read back into StyleRay.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// Andrews Pitchfork Drawing Tool class
/// </summary>
public class AndrewsPitchforkDataCacheTool : DataCacheTool
{
    public override DrawingType Type { get { return DrawingType.Custom9; } }

    /// <summary>
    /// Constructor
    /// </summary>
    public AndrewsPitchforkDataCacheTool()
    {
        // Three points are allocated, matching the fixed minimum and maximum point count of 3.
        InitPoints(3);
        InitBlock();
    }
    protected override void InitBlock()
    {
        base.InitBlock();
        RayType = DrawingRayType.Ray;
    }
    public override int MinPointsCount { get { return 3; } }

    public override int MaxPointsCount { get { return 3; } }

    /// <summary>
    /// Settings list
    /// </summary>
    public override IList<SettingItem> Settings
    {
        get
        {
            IList<SettingItem> settings = base.Settings;

            // Color, checkbox and numeric width are hidden, so only the style can be edited; it is
            // seeded from StyleRay.
            settings.Add(new SettingItemLineOptions("lineOptions", new LineOptions { WithCheckBox = false, WithColor = false, WithNumeric = false, LineStyle = StyleRay }, 11)
            {
                Text = loc._("lineOptions")
            });

            return settings;
        }
        set
        {
            base.Settings = value;

            var dict = new SettingsHolder(value);

            // A missing lineOptions item leaves StyleRay unchanged.
            if (dict.TryGetValue("lineOptions", out var item))
            {
                StyleRay = ((LineOptions)item.Value).LineStyle;
            }
        }
    }
}
