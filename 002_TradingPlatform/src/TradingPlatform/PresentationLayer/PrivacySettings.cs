/*
 * Masks an account name with asterisks for display when hiding is on. Each of the three settings
 * raises ParametersChanged whenever it is assigned, so listeners can redraw, and
 * ProcessAccountName reads all three settings on each call.
 */
namespace TradingPlatform.PresentationLayer
{
    using System;

    using TradingPlatform.PresentationLayer.Plugins;

    public class PrivacySettings
    {
        private bool _hideAccountName;
        private int _hideAccountNameSymbolsCount;
        private CountdownDirection _hideAccountNameDirection;

        /// <summary>
        /// Raised after every assignment, even when the value is unchanged; the constructor's
        /// assignments raise it too, but no handler can be attached yet at that point.
        /// </summary>
        public event Action ParametersChanged;

        public bool HideAccountName
        {
            get => _hideAccountName;
            set
            {
                _hideAccountName = value;
                this.ParametersChanged?.Invoke();
            }
        }

        public int HideAccountNameSymbolsCount
        {
            get => _hideAccountNameSymbolsCount;
            set
            {
                _hideAccountNameSymbolsCount = value;
                this.ParametersChanged?.Invoke();
            }
        }

        public CountdownDirection HideAccountNameDirection
        {
            get => _hideAccountNameDirection;
            set
            {
                _hideAccountNameDirection = value;
                this.ParametersChanged?.Invoke();
            }
        }

        #region Methods

        /// <summary>
        /// Returns the name unchanged when hiding is off or the name is null or empty. Right
        /// replaces the last count characters and any other direction replaces the first: "ABC123"
        /// with count 2 gives "ABC1**" for Right and "**C123" otherwise.
        /// </summary>
        public string ProcessAccountName(string account)
        {
            if (!HideAccountName) { return account; }
            if (string.IsNullOrEmpty(account)) { return account; }
            // A count at least the length masks every character, keeping the length: "AB" with
            // count 2 gives "**".
            if (this.HideAccountNameSymbolsCount >= account.Length) { return new string('*', account.Length); }

            if (this.HideAccountNameDirection == CountdownDirection.Right)
            {
                return account.Substring(0, account.Length - this.HideAccountNameSymbolsCount) + new string('*', this.HideAccountNameSymbolsCount);
            }
            else
            {
                return new string('*', this.HideAccountNameSymbolsCount) + account.Substring(this.HideAccountNameSymbolsCount, account.Length - this.HideAccountNameSymbolsCount);
            }
        }
        #endregion


        /// <summary>
        /// Defaults are hiding off and masking two characters from the right.
        /// </summary>
        public PrivacySettings()
        {
            this.HideAccountName = false;
            this.HideAccountNameDirection = CountdownDirection.Right;
            this.HideAccountNameSymbolsCount = 2;
        }
    }
}
