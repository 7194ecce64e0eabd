using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	/// <summary>
	/// Фибоначчи Ценовое продление – отображение инструмента на графике
	/// </summary>
    public class FibonacciPriceExtensionToolView : FibonacciRetracementToolView
    {

        /// <summary>
        /// Отображаемое название инструмента на панели
        /// </summary>
        public override string Title
		{
            get
            {
                return DrawingType.FibonacciPriceExtension.GetDescription();
            }
		}

        /// <summary>
        /// конструктор Фибоначчи Ценовое продление
        /// </summary>
        public FibonacciPriceExtensionToolView(DataCacheTool dataCacheTool) 
            : base(dataCacheTool)
        {  }
	}
}
