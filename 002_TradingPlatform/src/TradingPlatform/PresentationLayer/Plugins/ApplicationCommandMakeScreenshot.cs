/*
 * Command to capture a screenshot of the native window it carries; the window is exposed through a
 * plain get/set property and has no default.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandMakeScreenshot : ApplicationCommand
    {
        private INativeWindow window;
        public INativeWindow Window
        {
            get
            {
                return window;
            }
            set
            {
                window = value;
            }
        }

        public override ApplicationCommandType CommandType
        {
            get
            {
                return ApplicationCommandType.MakeScreenshot;
            }
        }
    }
}
