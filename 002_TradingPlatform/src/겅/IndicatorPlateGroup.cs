/*
 * Specializes the generic plate group for indicator renderers. A plate counts as active when its
 * renderer is visible. Its toggle, last and middle buttons run visibility, remove and settings
 * commands through the chart's command processor. The context menu for the hovered plate offers
 * those actions plus duplicate, help and source code, and a templates submenu backed by
 * IndicatorTemplatesManager for the hovered renderer.
 */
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
    internal sealed class IndicatorPlateGroup : TradingPlatform.PresentationLayer.Plugins.Chart.Plates.ChartPlateRendererBase<PlateIndicator>
    {
        protected override string CollapseButtonGlyph => j.ll.걼겤();

        public IndicatorPlateGroup(Chart a) : base(a)
        {
        }

        protected override NativeContextMenu CreateContextMenu(TradingPlatform.BusinessLayer.Native.NativeMouseEventArgs a, ChartBase b)
        {
            // Built for the plate under the mouse; ChartPlateRenderer asks for this menu only when
            // the group reports a hovered plate. Each command becomes a menu item bound to the
            // chart's command processor that closes the menu on click.
            var source = new List<NativeMenuItem>
            {
                new ChangeIndicatorVisibilityChartCommand(hoveredPlate.Renderer).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close),
                new DuplicateIndicatorChartCommand(b as Chart, hoveredPlate.Renderer).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close),
                new RemoveIndicatorChartCommand(b as Chart, hoveredPlate.Renderer).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close),
                new NativeMenuSeparator(),
                new ShowIndicatorSettingsChartCommand(hoveredPlate.Renderer).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close),
                new OpenIndicatorHelpChartCommand(hoveredPlate.Renderer.Indicator).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close),
                new OpenIndicatorSourceCodeChartCommand(hoveredPlate.Renderer.Indicator).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close)
            };

            // The templates submenu starts with fixed entries: set as default, save as template,
            // and a separator. One child per saved template is appended below them.
            var templatesItem = new NativeMenuItem
            {
                Text = loc._(j.ll.걼걦(), null, j.ll.걼격()),
                Items = new List<NativeMenuItem>
                {
                    new SetAsDefaultChartCommand(hoveredPlate.Renderer).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close),
                    new NativeMenuItem
                    {
                        Text = loc._(j.ll.걼걛(), null, j.ll.걼격()),
                        Tag = hoveredPlate.Renderer,
                        Action = item =>
                        {
                            // The renderer comes from Tag, fixed when the menu was built. Reading
                            // hoveredPlate at click time could yield another plate or none,
                            // because hover may have changed since then.
                            if (item.Tag is ChartIndicatorRenderer renderer)
                            {
                                global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.SaveAsTemplate(renderer);
                            }
                        }
                    },
                    new NativeMenuSeparator()
                }
            };
            source.Add(templatesItem);

            // With no saved templates the submenu holds only the fixed entries.
            foreach (global::ChartTemplates.ChartObjectTemplate template in global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.GetTemplates(hoveredPlate.Renderer))
            {
                // Each template gets its own apply, rename and remove entries. The lambdas capture
                // the per-iteration template variable, so each entry acts on its own template.
                templatesItem.Items.Add(new NativeMenuItem
                {
                    Text = template.Name,
                    Items = new List<NativeMenuItem>
                    {
                        new NativeMenuItem
                        {
                            Text = loc._(j.ll.걼걅(), null, j.ll.걼격()),
                            Tag = hoveredPlate.Renderer,
                            Action = item =>
                            {
                                if (item.Tag is ChartIndicatorRenderer renderer)
                                {
                                    global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.ApplyTemplate(template, renderer);
                                }
                            }
                        },
                        new NativeMenuItem
                        {
                            Text = loc._(j.ll.겨(), null, j.ll.걼격()),
                            Action = item => global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.RenameTemplate(template)
                        },
                        new NativeMenuItem
                        {
                            Text = loc._(j.ll.걼겑(), null, j.ll.걼격()),
                            Action = item => global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.RemoveTemplate(template)
                        }
                    }
                });
            }

            // The menu is created empty and then given the assembled list as its items.
            return new NativeContextMenu(new NativeMenuItem[0])
            {
                Items = source
            };
        }

        protected override void OnToggleButtonClicked(PlateIndicator a)
        {
            // Visibility is changed through the command processor rather than on the renderer
            // directly.
            chart.CommandProcessor.ExecuteCommand(new ChangeIndicatorVisibilityChartCommand(a.Renderer));
        }

        protected override void OnLastButtonClicked(PlateIndicator a)
        {
            chart.CommandProcessor.ExecuteCommand(new RemoveIndicatorChartCommand(chart, a.Renderer));
        }

        protected override void OnMiddleButtonClicked(PlateIndicator a)
        {
            chart.CommandProcessor.ExecuteCommand(new ShowIndicatorSettingsChartCommand(a.Renderer));
        }

        protected override bool IsPlateActive(PlateIndicator a)
        {
            // Also decides the plate's look in the base group, such as the overlay accent fill.
            return a.Renderer.Visible;
        }
    }
}
