/*
 * Stores a chart's drawings as DataCacheTools and raises Added, Removed, Moved and
 * SelectionChanged as they change. Add numbers each tool from a static counter, stores it under
 * m_sync and relays its move and selection events. Remove undoes that, raises Removed, then calls
 * the tool's OnRemoved and Dispose. SaveDrawings writes the savable tools as groups inside an
 * invisible Drawings group, and LoadDrawings reads that layout back through GetDrawings and Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ToolsCache : IChartDrawingsCollection, IThemeChanged, IDisposable, ILifeless
    {
        private readonly List<DataCacheTool> m_list;

        private readonly object m_sync;

        /// <summary>
        /// Shared by all caches; starting at -1 makes the first id number 0.
        /// </summary>
        private static int lastIdNumber = -1;

        public event Action<DrawingEventArgs> Added;

        public event Action<DrawingEventArgs> Removed;

        public event Action<DrawingEventArgs> Moved;

        public event Action<DrawingSelectionEventArgs> SelectionChanged;

        public ToolsCache()
        {
            m_list = new List<DataCacheTool>();
            m_sync = new object();
        }

        /// <summary>
        /// Any other IDrawing throws ArgumentException before an id number is taken.
        /// </summary>
        public void Add(IDrawing drawing)
        {
            var dataCacheTool = drawing as DataCacheTool;
            if (dataCacheTool == null)
            {
                throw new ArgumentException(Resources._this_drawing_is_not_a_DataCacheTool);
            }
            // The number is the next of the sequence that every cache shares.
            dataCacheTool.IdNumber = GetNextIdNumber();
            // Only the list change is locked; Added subscribers run outside m_sync.
            lock (m_sync)
            {
                m_list.Add(dataCacheTool);
            }
            dataCacheTool.OnMoveToolEvent += DataCacheTool_PropertyChanged;
            dataCacheTool.OnSelectionStateChangedEvent += DataCacheTool_SelectionChanged;
            Added?.Invoke(new DrawingEventArgs(dataCacheTool));
        }

        /// <summary>
        /// The relays are detached first, so no later tool event reaches Moved or SelectionChanged,
        /// and Removed fires before OnRemoved and Dispose. A tool that is not in the list is still
        /// unhooked, announced and disposed.
        /// </summary>
        public void Remove(IDrawing drawing)
        {
            var dataCacheTool = drawing as DataCacheTool;
            if (dataCacheTool == null)
            {
                throw new ArgumentException(Resources._this_drawing_is_not_a_DataCacheTool);
            }
            dataCacheTool.OnMoveToolEvent -= DataCacheTool_PropertyChanged;
            dataCacheTool.OnSelectionStateChangedEvent -= DataCacheTool_SelectionChanged;
            lock (m_sync)
            {
                m_list.Remove(dataCacheTool);
            }
            Removed?.Invoke(new DrawingEventArgs(dataCacheTool));
            dataCacheTool.OnRemoved();
            dataCacheTool.Dispose();
        }

        /// <summary>
        /// Null or empty ids return null without searching; otherwise this returns the first tool
        /// with an equal Id, or null.
        /// </summary>
        public IDrawing FindById(string drawingId)
        {
            if (string.IsNullOrEmpty(drawingId))
            {
                return null;
            }
            return m_list.FirstOrDefault((DataCacheTool drawing) => drawing.Id == drawingId);
        }

        /// <summary>
        /// Returns a new list, so callers can remove drawings while iterating over it. The symbol
        /// filter matches on Name and ConnectionId and leaves out tools that have no Symbol.
        /// </summary>
        public List<IDrawing> GetAll(Symbol symbol = null)
        {
            if (symbol == null)
                return m_list.ToList<IDrawing>();

            return m_list.Where(x => x.Symbol != null && x.Symbol.Name == symbol.Name && x.Symbol.ConnectionId == symbol.ConnectionId).ToList<IDrawing>();
        }

        public void OnThemeChanged()
        {
            m_list.ForEach(delegate (DataCacheTool drawing)
            {
                drawing.ThemeChanged(applyToTable: true);
            });
        }

        /// <summary>
        /// Numbers come from one sequence for every cache, a chart's own and the one its symbol's charts share, and are
        /// not reused, so no two drawings that a chart shows share an id.
        /// </summary>
        private static int GetNextIdNumber()
        {
            return Interlocked.Increment(ref lastIdNumber);
        }

        /// <summary>
        /// The cursor position is dropped; subscribers get only the drawing and its state.
        /// </summary>
        private void DataCacheTool_SelectionChanged(DataCacheTool drawing, long cursorPosition, DrawingSelectionState state)
        {
            SelectionChanged?.Invoke(new DrawingSelectionEventArgs(drawing, state));
        }

        private void DataCacheTool_PropertyChanged(DataCacheTool drawing, long l)
        {
            Moved?.Invoke(new DrawingEventArgs(drawing));
        }

        /// <summary>
        /// Every element must be a DataCacheTool, because the loop casts it outside the try. Each
        /// group is named Resources._drawing plus the tool's Id. A tool that throws is logged and
        /// skipped, and a null sequence yields an empty Drawings group.
        /// </summary>
        public SettingItem SaveDrawings(IEnumerable<IDrawing> tools)
        {
            var list = new List<SettingItem>();
            if (tools != null)
            {
                foreach (var dataCacheTool in tools.Cast<DataCacheTool>())
                {
                    try
                    {
                        if (dataCacheTool.IsSavingAllowed)
                        {
                            list.Add(new SettingItemGroup(Resources._drawing + dataCacheTool.Id, dataCacheTool.Settings, 0));
                        }
                    }
                    catch (Exception ex)
                    {
                        Core.Instance.Loggers.Log(ex, Resources.Group_drawing_was_not_saved);
                    }
                }
            }
            return new SettingItemGroup(Resources.Drawings, list, 0)
            {
                VisibilityMode = VisibilityMode.Invisible
            };
        }

        /// <summary>
        /// Going through Add gives each loaded drawing a fresh id number and event relays; a
        /// drawing that fails to add is logged and the rest still load.
        /// </summary>
        public void LoadDrawings(SettingsHolder settingHolder)
        {
            foreach (var drawing in GetDrawings(settingHolder))
            {
                try
                {
                    Add(drawing);
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex, Resources.Failed_to_load_drawings);
                }
            }
        }

        /// <summary>
        /// Returns an empty list unless the holder has a Drawings SettingItemGroup whose value is a
        /// List&lt;SettingItem&gt;. Entries that are not groups are skipped, and one that fails to
        /// build is logged and skipped.
        /// </summary>
        private static List<IDrawing> GetDrawings(SettingsHolder settingsHolder)
        {
            var result = new List<IDrawing>();
            if (!settingsHolder.TryGetValue(Resources.Drawings, out SettingItem value) || !(value is SettingItemGroup) || !(((List<SettingItem>)value.Value) is List<SettingItem> list))
            {
                return result;
            }
            foreach (var settingItem in list)
            {
                try
                {
                    if (!(settingItem is SettingItemGroup) || !(settingItem.Value is List<SettingItem>))
                        continue;

                    var instrumentSettings = (List<SettingItem>)settingItem.Value;
                    // The Type entry picks the concrete tool class before the full settings are
                    // applied.
                    var drawing = DataCacheTool.Create((DrawingType)(instrumentSettings.GetItemByName(Resources.Type).Value));
                    drawing.Settings = instrumentSettings;
                    // A loaded drawing (a paste, a template's, a duplicate's) is its chart's own, whatever it was saved with.
                    drawing.Availability = DrawingAvailability.ThisChart;
                    result.Add(drawing);
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex, Resources.Failed_to_load_drawings);
                }
            }
            return result;
        }

        /// <summary>
        /// A tool that throws is logged, so the rest are still disposed; tools stay in m_list and
        /// their relays stay attached.
        /// </summary>
        public void Dispose()
        {
            IsAlive = false;
            foreach (DataCacheTool m in m_list)
            {
                try
                {
                    m.Dispose();
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
        }

        public bool IsAlive { get; private set; } = true;
    }
}
