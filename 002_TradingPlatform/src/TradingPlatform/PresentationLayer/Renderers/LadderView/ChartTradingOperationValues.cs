/*
 * Holds the values for one chart trading operation: a price, a boolean named ts, a cancel callback
 * and a main callback, order parameters in a Hashtable, and a list of orders to close.
 */
using System.Collections;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
  public class ChartTradingOperationValues
  {
    public double price;
    public bool ts;
    public System.Action CancelCallback;
    public System.Action Callback;
    public Hashtable placeOrderParams;
    public List<Order> OrdersToClose;
  }
}
