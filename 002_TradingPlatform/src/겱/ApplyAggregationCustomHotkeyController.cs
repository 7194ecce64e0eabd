/*
 * Hotkey row whose button shows and edits a history aggregation together with a date range.
 * Populate applies the stored values once. A click opens a plugin with a TimeFrameParameters whose
 * callback is ApplyTimeFrame, so a choice made there is written back into the hotkey information
 * and the button text.
 */
namespace 겱;

using System;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

internal class ApplyAggregationCustomHotkeyController : ButtonCustomHotkeyController
{

    private readonly ApplyAggregationCustomHotkeyInformation _CustomHotkeyInformation;

    public ApplyAggregationCustomHotkeyController(IHtmlBindable bindedObject, ApplyAggregationCustomHotkeyInformation customHotkeyInformation, string elementId = default) : base(bindedObject, customHotkeyInformation, elementId)
    {
        _CustomHotkeyInformation = customHotkeyInformation;
    }


    protected override void OnPopulate()
    {
        base.OnPopulate();
        // Runs after base.OnPopulate has populated the button, so the stored aggregation becomes
        // the button text.
        this.ApplyTimeFrame(_CustomHotkeyInformation.Aggregation, _CustomHotkeyInformation.Range);
    }

    protected override void OnButtonClick(object sender, EventArgs e)
    {
        // Only the button's location is passed to the plugin, not its size.
        var buttonBounds = _ButtonViewController.Bounds;
        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
        {
            Name = j.ll.걎겤(),
            Parameters = new PluginParameters(j.ll.걉(), new TimeFrameParameters
            {
                Aggregation = _CustomHotkeyInformation.Aggregation,
                Range = _CustomHotkeyInformation.Range,
                OnSelectedValueCallback = this.ApplyTimeFrame
            }).Add(j.ll.겵(), buttonBounds.Location)
        });
    }

    /// <summary>
    /// Shared by populate and the picker callback; it writes both values back before UpdateWarning() and then
    /// refreshes the button text.
    /// </summary>
    private void ApplyTimeFrame(TradingPlatform.BusinessLayer.HistoryAggregation aggregation, DateTimeRange range)
    {
        this._CustomHotkeyInformation.Aggregation = aggregation;
        this._CustomHotkeyInformation.Range = range;
        this.UpdateWarning();
        // The text is the aggregation's string form; the range is not shown on the button.
        this._ButtonViewController.Text = $"{aggregation}";
    }
}
