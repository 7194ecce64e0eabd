/*
 * Backs a Fibonacci arc drawing on two anchor points, with 400 additional points reserved. Its
 * default levels are 38.2, 50 and 61.8. Settings adds a full-arc flag, a font, a font/billet
 * colour pair and a data format selector, and the setter reads each of these back by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <inheritdoc />
public class FibonacciArcDataCacheTool : BaseFibonacciDataCacheTool
{
    public bool showFullArc;

    /// <inheritdoc />
    public override DrawingType Type => DrawingType.FibonacciArc;
    public ArcBilletlocation billetLocation = ArcBilletlocation.fixedBot;
    public DataFormat dataFormat = DataFormat.Percent;

    /// <inheritdoc />
    public FibonacciArcDataCacheTool()
    {
        // Covers the two anchor points plus the 400 additional points declared below.
        InitPoints(402);
    }

    /// <inheritdoc />
    protected override void InitBlock()
    {
        base.InitBlock();
        // Levels are given in percent.
        InitFibLines(new[] { 38.2, 50.0, 61.8 });

        showFullArc = false;
    }

    /// <inheritdoc />
    public override int MaxPointsCount => 2;

    /// <inheritdoc />
    public override int MinPointsCount => 2;

    /// <inheritdoc />
    public override int AdditionalPointsCount { get { return 400; } }

    /// <inheritdoc />
    public override IList<SettingItem> Settings
    {
        get
        {
            var settings = base.Settings;
            var dataFormatSelectItems = new List<SelectItem>
            {
                new SelectItem(loc._(EnumExtensions.GetDescription(DataFormat.None), null, j.ll.걢걃()), (int)DataFormat.None),
                new SelectItem(loc._(EnumExtensions.GetDescription(DataFormat.Percent), null, j.ll.걢걃()), (int)DataFormat.Percent)
            };
            // Font and colour items are enabled only while the dataFormat selector holds the
            // Percent item, which the list above always contains.
            var percentRelation = new SettingItemRelationEnability(nameof(dataFormat), dataFormatSelectItems.First(x => (int)x.Value == (int)DataFormat.Percent));

            // Item names come from nameof, so the getter and setter keys follow the member names,
            // and renaming a member changes the stored key.
            settings.Add(new SettingItemBoolean(nameof(showFullArc), showFullArc, 1)
            {
                Text = loc._("Show Full Arc", null, j.ll.걢걃())
            });
            settings.Add(new SettingItemFont(nameof(Font), Font, 32)
            {
                Text = loc._("Font", null, j.ll.걢걃()),
                Relation = percentRelation
            });
            settings.Add(new SettingItemPairColor(nameof(FontColor), new PairColor(FontColor, BilletColor,
                loc._("Font color", null, j.ll.걢걃()), loc._("Billet color", null, j.ll.걢걃())), 33) { Text = loc._("Font colors", null, j.ll.걢걃()), Relation = percentRelation });
            // The current selection is looked up by value in the same list the selector offers.
            settings.Add(new SettingItemSelectorLocalized(nameof(dataFormat), dataFormatSelectItems.GetItemByValue((int)dataFormat), dataFormatSelectItems, 5)
            {
                Text = loc._("Direct data format", null, j.ll.걢걃())
            });
            return settings;
        }
        set
        {
            base.Settings = value;
            var settingsHolder = new SettingsHolder(value);
            // Values are cast directly, so an item stored under one of these names with an
            // unexpected value type throws InvalidCastException.
            if (settingsHolder.TryGetValue(nameof(showFullArc), out var setting))
            {
                showFullArc = (bool)setting.Value;
            }
            if (settingsHolder.TryGetValue(nameof(Font), out setting))
            {
                Font = (Font)setting.Value;
            }
            if (settingsHolder.TryGetValue(nameof(FontColor), out setting))
            {
                var pairColor = (PairColor)setting.Value;
                FontColor = pairColor.Color1;
                BilletColor = pairColor.Color2;
            }
            if (settingsHolder.TryGetValue(nameof(dataFormat), out setting))
            {
                dataFormat = (DataFormat)((SelectItem)setting.Value).Value;
            }
        }
    }
}
