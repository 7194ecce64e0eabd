/*
 * Symbol note variant with no text area that reports DrawingType.SymbolNote and overrides
 * SymbolCode with a constant distinct from BaseSymbolCode.
 */
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Tools {
    internal class IconSymbolNoteDataCacheTool: TradingPlatform.PresentationLayer.Renderers.Chart.SymbolNoteDataCacheTool {
        public const string BaseSymbolCode = "\uE900";
        public IconSymbolNoteDataCacheTool() {
            IsTextAreaExist = false;
        }
        public override DrawingType Type => DrawingType.SymbolNote;

        public override string SymbolCode => "\uE90F";
    }
}
