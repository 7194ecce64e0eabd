/*
 * Keeps a horizontal chart line that acts as a price alert. ProcessQuote is fed successive values
 * and compares each one with the value stored from the previous call to detect a crossing of the
 * line's level, Points[0][1]. In window 0 it compares the quote itself; in any other window it
 * compares the visible indicator series of that chart window. The stored previous values are state
 * shared across calls, and setting Enabled to false wipes them. The Settings getter and setter
 * round-trip the alert options by item name, hiding the inherited items while still handing them
 * to the base setter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// Alert Drawing Tool, extends Horizontal Drawing Tool with additional alert functionality
/// </summary>
public class AlertHorizontalLineDataCacheTool : HorizontalLineDataCacheTool
{
    /// <summary>
    /// Current value of Alert Enabled state property
    /// </summary>
    private bool _enabled;
    /// <summary>
    /// Current value of Alert Text  property
    /// </summary>
    private string _alertText;
    /// <summary>
    /// Current value of crossing type property
    /// </summary>
    private AlertCrossType _crossType;
    /// <summary>
    /// Current value of label position side  property
    /// </summary>
    private AlertLabelPositionSide _labelPositionSide;
    /// <summary>
    /// Current value of Post execution type property
    /// </summary>
    private AlertPostExecutionType _postExecutionType;
    /// <summary>
    /// Dictionary of previous indicator values. Needed for alert indicator lines cross
    /// </summary>
    private Dictionary<Indicator, Dictionary<int, double>> _indicatorPreviousValues;
    /// <summary>
    /// Color of drawing tool
    /// </summary>
    private Color _lineColor;
    /// <summary>
    /// Previous quote value
    /// </summary>
    private double _previousValueQuote = double.NaN;
    /// <summary>
    /// Alert Enabled state property
    /// </summary>
    public bool Enabled
    {
        get { return _enabled; }
        set
        {
            _enabled = value;
            // Turning the alert off forgets every stored previous value, so after it is turned
            // back on the first quote or indicator value only seeds history and cannot fire.
            if (!_enabled)
            {
                _previousValueQuote = double.NaN;
                _indicatorPreviousValues = new();
            }
        }
    }
    /// <summary>
    /// Alert text property
    /// </summary>
    public string AlertText
    {
        get { return _alertText; }
        set { _alertText = value; }
    }
    /// <summary>
    /// Crossing type property
    /// </summary>
    public AlertCrossType CrossType
    {
        get { return _crossType; }
        set { _crossType = value; }
    }
    /// <summary>
    /// Label position property
    /// </summary>
    public AlertLabelPositionSide LabelPositionSide
    {
        get { return _labelPositionSide; }
        set
        {
            _labelPositionSide = value;
            // Right maps to a floating right billet; any other value, including Left, gives a
            // floating left one.
            if (value == AlertLabelPositionSide.Right)
            {
                BilletPosition = DrawingBilletPosition.FloatingRight;
            }
            else
            {
                BilletPosition = DrawingBilletPosition.FloatingLeft;
            }
        }
    }
    /// <summary>
    /// Post execution type property
    /// </summary>
    public AlertPostExecutionType PostExecutionType
    {
        get { return _postExecutionType; }
        set { _postExecutionType = value; }
    }
    /// <summary>
    /// LineColor property
    /// </summary>
    public Color LineColor
    {
        get { return _lineColor; }
        private set { _lineColor = value; }
    }
    /// <summary>
    /// Drawing tool type enum
    /// </summary>
    public override DrawingType Type => DrawingType.Custom46;
    /// <summary>
    /// Alert Drawing Tool class constructor
    /// </summary>
    public AlertHorizontalLineDataCacheTool()
    {
        Enabled = true;
        CrossType = AlertCrossType.Cross;
        PostExecutionType = AlertPostExecutionType.Disable;
        LabelPositionSide = AlertLabelPositionSide.Right;
        // Assigning Enabled = true through the property clears nothing, so both history fields are
        // set up explicitly here; without the dictionary, the indicator branch of ProcessQuote
        // would read a null field.
        _previousValueQuote = double.NaN;
        _indicatorPreviousValues = new();
    }
    /// <summary>
    /// InitBlock
    /// </summary>
    protected override void InitBlock()
    {
        base.InitBlock();
        // After the base defaults, the line is extended as a left ray, and both the line and its
        // ray are drawn dash-dot.
        LeftRay = true;
        Style = LineStyle.DashDot;
        StyleRay = LineStyle.DashDot;
    }
    /// <summary>
    /// Set new theme color
    /// </summary>
    /// <param name="applyToTable"> Whether to update the table or not</param>
    public override void ThemeChanged(bool applyToTable)
    {
        base.ThemeChanged(applyToTable);
        // LineColor's setter is private and is otherwise assigned only from the line options in
        // the Settings setter, so a theme change replaces a user-picked color with the accent
        // color.
        LineColor = ThemeManager.Instance.CurrentTheme.AccentColor;
    }
    /// <summary>
    /// List of settings
    /// </summary>
    public override IList<SettingItem> Settings
    {
        get
        {
            IList<SettingItem> settings = base.Settings;

            foreach (var s in settings)
            {
                // Inherited items stay in the list but are hidden, so the dialog shows only the
                // alert items added below while the setter still passes the full list to the base
                // class.
                s.VisibilityMode = VisibilityMode.Hide;
            }

            settings.Add(new SettingItemBooleanSwitcher("s_enabled", Enabled, 0)
            {
                Text = loc._("s_enabled")
            });


            // Without a usable symbol (null or Fake state), the editor steps by 0.00001 with 5
            // decimals; otherwise it steps by the tick size (e.g. a 0.25 tick steps by 0.25) with
            // the precision CoreMath derives from that tick.
            double decimalIncrement = 0.00001;
            int decimalPlaces = 5;
            if (Symbol != null && Symbol.State != BusinessObjectState.Fake)
            {
                decimalIncrement = Symbol.TickSize;
                decimalPlaces = CoreMath.GetValuePrecision((decimal)Symbol.TickSize);
            }

            // The editor is seeded with the first point's price coordinate, which is the level
            // ProcessQuote tests.
            settings.Add(new SettingItemDouble("s_alert_value", Points[0][1], 5)
            {
                Text = loc._("s_alert_value"),
                Increment = decimalIncrement,
                DecimalPlaces = decimalPlaces
            });

            // The setter casts the chosen value (0 or 1) straight to AlertLabelPositionSide, so
            // these numbers must equal that enum's values.
            settings.Add(new SettingItemSelectorLocalized("s_alert_label_position", new SelectItem("Alert Label Position", (int)LabelPositionSide),
                new List<SelectItem>
                {
                    new("Left", 0),
                    new("Right", 1),
                }, 0)
            {
                Text = loc._("Alert Position"),
            });

            // The three cross types are offered as 1, 2 and 3 and cast back to AlertCrossType in
            // the setter; GetItemByValue picks the current type's entry as the initial selection.
            var alertCrossTypeValues = new List<SelectItem> { new(loc._("Cross"), 1), new(loc._("Cross Above"), 2), new(loc._("Cross Below"), 3) };
            settings.Add(new SettingItemSelectorLocalized("s_alert_cross_type", alertCrossTypeValues.GetItemByValue((int)CrossType), alertCrossTypeValues, 10)
            {
                Text = loc._("Type")
            });

            // Disable, Notify and Remove are offered as 0, 1 and 2, and the setter casts the
            // chosen number back to AlertPostExecutionType.
            var alertPostExecutionValues = new List<SelectItem> { new(loc._("Disable"), 0), new(loc._("Notify"), 1), new(loc._("Remove"), 2) };
            settings.Add(new SettingItemSelectorLocalized("s_alert_post_exec", alertPostExecutionValues.GetItemByValue((int)PostExecutionType), alertPostExecutionValues, 15)
            {
                Text = loc._("Post Execution")
            });

            settings.Add(new SettingItemString("s_alert_text", AlertText, 25)
            {
                Text = loc._("User Text")
            });

            // Only color, style and width are read back in the setter; Enabled is fixed to true
            // and the checkbox is hidden.
            var lineOptions = new LineOptions
            {
                Color = LineColor,
                Width = Width,
                Enabled = true,
                LineStyle = Style,
                WithCheckBox = false,
            };
            settings.Add(new SettingItemLineOptions("s_lineOptions", lineOptions, 30)
            {
                Text = loc._("Line")
            });

            return settings;
        }
        set
        {
            // The base class applies its items first, so the values read below win over anything
            // the base setter assigned to the same properties.
            base.Settings = value;

            // Each item is optional: a missing name leaves the current value unchanged.
            var item = value.GetItemByName("s_enabled");
            if (item != null)
            {
                // Assigning false here also clears the crossing history through the property
                // setter.
                Enabled = (bool)item.Value;
            }

            item = value.GetItemByName("s_alert_value");
            if (item != null)
            {
                // The alert level is written into the first point's price coordinate, which moves
                // both the drawn line and the level ProcessQuote compares against.
                Points[0][1] = (double)item.Value;
            }

            item = value.GetItemByName("s_alert_cross_type");
            if (item != null)
            {
                // The item's Value is a SelectItem whose own Value is unboxed to int and then cast
                // to the enum.
                CrossType = (AlertCrossType)(int)((SelectItem)item.Value).Value;
            }

            item = value.GetItemByName("s_alert_label_position");
            if (item != null)
            {
                LabelPositionSide = (AlertLabelPositionSide)(int)((SelectItem)item.Value).Value;
            }

            item = value.GetItemByName("s_alert_post_exec");
            if (item != null)
            {
                PostExecutionType = (AlertPostExecutionType)(int)((SelectItem)item.Value).Value;
            }

            item = value.GetItemByName("s_alert_text");
            if (item != null)
            {
                AlertText = (string)item.Value;
            }

            // The pattern match skips this block when the item is missing or carries no
            // LineOptions; the single chosen style is applied to both the line and its ray.
            if (value.GetItemByName("s_lineOptions") is SettingItemLineOptions lineOptionsItem && lineOptionsItem.Value is LineOptions lineOptions)
            {
                LineColor = lineOptions.Color;
                Style = lineOptions.LineStyle;
                StyleRay = lineOptions.LineStyle;
                Width = lineOptions.Width;
            }
        }
    }
    /// <summary>
    /// Default settings list
    /// </summary>
    public override IList<SettingItem> DefaultSetting
    {
        get
        {
            IList<SettingItem> defaultSettings = base.DefaultSetting;

            // The enabled switch is removed from the defaults list if it is present, so the
            // defaults returned here carry no enabled state.
            var item = defaultSettings.GetItemByName("s_enabled");
            if (item != null)
            {
                defaultSettings.Remove(item);
            }
            return defaultSettings;
        }
    }
    /// <summary>
    /// Processing the updated quote to check for an alert
    /// </summary>
    public bool ProcessQuote(double price, Chart chart, Symbol symbol, out string alertText, out string alertName)
    {
        // Returns true only when the move from the stored previous value to the new value crosses
        // this level in a direction that CrossType accepts; otherwise alertText and alertName stay
        // null. Enabled is not consulted here.
        double linePrice = Points[0][1];
        var crossType = AlertCrossType.None;

        bool crossResult = false;
        alertText = null;
        alertName = null;

        // Window 0 compares the quote itself; any other window number compares the indicator
        // series shown in that chart window.
        if (WinNum == 0) // Symbol price case
        {
            // Classification is skipped while the stored previous quote counts as NaN-or-default,
            // as it does after construction or after disabling.
            if (!_previousValueQuote.IsNanOrDefault())
            {
                // A rise from under the level to at or over it is labelled CrossBelow, and a fall
                // from over the level to at or under it is labelled CrossAbove. For a level of
                // 100, previous 99.5 then price 100.2 gives CrossBelow, but previous 100 then
                // price 101 gives nothing, because 100 is not under the level.
                if (_previousValueQuote < linePrice && price >= linePrice)
                {
                    crossType = AlertCrossType.CrossBelow;
                }
                else if (_previousValueQuote > linePrice && price <= linePrice)
                {
                    crossType = AlertCrossType.CrossAbove;
                }
            }

            // The new price becomes the previous one whether or not the alert fires.
            _previousValueQuote = price;
            // Cross accepts either direction; a CrossType outside these three cases leaves
            // crossResult false.
            switch (CrossType)
            {
                case AlertCrossType.Cross:
                    crossResult = crossType == AlertCrossType.CrossAbove || crossType == AlertCrossType.CrossBelow;
                    break;
                case AlertCrossType.CrossAbove:
                    crossResult = crossType == AlertCrossType.CrossAbove;
                    break;
                case AlertCrossType.CrossBelow:
                    crossResult = crossType == AlertCrossType.CrossBelow;
                    break;
            }

            if (crossResult)
            {
                // The message shows the line's level formatted by the symbol, not the quote that
                // crossed it.
                alertText = "Alert on price " + symbol.FormatPrice(linePrice) + " has been triggered";
                alertName = "Alert on Symbol";
            }
        }
        else // Indicator case
        {
            // The window at WinNum must be a ChartWindow for this cast to succeed.
            foreach (ChartIndicatorRenderer indicatorRenderer in ((ChartWindow)chart.Windows[WinNum]).IndicatorStorageRenderer.Indicators)
            {
                // Hidden indicators are neither tested nor have their stored values updated.
                if (indicatorRenderer.Visible)
                {
                    for (int i = 0; i < indicatorRenderer.Indicator.LinesSeries.Length; i++)
                    {
                        // Each series index i is read with GetValue(0, i) and tracked separately
                        // under its indicator and index.
                        double indicatorPrice = indicatorRenderer.Indicator.GetValue(0, i);
                        crossType = AlertCrossType.None;
                        double previousPrice = double.NaN;
                        // A missing indicator or series entry leaves previousPrice as NaN, so the
                        // first value seen for that series only seeds history.
                        if (_indicatorPreviousValues.TryGetValue(indicatorRenderer.Indicator, out var indicatorValues))
                        {
                            if (indicatorValues.TryGetValue(i, out var value))
                            {
                                previousPrice = value;
                            }
                        }

                        if (!previousPrice.IsNanOrDefault())
                        {
                            if (previousPrice < linePrice && indicatorPrice >= linePrice)
                            {
                                crossType = AlertCrossType.CrossBelow;
                            }
                            else if (previousPrice > linePrice && indicatorPrice <= linePrice)
                            {
                                crossType = AlertCrossType.CrossAbove;
                            }
                        }

                        // The inner per-series dictionary is created the first time an indicator
                        // is seen.
                        if (!_indicatorPreviousValues.ContainsKey(indicatorRenderer.Indicator))
                        {
                            _indicatorPreviousValues[indicatorRenderer.Indicator] = new Dictionary<int, double>();
                        }
                        _indicatorPreviousValues[indicatorRenderer.Indicator][i] = indicatorPrice;

                        switch (CrossType)
                        {
                            case AlertCrossType.Cross:
                                crossResult = crossType == AlertCrossType.CrossAbove || crossType == AlertCrossType.CrossBelow;
                                break;
                            case AlertCrossType.CrossAbove:
                                crossResult = crossType == AlertCrossType.CrossAbove;
                                break;
                            case AlertCrossType.CrossBelow:
                                crossResult = crossType == AlertCrossType.CrossBelow;
                                break;
                        }

                        if (crossResult)
                        {
                            // Unlike the symbol case, this message reports the indicator value
                            // that crossed rather than the line's level.
                            alertText = "Alert on indicator price " + symbol.FormatPrice(indicatorPrice) + " has been triggered";
                            alertName = "Alert on Indicator " + indicatorRenderer.Indicator.Name;
                            // Stops at the first crossing series; the remaining series and
                            // indicators miss their update this call, so they
                            // compare against an older value next time.
                            break;
                        }
                    }
                    // Leaves the outer indicator loop as well once a series has fired.
                    if (crossResult)
                    {
                        break;
                    }
                }
            }
        }

        // The user's text is appended after ". " only when an alert fired and the text is
        // non-empty, e.g. "...has been triggered. " followed by that text.
        if (crossResult && !string.IsNullOrEmpty(AlertText))
        {
            alertText += ". " + AlertText;
        }

        return crossResult;
    }
}
