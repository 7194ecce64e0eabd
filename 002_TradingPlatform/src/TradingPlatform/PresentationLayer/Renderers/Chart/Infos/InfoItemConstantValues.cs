/*
 * Groups fixed layout numbers for info items: padding, width and height limits, row spacing and
 * the largest allowed distance from the right border.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemConstantValues {
        #region Fields

        public const int Padding = 3;
        public const int MinWidth = 10;
        public const int MaxWidth = 300;
        public const int MinHeight = 10;
        public const int MaxHeight = 300;
        public const int RowSpacing = 10;
        public const int MaxRightBorderDistance = 20;

        #endregion //Fields

        #region Constructors

        public InfoItemConstantValues() {
        }

        #endregion //Constructors
    }
}
