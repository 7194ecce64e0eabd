using j;
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;

namespace 겅
{
    /// <summary>
    /// Legend group for indicator plates. Each handler sends its action through the chart's command
    /// processor instead of changing the renderer directly.
    /// </summary>
    internal sealed class IndicatorPlateGroup : 걼.걼갿<PlateIndicator>
    {
        protected override string CollapseButtonGlyph => j.ll.걼겤();

        public IndicatorPlateGroup(Chart a) : base(a)
        {
        }

        protected override NativeContextMenu 겅(TradingPlatform.BusinessLayer.Native.NativeMouseEventArgs a, ChartBase b)
        {
            // Duplicate and Remove receive b through "as", so a ChartBase that is not a Chart
            // reaches those commands as null. Every entry uses NativeMenuClickType.Close.
            var source = new List<NativeMenuItem>
            {
                new ChangeIndicatorVisibilityChartCommand(걡겥.Renderer).ToNativeMenuItem(걡겚.CommandProcessor, NativeMenuClickType.Close),
                new DuplicateIndicatorChartCommand(b as Chart, 걡겥.Renderer).ToNativeMenuItem(걡겚.CommandProcessor, NativeMenuClickType.Close),
                new RemoveIndicatorChartCommand(b as Chart, 걡겥.Renderer).ToNativeMenuItem(걡겚.CommandProcessor, NativeMenuClickType.Close),
                new NativeMenuSeparator(),
                new ShowIndicatorSettingsChartCommand(걡겥.Renderer).ToNativeMenuItem(걡겚.CommandProcessor, NativeMenuClickType.Close),
                new OpenIndicatorHelpChartCommand(걡겥.Renderer.Indicator).ToNativeMenuItem(걡겚.CommandProcessor, NativeMenuClickType.Close),
                new OpenIndicatorSourceCodeChartCommand(걡겥.Renderer.Indicator).ToNativeMenuItem(걡겚.CommandProcessor, NativeMenuClickType.Close)
            };

            var templatesItem = new NativeMenuItem
            {
                Text = loc._(j.ll.걼걦(), (string)null, j.ll.걼격()),
                Items = new List<NativeMenuItem>
                {
                    new SetAsDefaultChartCommand(걡겥.Renderer).ToNativeMenuItem(걡겚.CommandProcessor, NativeMenuClickType.Close),
                    new NativeMenuItem
                    {
                        Text = loc._(j.ll.걼걛(), (string)null, j.ll.걼격()),
                        Tag = 걡겥.Renderer,
                        Action = item =>
                        {
                            // Tag holds the renderer captured when the menu was built. If Tag is
                            // not a ChartIndicatorRenderer, including null, the click does
                            // nothing.
                            if (item.Tag is ChartIndicatorRenderer renderer)
                            {
                                global::걼.걼걛.Instance.걤(renderer);
                            }
                        }
                    },
                    new NativeMenuSeparator()
                }
            };
            source.Add(templatesItem);

            // Adds one submenu per template returned for this renderer. If none are returned, the
            // templates menu ends with its separator.
            foreach (겔 template in global::걼.걼걛.Instance.겅(걡겥.Renderer))
            {
                templatesItem.Items.Add(new NativeMenuItem
                {
                    Text = template.Name,
                    Items = new List<NativeMenuItem>
                    {
                        new NativeMenuItem
                        {
                            Text = loc._(j.ll.걼걅(), (string)null, j.ll.걼격()),
                            Tag = 걡겥.Renderer,
                            Action = item =>
                            {
                                // Same guard as above. Only a ChartIndicatorRenderer tag lets the
                                // template be applied.
                                if (item.Tag is ChartIndicatorRenderer renderer)
                                {
                                    // C# gives a foreach variable a fresh copy on each pass, so
                                    // each lambda keeps its own template and not the last one in
                                    // the list.
                                    global::걼.걼걛.Instance.겅((TradingPlatform.BusinessLayer.Chart.IChartObjectTemplate)template, (ICustomizable)renderer);
                                }
                            }
                        },
                        new NativeMenuItem
                        {
                            Text = loc._(j.ll.겨(), (string)null, j.ll.걼격()),
                            Action = item => ((걏)global::걼.걼걛.Instance).겅((TradingPlatform.BusinessLayer.Chart.IChartObjectTemplate)template)
                        },
                        new NativeMenuItem
                        {
                            Text = loc._(j.ll.걼겑(), (string)null, j.ll.걼격()),
                            Action = item => ((걏)global::걼.걼걛.Instance).걼((TradingPlatform.BusinessLayer.Chart.IChartObjectTemplate)template)
                        }
                    }
                });
            }

            // The empty array only satisfies the constructor. Items is then replaced by the list
            // built above.
            return new NativeContextMenu(new NativeMenuItem[0])
            {
                Items = source
            };
        }

        protected override void 겅(PlateIndicator a)
        {
            걡겚.CommandProcessor.ExecuteCommand(new ChangeIndicatorVisibilityChartCommand(a.Renderer));
        }

        protected override void 걼(PlateIndicator a)
        {
            걡겚.CommandProcessor.ExecuteCommand(new RemoveIndicatorChartCommand(걡겚, a.Renderer));
        }

        protected override void 걤(PlateIndicator a)
        {
            걡겚.CommandProcessor.ExecuteCommand(new ShowIndicatorSettingsChartCommand(a.Renderer));
        }

        /// <summary>
        /// A plate counts as visible exactly when its renderer's Visible flag is set.
        /// </summary>
        protected override bool 겱(PlateIndicator a)
        {
            return a.Renderer.Visible;
        }
    }
}
