/*
 * Event arguments carrying a CultureInfo that is set once in the constructor; the private setter
 * keeps it unchanged afterwards.
 */
using System;
using System.Globalization;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public sealed class ApplicationEventArgs : EventArgs
    {
        private CultureInfo culture;
        public CultureInfo Culture
        {
            get { return culture; }
            private set { culture = value; }
        }

        public ApplicationEventArgs(CultureInfo culture)
        {
            Culture = culture;
        }
    }
}
