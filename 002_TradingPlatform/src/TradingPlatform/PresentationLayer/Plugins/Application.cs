/*
 * Holds the process-wide IApplication reference in a static property whose setter is private; the
 * private constructor stops anyone creating instances.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public sealed class Application
    {
        public const int TIMER_PERIOD = 500;

        private static IApplication instance;
        public static IApplication Instance
        {
            get { return instance; }
            private set { instance = value; }
        }

        private Application()
        {
        }
    }
}
