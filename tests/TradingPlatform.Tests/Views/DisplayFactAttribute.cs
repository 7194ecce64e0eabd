using System;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    /// <summary>
    /// A test that shows the start's own windows (WinForms), which need an X display: skipped where there is none
    /// (run it under one, e.g. <c>xvfb-run -a dotnet test</c>).
    /// </summary>
    internal sealed class DisplayFactAttribute : FactAttribute
    {
        public DisplayFactAttribute()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                this.Skip = "needs an X display";
        }
    }
}
