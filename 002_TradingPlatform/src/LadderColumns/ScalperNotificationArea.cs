/*
 * Draws notification banners over the ladder and turns Alt or Shift mouse-wheel input into
 * tick-size and price-digit changes. A data-delay banner comes first when the latency observer
 * reports one, and the general message banner is stacked below it. Wheel handling updates the DOM
 * model, stores a message and sets messageTicksLeft, which TickAsync counts down so the message
 * stays up for a few ticks. Mode messages from the model show regardless of that countdown.
 * OnThemeChanged creates messageFont and the colours, so it must run before Draw.
 */
namespace LadderColumns
{
    using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

    internal class ScalperNotificationArea : LadderOverlayBase
    {
        private readonly ColorResource messageBackColor;

        private readonly ColorResource messageTextColor;

        private readonly ColorResource delayBackColor;

        private readonly ColorResource delayTextColor;

        private readonly DataLatencyObserver dataLatencyObserver;

        private readonly StringFormat centerFormat;

        private Font messageFont;

        private readonly IModifierKeys modifierKeys;

        /// <summary>
        /// Index into tickSizeMultipliers, kept between 0 and the last index; 0 means the symbol's
        /// own tick size.
        /// </summary>
        private int tickSizeMultiplierIndex;

        /// <summary>
        /// Countdown of TickAsync calls during which messageText is shown; 0 hides it unless a
        /// model mode forces a banner.
        /// </summary>
        private int messageTicksLeft;

        private string messageText;

        protected NativeModifierKeys ModifierKeys
        {
            get
            {
                IModifierKeys modifierKeys = this.modifierKeys;
                return modifierKeys?.ModifierKeys ?? NativeModifierKeys.None;
            }
        }

        /// <summary>
        /// Multipliers in a 1, 2, 5 sequence for each power of ten, from 1 up to 10^10.
        /// </summary>
        private static double[] tickSizeMultipliers = new double[31]
        {
        1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0, 200.0, 500.0, 1000.0,
        2000.0, 5000.0, 10000.0, 20000.0, 50000.0, 100000.0, 200000.0, 500000.0, 1000000.0, 2000000.0,
        5000000.0, 10000000.0, 20000000.0, 50000000.0, 100000000.0, 200000000.0, 500000000.0, 1000000000.0, 2000000000.0, 5000000000.0,
        10000000000.0
        };

        public ScalperNotificationArea(ScalperGeneralSettings generalSettings, DOMDataModelBase model, IModifierKeys modifierKeys, DataLatencyObserver dataLatencyObserver)
            : base(generalSettings, model)
        {
            this.dataLatencyObserver = dataLatencyObserver;
            centerFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.NoWrap
            };
            this.modifierKeys = modifierKeys;
            delayBackColor = new ColorResource();
            delayTextColor = new ColorResource();
            messageBackColor = new ColorResource();
            messageTextColor = new ColorResource();
        }

