/*
 * Holds the options a native window is created with: style, resize mode, transparency and opacity,
 * taskbar and topmost flags, which header buttons appear, and behaviour values for caching,
 * sticking, binding and browser use. Field initializers give the defaults for a bare new instance.
 * The copy constructor takes part of another instance, and Screen and Panel return fresh preset
 * instances. Every setter stores its value as given, with no validation.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class NativeWindowParameters
    {
        /// <summary>
        /// These initializers apply to every new instance, including those made by the copy
        /// constructor, Screen and Panel, for any member they do not set.
        /// </summary>
        private bool headerVisible = true;
        private NativeWindowStyle windowStyle = NativeWindowStyle.SingleBorderWindow;
        private NativeResizeMode resizeMode = NativeResizeMode.CanResize;
        private bool allowsTransparency;
        /// <summary>
        /// WindowDefaultPositionType, WindowDefaultSizeType and IsControlPanel are public fields.
        /// WindowDefaultSizeType has no initializer, so it starts at its enum's zero value.
        /// </summary>
        public NativeWindowDefaultPositionType WindowDefaultPositionType =
            NativeWindowDefaultPositionType.CenterScreen;
        public NativeWindowDefaultSizeType WindowDefaultSizeType;
        /// <summary>
        /// Starts at 1 and is stored without any range check.
        /// </summary>
        private double opacity = 1;
        private NativeWindowBehavior windowBehavior;
        private int closeButtonOffsetX;
        private SingletonRepeatedClick singletonRepeatedClick;
        private CachingBehavior cachingBehavior;
        private PluginType pluginType;
        public bool IsControlPanel = false;
        private StickyWindowBehavior stickingEnabled = StickyWindowBehavior.AllowSticking;
        private bool enableAntiflickerSystem = true;
        private bool showInTaskbar = true;
        private bool allowDrop;
        private BindingBehaviour bindingBehaviour;
        private bool topmost;
        private bool containerPluginWithResizeChilds;
        private bool allowActionsButton = true; // UI show actions buttons
        private bool allowCloseButton = true; // UI show close button
        private bool allowMaximizeButton = true; // UI show maximize button
        private bool allowFullScreenButton = true; // UI show maximize screen button
        private BrowserUsageType browserUsageType;

        public NativeWindowParameters()
        {
        }

        /// <summary>
        /// Takes 17 values from original through the properties. WindowDefaultPositionType,
        /// WindowDefaultSizeType, SingletonRepeatedClick, IsControlPanel, EnableAntiflickerSystem,
        /// AllowDrop, Topmost and ContainerPluginWithResizeChilds are not read from original and
        /// keep this instance's field defaults; for example, Topmost stays false even when
        /// original.Topmost is true.
        /// </summary>
        public NativeWindowParameters(NativeWindowParameters original) : this()
        {
            // A null original throws a NullReferenceException here, before anything is assigned.
            WindowStyle = original.WindowStyle;
            ResizeMode = original.ResizeMode;
            AllowsTransparency = original.AllowsTransparency;
            Opacity = original.Opacity;
            WindowBehavior = original.WindowBehavior;
            CachingBehavior = original.CachingBehavior;
            PluginType = original.PluginType;
            StickingEnabled = original.StickingEnabled;
            BindingBehaviour = original.BindingBehaviour;
            HeaderVisible = original.HeaderVisible;
            ShowInTaskbar = original.ShowInTaskbar;
            AllowActionsButton = original.AllowActionsButton;
            AllowCloseButton = original.AllowCloseButton;
            AllowMaximizeButton = original.AllowMaximizeButton;
            AllowFullScreenButton = original.AllowFullScreenButton;
            CloseButtonOffsetX = original.CloseButtonOffsetX;
            BrowserUsageType = original.BrowserUsageType;
        }

        public bool HeaderVisible
        {
            get => headerVisible;
            set => headerVisible = value;
        }

        public NativeWindowStyle WindowStyle
        {
            get => windowStyle;
            set => windowStyle = value;
        }

        public NativeResizeMode ResizeMode
        {
            get => resizeMode;
            set => resizeMode = value;
        }

        public bool AllowsTransparency
        {
            get => allowsTransparency;
            set => allowsTransparency = value;
        }

        public double Opacity
        {
            get => opacity;
            set => opacity = value;
        }

        public NativeWindowBehavior WindowBehavior
        {
            get => windowBehavior;
            set => windowBehavior = value;
        }

        public int CloseButtonOffsetX
        {
            get
            {
                return closeButtonOffsetX;
            }
            set
            {
                closeButtonOffsetX = value;
            }
        }

        public SingletonRepeatedClick SingletonRepeatedClick
        {
            get => singletonRepeatedClick;
            set => singletonRepeatedClick = value;
        }

        public CachingBehavior CachingBehavior
        {
            get => cachingBehavior;
            set => cachingBehavior = value;
        }

        public PluginType PluginType
        {
            get => pluginType;
            set => pluginType = value;
        }

        public StickyWindowBehavior StickingEnabled
        {
            get => stickingEnabled;
            set => stickingEnabled = value;
        }

        public bool EnableAntiflickerSystem
        {
            get => enableAntiflickerSystem;
            set => enableAntiflickerSystem = value;
        }

        public bool ShowInTaskbar
        {
            get => showInTaskbar;
            set => showInTaskbar = value;
        }

        public bool AllowDrop
        {
            get => allowDrop;
            set => allowDrop = value;
        }

        public BindingBehaviour BindingBehaviour
        {
            get => bindingBehaviour;
            set => bindingBehaviour = value;
        }

        public bool Topmost
        {
            get => topmost;
            set => topmost = value;
        }

        public bool ContainerPluginWithResizeChilds
        {
            get => containerPluginWithResizeChilds;
            set => containerPluginWithResizeChilds = value;
        }

        public bool AllowActionsButton
        {
            get => allowActionsButton;
            set => allowActionsButton = value;
        }

        public bool AllowCloseButton
        {
            get => allowCloseButton;
            set => allowCloseButton = value;
        }

        public bool AllowMaximizeButton
        {
            get => allowMaximizeButton;
            set => allowMaximizeButton = value;
        }

        public bool AllowFullScreenButton
        {
            get => allowFullScreenButton;
            set => allowFullScreenButton = value;
        }

        public BrowserUsageType BrowserUsageType
        {
            get => browserUsageType;
            set => browserUsageType = value;
        }

        /// <summary>
        /// Expression-bodied, so each read builds a new instance that callers can change without
        /// affecting later reads. Members not listed keep their field defaults, such as Opacity 1,
        /// Topmost false and WindowDefaultPositionType CenterScreen. Among the header buttons, only
        /// AllowCloseButton is on, and the header itself is hidden.
        /// </summary>
        public static NativeWindowParameters Screen => new NativeWindowParameters
        {
            WindowStyle = NativeWindowStyle.None,
            AllowsTransparency = true,
            ResizeMode = NativeResizeMode.NoResize,
            StickingEnabled = StickyWindowBehavior.None,
            PluginType = PluginType.Other,
            BindingBehaviour = BindingBehaviour.None,
            HeaderVisible = false,
            ShowInTaskbar = true,
            AllowActionsButton = false,
            AllowCloseButton = true,
            AllowMaximizeButton = false,
            AllowFullScreenButton = false
        };

        /// <summary>
        /// Also a new instance on every read. Unlike Screen, it sets the default position and size
        /// types explicitly, turns on all four header buttons, shows the header, allows resizing,
        /// sticking and binding, and leaves AllowsTransparency false.
        /// </summary>
        public static NativeWindowParameters Panel => new NativeWindowParameters
        {
            WindowStyle = NativeWindowStyle.None,
            AllowsTransparency = false,
            ResizeMode = NativeResizeMode.CanResize,
            StickingEnabled = StickyWindowBehavior.AllowSticking,
            PluginType = PluginType.Panel,
            BindingBehaviour = BindingBehaviour.Bindable,
            WindowDefaultPositionType = NativeWindowDefaultPositionType.CenterScreen,
            WindowDefaultSizeType = NativeWindowDefaultSizeType.ConstDefaultSize,
            HeaderVisible = true,
            ShowInTaskbar = true,
            AllowActionsButton = true, // UI show actions buttons
            AllowCloseButton = true, // UI show close button
            AllowMaximizeButton = true, // UI show maximize button
            AllowFullScreenButton = true // UI show maximize screen button
        };
    }
}
