using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace LadderColumns
{
    /// <summary>
    /// Opens the editor of the order behind a trade object clicked in a column. The editor is a
    /// window of its own, so nothing stays shown over the column.
    /// </summary>
    internal class TradeObjectEditor
    {
        /// <summary>
        /// Set while an editor is shown over the column; the column then ignores the mouse.
        /// </summary>
        public bool Visible { get; private set; }

        public void Show(ITradeObjectsOwner owner, TradeObject target, Rectangle rect)
        {
            if (target == null || string.IsNullOrEmpty(target.Id))
                return;

            var order = Core.Instance.Orders.FirstOrDefault(o => o.Id == target.Id);
            if (order == null)
                return;

            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = Strings.Texts.OrderPluginName(),
                Parameters = new PluginParameters(Strings.Texts.PluginParameterName(), order),
                Marker = Strings.Texts.OrderMarkerPrefix() + order.Id
            });
        }
    }
}
