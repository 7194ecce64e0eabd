/*
 * Keeps one shared Theme whose colour properties are loaded from a CSS file, and runs one shared
 * 25 ms timer for animations. ReloadTheme stores the theme name. ParseCSS then reads colors.css
 * from that theme's folder, or from the common folder if the theme has none, and collects each
 * "--name: #rrggbb;" declaration into a dictionary. Theme.ApplyColors copies each entry onto the
 * property whose Description attribute matches the name, and ThemeChanged is raised afterwards.
 * Subscribing to AnimationTimerTick starts the timer, and nothing here stops it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class Theme
    {
        /// <summary>
        /// Maps each Description text, which is the CSS variable name without its leading dashes,
        /// to the property it sets. It is static and filled once, so every Theme instance shares
        /// it.
        /// </summary>
        private static readonly IDictionary<string, PropertyInfo> properties = new Dictionary<string, PropertyInfo>();

        static Theme()
        {
            // Only properties that carry a Description attribute become keys. If two properties
            // had the same description, the one reflected later would win.
            foreach (var prop in typeof(Theme).GetProperties())
            {
                var description = prop.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>();
                if (description != null)
                    properties[description.Description] = prop;
            }
        }

        [System.ComponentModel.Description("primaryBGColor")]
        public Color PrimaryBackColor { get; set; }
        [System.ComponentModel.Description("primaryBorderColor")]
        public Color PrimaryBorderColor { get; set; }
        [System.ComponentModel.Description("secondaryBGColor")]
        public Color SecondaryBackColor { get; set; }
        [System.ComponentModel.Description("secondaryBorderColor")]
        public Color SecondaryBorderColor { get; set; }

        [System.ComponentModel.Description("middleBGColor")]
        public Color MiddleBackColor { get; set; }

        [System.ComponentModel.Description("primaryTextColor")]
        public Color PrimaryTextColor { get; set; }
        [System.ComponentModel.Description("secondaryTextColor")]
        public Color SecondaryTextColor { get; set; }
        [System.ComponentModel.Description("activeTextColor")]
        public Color ActiveTextColor { get; set; }
        [System.ComponentModel.Description("accentTextColor")]
        public Color AccentTextColor { get; set; }
        [System.ComponentModel.Description("disabledTextColor")]
        public Color DisabledTextColor { get; set; }

        [System.ComponentModel.Description("infoColor")]
        public Color InfoColor { get; set; }
        [System.ComponentModel.Description("dangerColor")]
        public Color DangerColor { get; set; }
        [System.ComponentModel.Description("warningColor")]
        public Color WarningColor { get; set; }
        [System.ComponentModel.Description("successColor")]
        public Color SuccessColor { get; set; }
        [System.ComponentModel.Description("successHoverColor")]
        public Color SuccessHoverColor { get; set; }
        [System.ComponentModel.Description("accentColor")]
        public Color AccentColor { get; set; }
        [System.ComponentModel.Description("accentHoverColor")]
        public Color AccentHoverColor { get; set; }

        [System.ComponentModel.Description("buyColor")]
        public Color BuyColor { get; set; }
        [System.ComponentModel.Description("buyColorHover")]
        public Color BuyColorHover { get; set; }
        [System.ComponentModel.Description("buyColorActive")]
        public Color BuyColorActive { get; set; }
        [System.ComponentModel.Description("sellColor")]
        public Color SellColor { get; set; }
        [System.ComponentModel.Description("sellColorHover")]
        public Color SellColorHover { get; set; }
        [System.ComponentModel.Description("sellColorActive")]
        public Color SellColorActive { get; set; }

        [System.ComponentModel.Description("statusWarningColor")]
        public Color StatusWarningColor { get; set; }
        [System.ComponentModel.Description("statusActiveColor")]
        public Color StatusActiveColor { get; set; }

        [System.ComponentModel.Description("contextMenuBGColor")]
        public Color ContextMenuBackColor { get; set; }
        [System.ComponentModel.Description("contextMenuBGHoverColor")]
        public Color ContextMenuBackHoverColor { get; set; }
        [System.ComponentModel.Description("contextMenuTextColor")]
        public Color ContextMenuTextColor { get; set; }
        [System.ComponentModel.Description("contextMenuTextDisabledColor")]
        public Color ContextMenuTextDisabledColor { get; set; }

        [System.ComponentModel.Description("windowBorderExternalColor")]
        public Color WindowBorderExternalColor { get; set; }
        [System.ComponentModel.Description("windowBorderInternalColor")]
        public Color WindowBorderInternalColor { get; set; }
        [System.ComponentModel.Description("windowBGColor")]
        public Color WindowBackColor { get; set; }
        [System.ComponentModel.Description("windowBorderFocusedColor")]
        public Color WindowBorderFocusedColor { get; set; }

        [System.ComponentModel.Description("link1Color")]
        public Color Link1Color { get; set; }
        [System.ComponentModel.Description("link2Color")]
        public Color Link2Color { get; set; }
        [System.ComponentModel.Description("link3Color")]
        public Color Link3Color { get; set; }
        [System.ComponentModel.Description("link4Color")]
        public Color Link4Color { get; set; }
        [System.ComponentModel.Description("link5Color")]
        public Color Link5Color { get; set; }

        /// <summary>
        /// Sets only the properties named in the dictionary. Unknown names are skipped and unnamed
        /// properties keep their old values, so a partial colors.css leaves the previous theme's
        /// colours in place. For example, {"buyColor": Green, "foo": Red} changes BuyColor only. A
        /// failed set is logged and the loop goes on to the next entry.
        /// </summary>
        public void ApplyColors(IDictionary<string, Color> colors)
        {
            foreach (var pair in colors)
            {
                try
                {
                    if (properties.TryGetValue(pair.Key, out PropertyInfo propertyInfo) == false)
                        continue;

                    propertyInfo.SetValue(this, pair.Value);
                }
                catch (Exception ex) 
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
        }

        public Bitmap GetBitmap(string path, bool onlySpecificTheme = false)
        {
            return new Bitmap(16, 16);
        }
    }

    public class ThemeManager
    {
        /// <summary>
        /// Created on first access. The constructor is private, so this property is the only way to
        /// get an instance.
        /// </summary>
        public static ThemeManager Instance => instance ?? (instance = new ThemeManager());
        private static ThemeManager instance;

        public Theme CurrentTheme => currentTheme;
        /// <summary>
        /// The same Theme object lives for the whole lifetime of the manager and reloads change it
        /// in place, so callers can keep a reference to it.
        /// </summary>
        private readonly Theme currentTheme;

        /// <summary>
        /// Null until the first ReloadTheme.
        /// </summary>
        public string CurrentThemeName { get; private set; }

        private const string folder = "css";
        private const string colorsFileName = "colors.css";

        /// <summary>
        /// Matches a custom property with exactly six hex digits followed by a semicolon:
        /// "--buyColor: #1A2B3C;" gives the groups "buyColor" and "#1A2B3C". Hyphenated names,
        /// three- or eight-digit colours and rgb() values do not match, so those lines are skipped.
        /// </summary>
        private static readonly Regex ParseCssRegex = new Regex(@"--(\w+):\s*(#[0-9a-fA-F]{6});");
        /// <summary>
        /// Computed again on every access, so it checks the file system each time. The theme name
        /// must not be null, because Path.Combine throws on a null part and ParseCSS reads this
        /// property outside its try block.
        /// </summary>
        private static string ColorsCssFile { 
            get
            {
                string colorsCssFile = Path.Combine(FilesHelper.PathThemesFolder, Instance.CurrentThemeName, folder, colorsFileName);
                if (File.Exists(colorsCssFile))
                    return colorsCssFile;

                return Path.Combine(FilesHelper.PathThemesFolder, folder, colorsFileName);
            }
        }

        private ThemeManager()
        {
            this.currentTheme = new Theme();
        }

        /// <summary>
        /// Multicast delegate holding every tick handler; it is changed only under timerTickLock.
        /// </summary>
        private Action onTimerTick;
        private readonly object timerTickLock = new object();

        /// <summary>
        /// Raised synchronously on the thread that calls ReloadTheme, after the colours are
        /// applied.
        /// </summary>
        public event Action ThemeChanged;
        /// <summary>
        /// The first subscription creates the timer and later subscriptions reuse it. Handlers may
        /// unsubscribe from a timer tick (a pool thread) while others subscribe on the UI thread,
        /// so both are done under a lock.
        /// </summary>
        public event Action AnimationTimerTick
        {
            add
            {
                lock (timerTickLock)
                {
                    // Both steps run under the lock, so concurrent first subscribers create only
                    // one timer. The callback reads the delegate without the lock, but delegates
                    // are immutable, so a tick sees either the old handler list or the new one.
                    StartTimer();
                    onTimerTick += value;
                }
            }
            remove
            {
                lock (timerTickLock)
                {
                    // The timer keeps running after the last handler is removed; its ticks then
                    // find a null delegate and do nothing.
                    onTimerTick -= value;
                }
            }
        }

        /// <summary>
        /// The name must be set before ParseCSS, because ColorsCssFile reads it. ThemeChanged fires
        /// even when no file exists or parsing fails, and in that case the theme keeps its earlier
        /// colours.
        /// </summary>
        public void ReloadTheme(string name)
        {
            this.CurrentThemeName = name;

            ParseCSS();

            this.ThemeChanged?.Invoke();
        }

        private void ParseCSS()
        {
            // When neither the theme's file nor the common file exists, the theme is left
            // unchanged.
            if (File.Exists(ColorsCssFile) == false)
                return;

            try
            {
                var colors = new Dictionary<string, Color>();
                var lines = File.ReadAllLines(ColorsCssFile);

                foreach (var line in lines)
                {
                    try
                    {
                        // Match finds only the first declaration on a line; any further
                        // declarations on the same line are ignored.
                        var match = ParseCssRegex.Match(line);
                        // This regex always gives three groups (the whole match plus two
                        // captures), so only Success decides whether the line is used.
                        if (match.Success == false || match.Groups.Count != 3)
                            continue;

                        var name = match.Groups[1].Value;
                        var color = match.Groups[2].Value;
                        // A repeated name overwrites the earlier value, so the last declaration in
                        // the file wins.
                        colors[name] = ColorTranslator.FromHtml(color);
                    }
                    catch { /*ignored*/ }
                }

                // Colours are applied once, after every line has been read.
                this.CurrentTheme.ApplyColors(colors);
            }
            catch { /*ignored*/ }
        }

        private Timer animationTimer;
        private void StartTimer()
        {
            // Relies on the caller holding timerTickLock to keep the timer from being created
            // twice.
            if (animationTimer != null) return;

            // A System.Threading.Timer runs its callback on thread-pool threads, not the UI
            // thread. Change(25, 25) fires the first tick after 25 ms and then every 25 ms, about
            // 40 times a second. Ticks can overlap if a handler runs longer than that.
            animationTimer = new Timer(TimerCallback);
            animationTimer.Change(25, 25);
        }

        private void TimerCallback(object s)
        {
            try
            {
                // Invoking a multicast delegate stops at the first handler that throws, so the
                // handlers after it miss that tick. The exception is swallowed so the timer keeps
                // ticking.
                this.onTimerTick?.Invoke();
            }
            catch { /*ignored*/ }
        }
    }
}
