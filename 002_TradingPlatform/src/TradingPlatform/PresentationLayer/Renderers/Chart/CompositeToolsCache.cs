/*
 * Presents one chart's drawings as a single collection backed by two stores: a per-instance cache
 * for drawings limited to this chart and a static cache shared by every instance. Calls are routed
 * by each drawing's Availability, and reads merge both stores. Events raised by either store are
 * re-raised from this object, so subscribers see changes from the shared cache made through any
 * chart. Dispose detaches from both stores but disposes only the instance store.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class CompositeToolsCache : IChartDrawingsCollection, IDisposable, IThemeChanged, ILifeless
    {
        /// <summary>
        /// Static and created lazily, so every instance in the process reads and writes the same
        /// store.
        /// </summary>
        private static ToolsCache _globalCache;
        private readonly ToolsCache _instanceCache;

        public static ToolsCache GlobalCache => _globalCache ??= new();

        public event Action<DrawingEventArgs> Added;
        public event Action<DrawingEventArgs> Moved;
        public event Action<DrawingEventArgs> Removed;
        public event Action<DrawingSelectionEventArgs> SelectionChanged;

        public CompositeToolsCache()
        {
            _instanceCache = new ToolsCache();

            _instanceCache.Added += OnAdded;
            _instanceCache.Moved += OnMoved;
            _instanceCache.Removed += OnRemoved;
            _instanceCache.SelectionChanged += OnSelectionChanged;

            // A change made to the shared cache from one chart fires these handlers in every live
            // instance.
            GlobalCache.Added += OnAdded;
            GlobalCache.Moved += OnMoved;
            GlobalCache.Removed += OnRemoved;
            GlobalCache.SelectionChanged += OnSelectionChanged;
        }

        /// <summary>
        /// Any availability other than ThisChart goes to the shared cache, so a drawing added here
        /// may show on other charts.
        /// </summary>
        public void Add(IDrawing drawing)
        {
            if (drawing.Availability == DrawingAvailability.ThisChart)
            {
                _instanceCache.Add(drawing);
            }
            else
            {
                GlobalCache.Add(drawing);
            }
        }

        public void Remove(IDrawing drawing)
        {
            if (drawing == null)
            {
                return;
            }

            if (drawing.Availability == DrawingAvailability.ThisChart)
            {
                _instanceCache.Remove(drawing);
            }
            else
            {
                GlobalCache.Remove(drawing);
            }
        }

        /// <summary>
        /// Instance drawings come first, then shared ones; for example, two local and three shared
        /// drawings give a list of five with the local two at indexes 0 and 1.
        /// </summary>
        public List<IDrawing> GetAll(Symbol symbol = null)
        {
            List<IDrawing> result = new();

            result.AddRange(_instanceCache.GetAll(symbol));
            result.AddRange(GlobalCache.GetAll(symbol));

            return result;
        }

        /// <summary>
        /// Moves a drawing between the two stores; a drawing that is null, already at the target
        /// availability, or not a DataCacheTool is left as it is.
        /// </summary>
        public void SetDrawingAvailability(IDrawing drawing, DrawingAvailability availability)
        {
            if (drawing == null || drawing.Availability == availability)
            {
                return;
            }

            if (drawing is not DataCacheTool newTool)
            {
                return;
            }

            // The drawing keeps its id in the cache it joins, so the commands that find it by id find it again.
            int idNumber = newTool.IdNumber;
            switch (availability)
            {
                // Covers ThisChart and any value other than AllCharts.
                default:
                    GlobalCache.Remove(newTool);
                    newTool.Availability = DrawingAvailability.ThisChart;
                    _instanceCache.Add(newTool);
                    break;
                case DrawingAvailability.AllCharts:

                    // The check runs before removal, so when it throws the drawing stays in the
                    // instance cache with its availability unchanged.
                    if (!newTool.SupportGlobalAvailability)
                    {
                        throw new InvalidOperationException(string.Format(DrawingMessages.Text_DrawingNotSupportGlobalAvailability, newTool.Name));
                    }
                    _instanceCache.Remove(newTool);
                    newTool.Availability = DrawingAvailability.AllCharts;
                    GlobalCache.Add(newTool);
                    break;
            }
            newTool.IdNumber = idNumber;
        }

        public IDrawing FindById(string drawingId)
        {
            // Ids are unique across both caches (ToolsCache numbers from one sequence).
            return _instanceCache.FindById(drawingId) ?? GlobalCache.FindById(drawingId);
        }

        /// <summary>
        /// The shared cache outlives this instance, so it is only unsubscribed, not disposed;
        /// without this the shared cache would keep calling into a disposed chart.
        /// </summary>
        public void Dispose()
        {
            _instanceCache.Added -= OnAdded;
            _instanceCache.Moved -= OnMoved;
            _instanceCache.Removed -= OnRemoved;
            _instanceCache.SelectionChanged -= OnSelectionChanged;
            _instanceCache.Dispose();

            GlobalCache.Added -= OnAdded;
            GlobalCache.Moved -= OnMoved;
            GlobalCache.Removed -= OnRemoved;
            GlobalCache.SelectionChanged -= OnSelectionChanged;
        }

        /// <summary>
        /// Only the instance cache saves and loads, so shared drawings are not written or read
        /// through these two methods.
        /// </summary>
        public SettingItem SaveDrawings(IEnumerable<IDrawing> tools)
        {
            return _instanceCache.SaveDrawings(tools);
        }

        public void LoadDrawings(SettingsHolder settingHolder)
        {
            _instanceCache.LoadDrawings(settingHolder);
        }

        /// <summary>
        /// Only the instance cache is told of the theme change.
        /// </summary>
        public void OnThemeChanged()
        {
            _instanceCache?.OnThemeChanged();
        }

        /// <summary>
        /// These forwarders are the one handler set attached to both stores, so the source cache is
        /// not visible to subscribers.
        /// </summary>
        private void OnAdded(DrawingEventArgs e)
        {
            Added?.Invoke(e);
        }

        private void OnRemoved(DrawingEventArgs e)
        {
            Removed?.Invoke(e);
        }

        private void OnMoved(DrawingEventArgs e)
        {
            Moved?.Invoke(e);
        }

        private void OnSelectionChanged(DrawingSelectionEventArgs e)
        {
            SelectionChanged?.Invoke(e);
        }

        /// <summary>
        /// Liveness follows the instance cache only; the shared cache has no effect on it.
        /// </summary>
        public bool IsAlive => _instanceCache?.IsAlive ?? false;
    }
}