        public override void Draw(Graphics gr)
        {
            try
            {
                // Draw requires the model to be a DOMDataModelBase; any exception here is logged,
                // and the remaining banners are skipped for this frame.
                DOMDataModelBase dOMDataModelBase = (DOMDataModelBase)base.Model;
                // Top of the next banner; banners start 40 px down and 20 px in from the left
                // edge.
                int num = 40;
                if (dataLatencyObserver.HasDataDelay)
                {
                    string formattedMessage = dataLatencyObserver.FormattedMessage;
                    int num2 = (int)gr.MeasureString(formattedMessage, messageFont).Width;
                    // Each banner is as wide as its measured text plus 20 px of padding, and 20 px
                    // high.
                    Rectangle rectangle = new Rectangle(20, num, num2 + 20, 20);
                    gr.FillRectangle(delayBackColor.Brush, rectangle);
                    gr.DrawString(formattedMessage, messageFont, delayTextColor.Brush, rectangle, centerFormat);
                    // Moves the message banner below the delay banner with a 10 px gap: 40 + 20 +
                    // 10 = 70.
                    num += rectangle.Height + 10;
                }

                // A banner appears while the countdown runs or while reduce-only, mark-price or
                // indicator mode is on.
                if (!(messageTicksLeft <= 0 && !dOMDataModelBase.ReduceOnlyMode && !dOMDataModelBase.MarkPriceMode && !dOMDataModelBase.IsIndicatorModeActive))
                {
                    string text = string.Empty;
                    // Text priority is reduce-only first (the allowed or not-allowed variant, from
                    // the rules manager), then mark-price mode, then VWAP loading, and only then
                    // the last wheel message.
                    text = ((!dOMDataModelBase.ReduceOnlyMode) ? ((!dOMDataModelBase.MarkPriceMode) ? ((!dOMDataModelBase.IsVwapLoading) ? messageText : loc._(Strings.VwapLoadingText(), null, Strings.NotificationLocalizationGroup())) : loc._(Strings.MarkPriceModeText(), null, Strings.NotificationLocalizationGroup())) : loc._((Core.Instance.RulesManager.IsAllowed(Strings.ReduceOnlyRuleName(), dOMDataModelBase.Account, dOMDataModelBase.Symbol).Status == TradingOperationStatus.Allowed) ? Strings.ReduceOnlyModeText() : Strings.ReduceOnlyNotAllowedText(), null, Strings.NotificationLocalizationGroup()));
                    int num3 = (int)gr.MeasureString(text, messageFont).Width;
                    Rectangle rectangle2 = new Rectangle(20, num, num3 + 20, 20);
                    gr.FillRectangle(messageBackColor.Brush, rectangle2);
                    gr.DrawString(text, messageFont, messageTextColor.Brush, rectangle2, centerFormat);
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        public override bool ProcessMouseWheel(ScalperMouseNativeEventArgs e)
        {
            try
            {
                // The comparison is exact, so Alt combined with another modifier is not handled
                // here and falls through to the base.
                if (ModifierKeys == NativeModifierKeys.Alt)
                {
                    // One standard wheel notch is 120, so each notch moves one step; a delta of
                    // 240 from index 0 lands on index 2, which is multiplier 5.
                    tickSizeMultiplierIndex += e.Delta / 120;
                    if (tickSizeMultiplierIndex < 0)
                    {
                        tickSizeMultiplierIndex = 0;
                    }

                    if (tickSizeMultiplierIndex > tickSizeMultipliers.Length - 1)
                    {
                        tickSizeMultiplierIndex = tickSizeMultipliers.Length - 1;
                    }

                    // Index 0 turns the custom tick size off; any other index enables it at
                    // multiplier times the symbol tick size, for example 5 × 0.25 = 1.25.
                    bool customTickSize = tickSizeMultiplierIndex != 0;
                    double num = tickSizeMultipliers[tickSizeMultiplierIndex] * base.Model.Symbol.TickSize;
                    ((DOMDataModelBase)base.Model).UseCustomTickSize = customTickSize;
                    ((DOMDataModelBase)base.Model).CustomTickSize = num;
                    messageText = loc._(Strings.TickSizeText(), null, Strings.NotificationLocalizationGroup()) + Strings.LabelSeparator() + ((decimal)num).ToString();
                    // Shows the message for four TickAsync calls.
                    messageTicksLeft = 4;
                    // Handled wheel input asks for the rows to be recalculated and redrawn after
                    // the scale reset, and is consumed.
                    e.NeedRecalculateItems = true;
                    e.NeedRedraw = true;
                    base.Model.ResetScale();
                    return true;
                }

                if (ModifierKeys == NativeModifierKeys.Shift)
                {
                    // Shift-wheel changes CutDigitsCount by one per notch; a count at or below 0
                    // is reset to 0 and turns CutPrice off.
                    int num2 = e.Delta / 120;
                    DOMDataModelBase dOMDataModelBase = (DOMDataModelBase)base.Model;
                    dOMDataModelBase.CutDigitsCount += num2;
                    if (dOMDataModelBase.CutDigitsCount <= 0)
                    {
                        dOMDataModelBase.CutPrice = false;
                        dOMDataModelBase.CutDigitsCount = 0;
                    }
                    else
                    {
                        dOMDataModelBase.CutPrice = true;
                    }

                    ScalperNotificationArea obj = this;
                    string text = loc._(Strings.CutDigitsText(), null, Strings.NotificationLocalizationGroup());
                    string text2 = Strings.LabelSeparator();
                    // A count of 0 is reported with the localized off text instead of the number.
                    object obj2 = ((dOMDataModelBase.CutDigitsCount != 0) ? dOMDataModelBase.CutDigitsCount : loc._(Strings.CutDigitsOffText(), null, Strings.NotificationLocalizationGroup()));
                    string @string;
                    if (obj2 == null)
                    {
                        string text3 = null;
                        @string = text3;
                    }
                    else
                    {
                        @string = obj2.ToString();
                    }

                    obj.messageText = text + text2 + @string;
                    messageTicksLeft = 4;
                    e.NeedRecalculateItems = true;
                    e.NeedRedraw = true;
                    base.Model.ResetScale();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the event then goes to the base handler.
                Core.Instance.Loggers.Log(ex);
            }

            // Reached when neither Alt nor Shift alone is held, or after an exception.
            return base.ProcessMouseWheel(e);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            messageBackColor.Color = ThemeManager.Instance.CurrentTheme.AccentColor;
            messageTextColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            delayBackColor.Color = ThemeManager.Instance.CurrentTheme.DangerColor;
            delayTextColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            // Draw measures and paints every banner with this 12 px font.
            messageFont = new Font(Strings.MessageFontFamily(), 12f, GraphicsUnit.Pixel);
        }

        public override void TickAsync()
        {
            if (messageTicksLeft > 0)
            {
                // Stops at 0, so the countdown never goes negative.
                messageTicksLeft--;
            }

            base.TickAsync();
        }
    }
}
