/*
 * Builds the chart's default context menu as a tree of NativeMenuItem objects. Each action is a
 * chart command constructed with this chart and wrapped by ToNativeMenuItem, which binds it to the
 * chart's CommandProcessor. NativeMenuSeparator entries divide the menu into groups: symbol and
 * objects, chart display settings, overlays/indicators/drawings/extra elements, view toggles, and
 * export/refresh/settings. Most submenu contents are computed while the menu is built, from the
 * Model, ChartUtils and the Instrument. The rollover submenu is the exception: its items are
 * produced by a function stored on the menu item.
 */
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using System.Linq;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public partial class Chart : ChartBase, ICustomizable, IScrollableChart, ICrosshairable, IMvcView<ModelDataType>, IChart
    {
        /// <summary>
        /// Every call builds a new list and new command instances bound to this chart, so a caller
        /// can change the returned list without affecting later calls. The method is virtual, so a
        /// derived chart can replace the whole menu or call this one and change its result.
        /// </summary>
        protected virtual List<NativeMenuItem> GetDefaultChartMenu()
        {
            // The top group holds the two actions that open other windows, symbol lookup and the
            // objects manager, followed by a separator that closes the group.
            var result = new List<NativeMenuItem>()
            {
                new OpenSymbolLookupChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                new ShowObjectsManagerChartCommand(this).ToNativeMenuItem(this.CommandProcessor),

                new NativeMenuSeparator(),
            };

            // Chart style submenu with one ChangeStyleChartCommand per ChartDrawingType, six in
            // all, in list order. A new drawing style only appears in the menu if a command for it
            // is added here.
            var subMenuItem = new NativeMenuItem()
            {
                Text = loc._(LocKey.ChangingChartStyle),
                
                Items = new List<NativeMenuItem>()
                {
                    new ChangeStyleChartCommand(this, ChartDrawingType.Candle).ToNativeMenuItem(this.CommandProcessor),
                    new ChangeStyleChartCommand(this, ChartDrawingType.Bar).ToNativeMenuItem(this.CommandProcessor),
                    new ChangeStyleChartCommand(this, ChartDrawingType.Line).ToNativeMenuItem(this.CommandProcessor),
                    new ChangeStyleChartCommand(this, ChartDrawingType.DotLine).ToNativeMenuItem(this.CommandProcessor),
                    new ChangeStyleChartCommand(this, ChartDrawingType.Area).ToNativeMenuItem(this.CommandProcessor), 
                    new ChangeStyleChartCommand(this, ChartDrawingType.Mitano).ToNativeMenuItem(this.CommandProcessor), 
                }
            };
            // subMenuItem is reassigned several times below, but each value is added to result
            // before the variable receives a new object. Reordering an assignment ahead of its Add
            // would drop a submenu or add the same one twice.
            result.Add(subMenuItem);

            // Aggregation is a single command item, not a submenu like style and range.
            result.Add(new ChangeAggregationChartCommand(this).ToNativeMenuItem(this.CommandProcessor));

            // The range choices come from Model.GetAllowedRanges() and are materialised with
            // ToList while the menu is built. Ranges allowed later are not reflected until the
            // menu is rebuilt. If the model returns no ranges, the submenu is still added, but
            // with an empty item list.
            result.Add(new NativeMenuItem()
            {
                Text = loc._(LocKey.ChangingRange),
                Items = Model.GetAllowedRanges().Select(f => this.ToRangeMenuItem(f)).ToList()
            });

            // History type choices come from ChartUtils.GetAllowedHistoryTypeItems, given this
            // chart, and each one is converted by ToHistoryTypeMenuItem. Like the range list, they
            // are evaluated immediately.
            subMenuItem = new NativeMenuItem()
            {
                Text = loc._(LocKey.ChangeHistoryType),
                Items = ChartUtils.GetAllowedHistoryTypeItems(this).Select(f => this.ToHistoryTypeMenuItem(f)).ToList()
            };
            result.Add(subMenuItem);

            // The rollover submenu is added only when the chart's instrument passes
            // IsAllowedForRollover. For other instruments the menu goes directly from history type
            // to the separator.
            if (this.Instrument.IsAllowedForRollover())
            {
                // Unlike the other submenus, this one sets ItemsInitizalizationFunc instead of
                // Items. The lambda captures this chart and queries
                // Model.GetRolloverMenuItemsByOption(RolloverOption.CurrentPosition) each time it
                // is invoked, not when this method runs. That way the rollover entries reflect the
                // model at the moment they are requested.
                result.Add(new NativeMenuItem()
                {
                    Text = loc._(LocKey.ChangeRollover),
                    ItemsInitizalizationFunc = ()=> this.Model.GetRolloverMenuItemsByOption(RolloverOption.CurrentPosition).Select(item => this.CreateRolloverMenuItem(item)).ToList()
                    
                });
            }

            // This separator ends the display settings group (style, aggregation, range, history
            // type, rollover).
            result.Add(new NativeMenuSeparator());

            // Overlays submenu: open the overlay screen, then show all and hide all, then remove
            // all, each group set off by a separator. The text argument replaces the commands'
            // default label with the generic ShowAll/HideAll keys, so the same short labels repeat
            // across the overlays, indicators and drawings submenus.
            subMenuItem = new NativeMenuItem()
            {
                Text = loc._(LocKey.ChartOverlays),
                Items = new List<NativeMenuItem>()
                {
                    new OpenOverlayScreenChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new NativeMenuSeparator(),
                    new ShowAllOverlaysChartCommand(this).ToNativeMenuItem(this.CommandProcessor, text: LocKey.ShowAll),
                    new HideAllOverlaysChartCommand(this).ToNativeMenuItem(this.CommandProcessor, text: LocKey.HideAll),
                    new NativeMenuSeparator(),
                    new RemoveAllOverlaysChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                }
            };
            result.Add(subMenuItem);

            // Indicators submenu with the same layout as the overlays submenu, with the indicator
            // lookup in place of the overlay screen.
            subMenuItem = new NativeMenuItem()
            {
                Text = loc._(LocKey.ChartIndicators),
                Items = new List<NativeMenuItem>()
                {
                    new OpenIndicatorsLookupChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new NativeMenuSeparator(),
                    new ShowAllIndicatorsChartCommand(this).ToNativeMenuItem(this.CommandProcessor, text: LocKey.ShowAll),
                    new HideAllIndicatorsChartCommand(this).ToNativeMenuItem(this.CommandProcessor, text: LocKey.HideAll),
                    new NativeMenuSeparator(),
                    new RemoveAllIndicatorsChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                }
            };
            result.Add(subMenuItem);

            // Drawings submenu: six category submenus, each holding one
            // CreationDrawingChartCommand per DrawingType, then the drawing management commands.
            // RemoveMultipleDrawingsChartCommand appears twice, built with false and with true.
            // The two entries differ only in that constructor flag and are placed in different
            // groups.
            result.Add(new NativeMenuItem()
            {
                Text = loc._(LocKey.ChartDrawings),
                Items = new List<NativeMenuItem>()
                {

                    new NativeMenuItem()
                    {
                        // Each category's Text is a localized heading, and its items are grouped
                        // by that heading only. A new DrawingType gets a menu entry only when a
                        // CreationDrawingChartCommand for it is added to one of these lists, or to
                        // the additional elements submenu below.
                        Text = loc._(LocKey.LinesHorizontalLines),
                        Items = new List<NativeMenuItem>()
                        {
                            new CreationDrawingChartCommand(this, DrawingType.TrendLine).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.TrendSegment).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.RayLine).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.HorizontalLine).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.HorizontalRayLine).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.VerticalLine).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.ExtendedLine).ToNativeMenuItem(this.CommandProcessor),
                        }

                    },
                    new NativeMenuItem()
                    {
                        Text = loc._(LocKey.ParallelChannels),
                        Items = new List<NativeMenuItem>()
                        {
                            new CreationDrawingChartCommand(this, DrawingType.ParallelChannel).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.ParallelLines).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.ParallelRegression).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.ParallelStdDev).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.BollingerBand).ToNativeMenuItem(this.CommandProcessor), 
                        }

                    },
                    new NativeMenuItem()
                    {
                        Text = loc._(LocKey.RetracementsProjections),
                        Items = new List<NativeMenuItem>()
                        {
                            new CreationDrawingChartCommand(this, DrawingType.LineFan).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.FibonacciRetracement).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.FibonacciExtension).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.GartleyPattern).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.FibonacciArcs).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.FibonacciChannel).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.FibonacciTimeZones).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.FibonacciFans).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.SpeedResistanceLines).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.SpeedResistanceFan).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.LinearRegressionChannel).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.StandardDeviationChannel).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.RaffRegression).ToNativeMenuItem(this.CommandProcessor),

                        }

                    },
                    new NativeMenuItem()
                    {
                        Text = loc._(LocKey.GannDrawings),
                        Items = new List<NativeMenuItem>()
                        {
                            new CreationDrawingChartCommand(this, DrawingType.GannFan).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.GannSquare).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.GannBox).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.GannGrid).ToNativeMenuItem(this.CommandProcessor),
                        }
                        
                    },
                    new NativeMenuItem()
                    {
                        
                        Text = loc._(LocKey.SpecialLines),
                        Items = new List<NativeMenuItem>()
                        {
                            new CreationDrawingChartCommand(this, DrawingType.InfoLine).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.TrendByAngle).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.AndrewsPitchfork).ToNativeMenuItem(this.CommandProcessor),
                        }

                    },
                    new NativeMenuItem()
                    {
                        Text = loc._(LocKey.Patterns),
                        Items = new List<NativeMenuItem>() 
                        {
                            new CreationDrawingChartCommand(this, DrawingType.GannPatterns).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.ElliottWave).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.ElliottWaveCorrection).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.Abcd).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.Head_Shoulders).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.Butterfly).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.FibonacciBaseLine).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.Pentagon).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.XABCD).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.Thompson).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.Camel).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.ThreeDrives).ToNativeMenuItem(this.CommandProcessor),
                            new CreationDrawingChartCommand(this, DrawingType.FiveZero).ToNativeMenuItem(this.CommandProcessor),
                        }
                    },
                    new NativeMenuSeparator(),
                    new RemoveMultipleDrawingsChartCommand(this,false).ToNativeMenuItem(this.CommandProcessor),
                    new NativeMenuSeparator(),
                    new CopySelectedDrawingsChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new PasteSelectedDrawingsChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new NativeMenuSeparator(),
                    new ShowAllDrawingsChartCommand(this).ToNativeMenuItem(this.CommandProcessor, text: LocKey.ShowAll),
                    new HideAllDrawingsChartCommand(this).ToNativeMenuItem(this.CommandProcessor, text: LocKey.HideAll),
                    new NativeMenuSeparator(),
                    new RemoveMultipleDrawingsChartCommand(this, true).ToNativeMenuItem(this.CommandProcessor),
                }
            });

            // Additional elements submenu: the volume analysis toolbar, visibility commands for
            // clusters, left and right profiles, time statistics and the time histogram, and time
            // and sales. It also holds two drawing creation commands, CorrelationProfile and
            // TimeStatistics, which are listed here and not in the drawings submenu, and ends with
            // the volume analysis settings command.
            subMenuItem = new NativeMenuItem()
            {
                Text = loc._(LocKey.AdditionalElements),
                Items = new List<NativeMenuItem>()
                {
                    new ShowVolumeAnalysisToolbarChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new NativeMenuSeparator(),
                    new SetClusterVisibilityChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new SetLeftProfileVisibilityChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new SetRightProfileVisibilityChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new SetTimeStatisticsVisibilityChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new SetTimeHistogramVisibilityChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new ShowTimeAndSalesChartCommand(this).ToNativeMenuItem(this.CommandProcessor),
                    new NativeMenuSeparator(),
                    new CreationDrawingChartCommand(this, DrawingType.CorrelationProfile).ToNativeMenuItem(this.CommandProcessor),
                    new CreationDrawingChartCommand(this, DrawingType.TimeStatistics).ToNativeMenuItem(this.CommandProcessor),
                    new NativeMenuSeparator(),
                    new OpenVolumeAnalysisSettingsChartCommand(this).ToNativeMenuItem(this.CommandProcessor)
                    
                }
            };
            // Added after drawings, so the overlays, indicators, drawings and additional elements
            // submenus keep their order inside the group that the separator below closes.
            result.Add(subMenuItem);

            // This separator sets the View submenu apart as its own group.
            result.Add(new NativeMenuSeparator());

            // The View submenu is the only item built here that sets Tag, to LocKey.View, which
            // gives it a key that does not depend on the translated Text. All its items pass
            // NativeMenuClickType.Classic, while every other ToNativeMenuItem call in this method
            // uses that method's default click type.
            subMenuItem = new NativeMenuItem()
            {
                Text = loc._(LocKey.View),
                Tag = LocKey.View,
                Items = new List<NativeMenuItem>()
                {
                    new ShowPreviousCloseLineChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowDayHighLowChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowPriceRangeChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new NativeMenuSeparator(),
                    new ShowTimeToNextBarChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowInfoWindowChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowVolumeChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowCrosshairChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowGridTimeChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowGridPriceChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowToolbarChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowQuickOrderEntryChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowTradingToolbarChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowObjectsToolbarChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic),
                    new ShowSymbolDescriptionChartCommand(this).ToNativeMenuItem(this.CommandProcessor,NativeMenuClickType.Classic)
                }
            };
            // Added after the additional elements group and before the final separator, so View
            // sits alone between two separators.
            result.Add(subMenuItem);

            // The last group holds the chart-wide actions: export, the two refresh commands and
            // settings.
            result.Add(new NativeMenuSeparator());

            // Export acts on this chart through the same CommandProcessor as every other item.
            result.Add(new ExportChartCommand(this).ToNativeMenuItem(this.CommandProcessor));
            // Two RefreshChartCommand items are added, built with true and with false. They are
            // separate menu entries that differ only in that flag.
            result.Add(new RefreshChartCommand(this, true).ToNativeMenuItem(this.CommandProcessor));
            result.Add(new RefreshChartCommand(this, false).ToNativeMenuItem(this.CommandProcessor));
            // Chart settings is the last entry, so it ends the menu.
            result.Add(new OpenChartSettingsCommand(this).ToNativeMenuItem(this.CommandProcessor));

            // The list is returned as built. A caller or an override can add, remove or reorder
            // entries before the menu is shown.
            return result;
        }
    }
}
