/*
 * Holds the settings of a two-point angled line: the edging-ray flag, the ray style, the label
 * font and colors, plus Angle and Distance, which travel through the settings list as hidden
 * integer items. The Settings setter reads each item by name after the base class has applied its
 * own items, and a missing item leaves its property unchanged. GetRayType turns the Ray flag and
 * Angle into a ray direction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// Angled Line Drawing Tool class
/// </summary>
public class AngledLineDataCacheTool : DataCacheTool
{
    // Private members for properties

    private int _angle;
    private int _distance;
    private bool _ray;

    public enum DataFormat
    {
        None = 0,
        Degree = 1
    }

    public DataFormat dataFormat = DataFormat.Degree;

    public override DrawingType Type
    {
        get { return DrawingType.Custom45; }
    }

    /// <summary>
    /// Tool angle, measured in angle degrees
    /// </summary>
    public int Angle
    {
        get { return _angle; }
        set { _angle = value; }
    }
    /// <summary>
    /// Tool distance, measured in pixels
    /// </summary>
    public int Distance
    {
        get { return _distance; }
        set { _distance = value; }
    }
    /// <summary>
    /// Existence of ray, for this tool rays are available left and right. Only with angle != 0
    /// </summary>
    public bool Ray
    {
        get { return _ray; }
        set { _ray = value; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public AngledLineDataCacheTool()
    {
        // The billet floats left, and exactly two points are allocated to match the fixed point
        // count of 2.
        BilletPosition = DrawingBilletPosition.FloatingLeft;
        InitPoints(2);
        InitBlock();
    }

    /// <summary>
    /// List of settings
    /// </summary>
    public override IList<SettingItem> Settings
    {
        get
        {
            IList<SettingItem> settings = base.Settings;

            settings.Add(new SettingItemBoolean("s_edging_rays", Ray, 2)
            {
                Text = loc._("s_edging_rays")
            });

            settings.Add(new SettingItemLineOptions("lineOptions", new LineOptions(){ WithCheckBox = false, WithColor = false, WithNumeric = false, LineStyle = StyleRay}, 6)
            {
                Text = loc._("lineOptions")
            });

            settings.Add(new SettingItemFont("s_label_font", Font, 22)
            {
                Text = loc._("Font")
            });

            // One pair item edits two properties: Color1 is the font color and Color2 is the
            // billet color.
            settings.Add(new SettingItemPairColor("s_pair_color", new PairColor(FontColor, BilletColor, loc._("FG Color"), loc._("BG Color")), 32)
            {
                Text = loc._("Colors")
            });

            // Angle and Distance are hidden from the dialog but kept in the list so the setter can
            // restore them by name.
            settings.Add(new SettingItemInteger("s_angle", Angle)
            {
                VisibilityMode = VisibilityMode.Hide
            });
            settings.Add(new SettingItemInteger("s_distance", Distance)
            {
                VisibilityMode = VisibilityMode.Hide
            });
            return settings;
        }
        set
        {
            base.Settings = value;

            // The holder is converted to a dictionary keyed by name, so each optional item can be
            // looked up with TryGetValue.
            var dict = (Dictionary<string, SettingItem>)new SettingsHolder(value);

            if (dict.TryGetValue("s_edging_rays", out var item))
            {
                Ray = (bool)item.Value;
            }

            if (dict.TryGetValue("lineOptions", out item))
            {
                StyleRay = ((LineOptions)item.Value).LineStyle;
            }

            if (dict.TryGetValue("s_label_font", out item))
            {
                Font = (Font)item.Value;
            }

            if (dict.TryGetValue("s_pair_color", out item))
            {
                var pairColor = (PairColor)item.Value;
                FontColor = pairColor.Color1;
                BilletColor = pairColor.Color2;
            }

            if (dict.TryGetValue("s_angle", out item))
            {
                // The item value is unboxed as int, so these items must carry boxed integers.
                Angle = (int)item.Value;
            }

            if (dict.TryGetValue("s_distance", out item))
            {
                Distance = (int)item.Value;
            }
        }
    }

    /// <summary>
    /// Getting RayType
    /// </summary>
    /// <returns></returns>
    internal DrawingRayType GetRayType()
    {
        // With rays on, angles from -90 to 90 inclusive get a right ray and any other angle gets a
        // left ray: 45 or -90 give RightRay, while 120 or -135 give LeftRay. With rays off the
        // result is NoRay whatever the angle.
        if (Ray)
        {
            if (Angle >= -90 & Angle <= 90)
            {
                return DrawingRayType.RightRay;
            }
            else
            {
                return DrawingRayType.LeftRay;
            }
        }
        else
        {
            return DrawingRayType.NoRay;
        }
    }

    public override int MinPointsCount { get { return 2; } }

    public override int MaxPointsCount { get { return 2; } }
}
