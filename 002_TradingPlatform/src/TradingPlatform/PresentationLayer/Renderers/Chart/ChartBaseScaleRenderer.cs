/*
 * Base for chart scale renderers. It keeps the settings object passed to its constructor and
 * exposes no setting items: each read returns a new empty list, and writes are ignored.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartBaseScaleRenderer : ChartBaseRenderer
{
    private ChartBaseScaleRendererSettings baseSettings;

    public ChartBaseScaleRendererOrientation Orientation;

    public override IList<SettingItem> Settings
    {
        get
        {
            return new List<SettingItem>();
        }
        set
        {
        }
    }

    public ChartBaseScaleRenderer(ChartBaseScaleRendererSettings settings)
    {
        baseSettings = settings;
    }
}
