/*
 * Holds the general scalper options: text font and colors, group cancellation mode, popup
 * priorities, SL/TP and stop switches, grid type, scroll step and redraw delay. The constructor
 * sets defaults and then applies the current theme's font and colors. Settings turns the editable
 * part into localized SettingItems and offers enum values as select lists. Its setter reads items
 * back by name and changes only the values whose items are present.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    public class ScalperGeneralSettings : ICustomizable
    {
        /// <summary>
        /// Main text font.
        /// </summary>
        public Font MainTextFont;
        /// <summary>
        /// Background color.
        /// </summary>
        public ColorResource BackgroundColor;
        /// <summary>
        /// Main color.
        /// </summary>
        public ColorResource MainTextColor;

        /// <summary>
        /// Set to All by the constructor.
        /// </summary>
        private ScalperGroupCancellationMode ordersGroupCancellationMode;

        public ScalperGroupCancellationMode OrdersGroupCancellationMode
        {
            get { return ordersGroupCancellationMode; }
            private set { ordersGroupCancellationMode = value; }
        }

        /// <summary>
        /// Keeps the enum's default value until settings assign it, and is written as a hidden
        /// setting.
        /// </summary>
        public ScalperPopType CancelationPriority;

        public ScalperPopType ModificationOrderPriority;

        private bool allowNewSLTP;

        public bool AllowNewSLTP
        {
            get { return allowNewSLTP; }
            private set { allowNewSLTP = value; }
        }

        /// <summary>
        /// The constructor does not set this, so it starts false until it is loaded from settings.
        /// </summary>
        private bool useStopInsteadLimit;

        public bool UseStopInsteadLimit
        {
            get { return useStopInsteadLimit; }
            private set { useStopInsteadLimit = value; }
        }

        //Grid settings
        public GridType GridType = GridType.Horizontal;

        private IFormattedValueProvider formattedValueProvider;
        internal IFormattedValueProvider FormattedValueProvider
        {
            get { return formattedValueProvider; }
            set { formattedValueProvider = value; }
        }

        /// <summary>
        /// Starts at 1; its setting item declares a minimum of 1 and no maximum.
        /// </summary>
        private int ticksToScroll;

        internal int TicksToScroll
        {
            get { return ticksToScroll; }
            private set { ticksToScroll = value; }
        }

        /// <summary>
        /// Starts at 100; its setting item declares bounds of 1 to 1000.
        /// </summary>
        private int redrawDelayMs;

        public int RedrawDelayMs
        {
            get { return redrawDelayMs; }
            set { redrawDelayMs = value; }
        }

        public ScalperGeneralSettings()
        {
            OrdersGroupCancellationMode = ScalperGroupCancellationMode.All;
            AllowNewSLTP = true;
            RedrawDelayMs = 100;
            TicksToScroll = 1;

            // The color resources must exist before ThemeChanged runs, because ThemeChanged writes
            // into their Color properties.
            MainTextColor = new ColorResource();
            BackgroundColor = new ColorResource();
            this.ThemeChanged(true);
        }


        #region Theme
        /// <summary>
        /// Replaces the font with a new 11-pixel font and takes the text and background colors from
        /// the current theme. Any font or colors loaded from settings are overwritten each time
        /// this runs.
        /// </summary>
        public void ThemeChanged(bool applyToTable)
        {
            MainTextFont = new Font("PlaceholderH", 11, GraphicsUnit.Pixel);

            MainTextColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            BackgroundColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
        }
        #endregion Theme

        #region Serialization
        public IList<SettingItem> Settings
        {
            get
            {
                // Builds one select item per enum value, keyed by its int value with a localized
                // description as text. GetItemByValue below picks the current selection from this
                // list.
                List<SelectItem> popTypeItems = new List<SelectItem>();

                foreach (ScalperPopType popupType in Enum.GetValues(typeof(ScalperPopType)))
                {
                    popTypeItems.Add(new SelectItem(popupType.GetDescription(), (int)popupType)
                    {
                        Text = loc._(popupType.GetDescription(), null, "PlaceholderI")
                    });
                }

                List<SelectItem> groupCancellationModeItems = new List<SelectItem>();

                foreach (ScalperGroupCancellationMode groupCancellationMode in Enum.GetValues(typeof(ScalperGroupCancellationMode)))
                {
                    groupCancellationModeItems.Add(new SelectItem(groupCancellationMode.GetDescription(), (int)groupCancellationMode)
                    {
                        Text = loc._(groupCancellationMode.GetDescription(), null, "PlaceholderI")
                    });
                }

                var items = new List<SettingItem>
                {
                    new SettingItemFont("PlaceholderJ", MainTextFont)
                            {
                                Text = loc._("PlaceholderK", null, "PlaceholderI"),
                                SortIndex = 10,
                                VisibilityMode = VisibilityMode.Visible
                            },
                    new SettingItemPairColor("PlaceholderL",
                        new PairColor(MainTextColor.Color, BackgroundColor.Color, loc._("PlaceholderM", null, "PlaceholderI"), loc._("PlaceholderN", null, "PlaceholderI")))
                    {
                        // Text and background colors are saved as one pair, with Color1 as the
                        // text color and Color2 as the background; the setter reads them back in
                        // that order.
                        Text = loc._("PlaceholderO", null, "PlaceholderI"),
                        SortIndex = 20
                    },
                    new SettingItemSelectorLocalized("PlaceholderP", groupCancellationModeItems.GetItemByValue((int)OrdersGroupCancellationMode), groupCancellationModeItems)
                    {
                        Text = loc._("PlaceholderQ", null, "PlaceholderI"),
                        SortIndex = 20
                    },
                    new SettingItemSelectorLocalized("PlaceholderR", popTypeItems.GetItemByValue((int)CancelationPriority), popTypeItems)
                    {
                        // Hidden from display but still written and read back, so its value
                        // survives a save and load.
                        Text = loc._("PlaceholderS", null, "PlaceholderI"),
                        SortIndex = 55,
                        VisibilityMode = VisibilityMode.Hidden
                    },
                    new SettingItemBoolean("PlaceholderT", AllowNewSLTP)
                    {
                        Text = loc._("PlaceholderU", null, "PlaceholderI"),
                        SortIndex = 70,
                    },
                    new SettingItemBoolean("PlaceholderV", UseStopInsteadLimit)
                    {
                        Text = loc._("PlaceholderW", null, "PlaceholderI"),
                        SortIndex = 80,
                    },
                    new SettingItemInteger("PlaceholderX", RedrawDelayMs)
                    {
                        Text = loc._("PlaceholderY", null, "PlaceholderI"),
                        Minimum = 1,
                        Maximum = 1000,
                    },
                    new SettingItemInteger("PlaceholderZ", TicksToScroll)
                    {
                        Text = loc._("PlaceholderAA", null, "PlaceholderI"),
                        Minimum = 1,
                    },
                };

                return items;
            }
            set
            {
                // SettingsHolder looks items up by name, and any missing item leaves the matching
                // field at its current value.
                var settings = new SettingsHolder(value);

                if (settings.TryGetValue("PlaceholderJ", out var item))
                {
                    // The font and color items are type-checked, so a value of another type is
                    // ignored.
                    if (item.Value is Font font)
                    {
                        MainTextFont = font;
                    }
                }
                if (settings.TryGetValue("PlaceholderL", out item))
                {
                    if (item.Value is PairColor pair)
                    {
                        MainTextColor.Color = pair.Color1;
                        BackgroundColor.Color = pair.Color2;
                    }
                }

                if (settings.TryGetValue("PlaceholderR", out item))
                {
                    // Selector items are cast directly: the value must be a SelectItem whose Value
                    // unboxes to int before the enum conversion.
                    CancelationPriority = (ScalperPopType)(int)((SelectItem)item.Value).Value;
                }

                if (settings.TryGetValue("PlaceholderP", out item))
                {
                    OrdersGroupCancellationMode = (ScalperGroupCancellationMode)(int)((SelectItem)item.Value).Value;
                }

                if (settings.TryGetValue("PlaceholderT", out item))
                {
                    // Booleans and integers are unboxed directly, so the stored values must be of
                    // exactly those types.
                    AllowNewSLTP = (bool)item.Value;
                }

                if (settings.TryGetValue("PlaceholderV", out item))
                {
                    UseStopInsteadLimit = (bool)item.Value;
                }

                if (settings.TryGetValue("PlaceholderX", out item))
                {
                    // Assigned as given; the bounds of 1 to 1000 exist only on the item built in
                    // the getter.
                    RedrawDelayMs = (int)item.Value;
                }

                if (settings.TryGetValue("PlaceholderZ", out item))
                {
                    // Also assigned without checking the minimum of 1 declared on its item.
                    TicksToScroll = (int)item.Value;
                }
            }
        }
        #endregion Serialization
    }
}
