/*
 * Draws a window's title bar as a toolbar. Initialize fills the item list with an actions button,
 * the caption and four mode items, then four right-aligned buttons: fullscreen, minimize,
 * maximize/restore and close. The host drives the bar through mostly write-only properties; each
 * one changes an item and then calls BGisDirty. The caption color comes from UpdateLinkState,
 * which both Focused and LinkState feed, and OnThemeChanged reapplies theme colors before
 * refreshing that color. Clicks are reported through two public Action fields. Most setters
 * dereference items without a null check, so they need Initialize to have run first.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using Forms = System.Windows.Forms;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

public class WindowCaptionRenderer : ToolBarRenderer
{
    /// <summary>
    /// Created in Initialize and null until then, which is why several members null-check them.
    /// </summary>
    private ToolBarRendererImageButtonItem _buttonActions;
    private ToolBarRendererImageButtonItem _maximizeRestore;
    private ToolBarRendererImageButtonItem _minimize;
    private ToolBarRendererImageButtonItem _close;
    private ToolBarRendererLabelItem _caption;

    /// <summary>
    /// Mode items added after the caption. The keyboard, Rithmic and DxFeed items start hidden; the
    /// simulated item keeps its default visibility.
    /// </summary>
    private SimulatedTradingModeItem _simulatedTradingMode;
    private KeyboardTradingModeItem _keyboardTradingMode;
    private RithmicDataModeItem _rithmicDataMode;
    private DxFeedDataModeItem _dxFeedDataMode;
    private ToolBarRendererImageButtonItem _fullscreen;
    /// <summary>
    /// Written by Focused. When no link color applies, it chooses between the accent and primary
    /// text colors for the caption.
    /// </summary>
    private bool _isFocused;

    /// <summary>
    /// Invoked for a left click on the actions button and also for a right click that hits no item.
    /// </summary>
    public Action OnActionButtonClick;
    public Action OnFullscreenButtonClick;
    /// <summary>
    /// Swaps the glyph between restore and maximize. Before Initialize the button is null and the
    /// value is ignored.
    /// </summary>
    public bool WindowIsMaximized
    {
        set
        {
            if (_maximizeRestore != null)
            {
                _maximizeRestore.Glyph = value ? GlyphManager.Instance.Glyph7bitRestore : GlyphManager.Instance.Glyph7bitMaximize;
                BGisDirty();
            }
        }
    }

    public bool CloseButtonVisible
    {
        set
        {
            _close.Visible = value;
            BGisDirty();
        }
    }
    public bool MaximizeButtonVisible
    {
        set
        {
            _maximizeRestore.Visible = value;
            BGisDirty();
        }
    }

    public bool FullscreenButtonVisible
    {
        set
        {
            _fullscreen.Visible = value;
            BGisDirty();
        }
    }

    public bool MinimizeButtonVisible
    {
        set
        {
            _minimize.Visible = value;
            BGisDirty();
        }
    }

    public string Text
    {
        set
        {
            _caption.Text = value;
            BGisDirty();
        }
    }

    /// <summary>
    /// Focused and LinkState both feed UpdateLinkState, so the caption color always reflects the
    /// latest combination of the two.
    /// </summary>
    public bool Focused
    {
        set
        {
            _isFocused = value;
            UpdateLinkState();
        }
    }

    public string LinkState
    {
        set
        {
            _linkState = value;
            UpdateLinkState();
        }
    }

    /// <summary>
    /// Each of the four handled buttons gets Hover when the value names it and None otherwise, so
    /// at most one is highlighted. For example, Close highlights _close and clears the other three.
    /// </summary>
    public NativeWindowCaptionButtonType NativeWindowCaptionButtonType
    {
        set
        {
            _close.State = value == NativeWindowCaptionButtonType.Close ? ToolBarRendererBaseItemState.Hover : ToolBarRendererBaseItemState.None;
            _maximizeRestore.State = value == NativeWindowCaptionButtonType.Max ? ToolBarRendererBaseItemState.Hover : ToolBarRendererBaseItemState.None;
            _buttonActions.State = value == NativeWindowCaptionButtonType.Min ? ToolBarRendererBaseItemState.Hover : ToolBarRendererBaseItemState.None;
            _fullscreen.State = value == NativeWindowCaptionButtonType.Fullscreen ? ToolBarRendererBaseItemState.Hover : ToolBarRendererBaseItemState.None;
            BGisDirty();
        }
    }

    public bool ShowActionButton
    {
        get { return _buttonActions.Visible; }
        set { _buttonActions.Visible = value; }
    }

    /// <summary>
    /// Before Initialize the getter returns false because of the null-conditional, while the setter
    /// needs the item to exist; the mode-item properties below follow the same pattern.
    /// </summary>
    public bool IsSimulated
    {
        get { return _simulatedTradingMode?.Visible ?? false; }
        set
        {
            _simulatedTradingMode.Visible = value;
        }
    }
    public bool IsKeyboardTrading
    {
        get { return _keyboardTradingMode?.Visible ?? false; }
        set
        {
            _keyboardTradingMode.Visible = value;
        }
    }

    public string SimulatedText
    {
        get { return _simulatedTradingMode?.Text; }
        set { _simulatedTradingMode.Text = value; }
    }

    /// <summary>
    /// Any value other than Link1 to Link5 leaves the caption color to the focus state.
    /// </summary>
    private string _linkState = LinkStateStatus.None;

    public bool IsRithmicData
    {
        get { return _rithmicDataMode?.Visible ?? false; }
        set
        {
            _rithmicDataMode.Visible = value;
        }
    }

    public bool IsDxFeedData
    {
        get { return _dxFeedDataMode?.Visible ?? false; }
        set
        {
            _dxFeedDataMode.Visible = value;
        }
    }

    public WindowCaptionRenderer(IRenderingNativeControl native) : base(native)
    {
        Padding = new NativeThickness(3, 2, 2, 0);
    }

    /// <summary>
    /// Base handling runs first, then one hit test decides the outcome. A left click on the actions
    /// button or a right click on empty space invokes OnActionButtonClick, and a left click on
    /// fullscreen invokes OnFullscreenButtonClick. Each branch returns, so at most one callback
    /// fires, and clicks on the other buttons raise nothing here. Unset callbacks are skipped by
    /// the null-conditional.
    /// </summary>
    protected override void ProcessMouseDown(NativeMouseEventArgs e)
    {
        base.ProcessMouseDown(e);

        ToolBarRendererBaseItem item = HitTest(e.X, e.Y);
        if (e.Button == NativeMouseButtons.Left && item == _buttonActions)
        {
            OnActionButtonClick?.Invoke();
            return;
        }
        if (e.Button == NativeMouseButtons.Right && item == null)
        {
            OnActionButtonClick?.Invoke();
            return;
        }
        if (e.Button == NativeMouseButtons.Left && item == _fullscreen)
        {
            OnFullscreenButtonClick?.Invoke();
            return;
        }
    }

    /// <summary>
    /// Items are added in a fixed order, and only the last four are right-aligned.
    /// UpdateLeftRightItemsCache runs after every add. OnThemeChanged runs last, so the freshly
    /// created buttons and caption pass its null checks and receive theme colors.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        items.Add(_buttonActions = new ToolBarRendererImageButtonItem
        {
            Glyph = GlyphManager.Instance.Glyph7bitQuickSettings,
            Mode = ToolBarRendererImageButtonItemMode.Glyph,
            Padding = 0
        });
        items.Add(_caption = new ToolBarRendererLabelItem
        {
            Font = Resources.Fonts.UbuntuRegular12,
            Padding = 5,
            Height = 12
        });
        items.Add(_simulatedTradingMode = new SimulatedTradingModeItem
        {
            Padding = 5
        });

        // Add the KeyboardTradingModeItem
        items.Add(_keyboardTradingMode = new KeyboardTradingModeItem
        {
            Visible = false, // Initially set to false
            Text = loc._("KEYBOARD BUTTON", null, locSource.BottomToolbar).ToUpper()
        });

        items.Add(_rithmicDataMode = new RithmicDataModeItem
        {
            Visible = false
        });

        items.Add(_dxFeedDataMode = new DxFeedDataModeItem
        {
            Visible = false
        });

        items.Add(_fullscreen = new ToolBarRendererImageButtonItem
        {
            Glyph = GlyphManager.Instance.GlyphMaximize,
            Mode = ToolBarRendererImageButtonItemMode.Glyph,
            HorizontalAligment = ToolBarRendererBaseItemHorizontalAligment.Right,
            Padding = 4
        });

        items.Add(_minimize = new ToolBarRendererImageButtonItem
        {
            Glyph = GlyphManager.Instance.Glyph7bitMinimize,
            Mode = ToolBarRendererImageButtonItemMode.Glyph,
            HorizontalAligment = ToolBarRendererBaseItemHorizontalAligment.Right,
            Padding = 4
        });
        items.Add(_maximizeRestore = new ToolBarRendererImageButtonItem
        {
            Glyph = GlyphManager.Instance.Glyph7bitMaximize,
            Mode = ToolBarRendererImageButtonItemMode.Glyph,
            HorizontalAligment = ToolBarRendererBaseItemHorizontalAligment.Right,
            Padding = 4
        });
        items.Add(_close = new ToolBarRendererImageButtonItem
        {
            Glyph = Glyph7bit.Delete,
            Mode = ToolBarRendererImageButtonItemMode.Glyph,
            HorizontalAligment = ToolBarRendererBaseItemHorizontalAligment.Right,
            Padding = 4
        });

        UpdateLeftRightItemsCache();

        OnThemeChanged();
    }

    /// <summary>
    /// Focus picks the base color: accent when focused, primary otherwise. A Link1 to Link5 state
    /// then overrides that color whatever the focus is. For example, focused with Link2 gives
    /// Link2Color, while unfocused with a value outside the five links gives PrimaryTextColor.
    /// </summary>
    private void UpdateLinkState()
    {
        Color foreColor;

        if (_isFocused)
            foreColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
        else
            foreColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

        switch (_linkState)
        {
            case LinkStateStatus.Link1:
                foreColor = ThemeManager.Instance.CurrentTheme.Link1Color;
                break;
            case LinkStateStatus.Link2:
                foreColor = ThemeManager.Instance.CurrentTheme.Link2Color;
                break;
            case LinkStateStatus.Link3:
                foreColor = ThemeManager.Instance.CurrentTheme.Link3Color;
                break;
            case LinkStateStatus.Link4:
                foreColor = ThemeManager.Instance.CurrentTheme.Link4Color;
                break;
            case LinkStateStatus.Link5:
                foreColor = ThemeManager.Instance.CurrentTheme.Link5Color;
                break;
        }

        // Before Initialize the caption is null. The color is still computed and BGisDirty is
        // still called.
        if (_caption != null)
            _caption.ForeColor = foreColor;

        BGisDirty();
    }

    /// <summary>
    /// Base theme handling runs first, then the background and button glyph colors are set. The
    /// null checks mean a call before Initialize only changes the background and the link state.
    /// UpdateLinkState comes last so the caption takes the new theme's colors.
    /// </summary>
    public override void OnThemeChanged()
    {
        base.OnThemeChanged();
        BackgroundColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
        if (_close != null)
        {
            _close.GlyphColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            _close.GlyphHoverColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
        }

        if (_buttonActions != null)
        {
            _buttonActions.GlyphColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            _buttonActions.GlyphHoverColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
        }

        if (_maximizeRestore != null)
        {
            _maximizeRestore.GlyphColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            _maximizeRestore.GlyphHoverColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
        }

        if (_fullscreen != null)
        {
            _fullscreen.GlyphColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            _fullscreen.GlyphHoverColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
        }

        UpdateLinkState();
    }
}
