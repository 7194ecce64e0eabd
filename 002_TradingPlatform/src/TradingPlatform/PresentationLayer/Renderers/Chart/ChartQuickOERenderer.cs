/*
 * Draws a small floating order-entry panel over a chart and turns clicks on it into order
 * placements. Draw recomputes every zone's bounds from the widths of the bid and ask text and the
 * saved position, then paints. The mouse handlers hit-test those same bounds, so hover, drag and
 * click always follow the last paint. UpdatePanel runs when Instrument or Account is set or the
 * trading status changes; it rebuilds the offered order types and time-in-force values and decides
 * whether the trading controls appear. Quantity, price, order type and time in force are edited in
 * plugin pop-ups whose callbacks write back into the fields that SendOrderRequest reads when Buy
 * or Sell is clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class ChartQuickOERenderer : ChartBaseRenderer, IMouseRenderer, INavigable, IInstrumentableRenderer
	{
		/// <summary>
		/// Used to convert panel points to screen points, to build the hide command, and to reach
		/// the end-of-bar order box during click handling.
		/// </summary>
		private TradingPlatform.PresentationLayer.Renderers.Chart.Chart chart;
		/// <summary>
		/// Supplies the base order parameters for an order type and places the finished request.
		/// </summary>
		private IGetOrderParameters kernel;
		private const string BUTTON_BUY = "ConfirmOrderPlacement";
		/// <summary>
		/// Brushes are only assigned in ThemeChanged, so they stay null until that has run once.
		/// </summary>
		private SolidBrush bg;
		private SolidBrush background;
		private SolidBrush greenBrush;
		private SolidBrush redBrush;
		private SolidBrush blackBrush;
		private SolidBrush panelButtonBrush;
		private SolidBrush panelSelectedButtonBrush;
		private SolidBrush panelboughtSelectedButtonBrush;
		/// <summary>
		/// Set to Move only by a left press on the title strip. While it is set, mouse moves drag
		/// the panel and clicks fire no zone action.
		/// </summary>
		private MouseState mouseState;
		/// <summary>
		/// Offset of the cursor from the title's top-left corner at the moment of the grab, so the
		/// panel keeps that offset instead of jumping under the cursor.
		/// </summary>
		private Point mouseGrab;
		private Symbol instrument;
		private Account account;
		/// <summary>
		/// Backing field for HoveredZone. Writes should go through the property so the IsHover
		/// flags stay in step.
		/// </summary>
		private MouseZone hoveredZone;
		private const int iStopOrderDelta = 5;
		/// <summary>
		/// Only UpdateTradingStatus assigns this; AllowTrading requires it to equal Allowed.
		/// </summary>
		private TradingStatus tradingStatus;
		private OrderType selectedOrderType;
		/// <summary>
		/// Time in force sent with every order. UpdateSelectedTifs resets it whenever it is not in
		/// selectableTifs. Default means none is offered, and it is then drawn as an empty label.
		/// </summary>
		private TimeInForce lastTifs;
		/// <summary>
		/// The Bounds of every zone are rewritten on each Draw. Actions are attached in the
		/// constructor.
		/// </summary>
		private MouseZone SellButton = new MouseZone();
		private MouseZone BuyButton = new MouseZone();
		private MouseZone TitleButton = new MouseZone();
		private MouseZone BarButton = new MouseZone();
		private MouseZone BidLabelButton = new MouseZone();
		private MouseZone SpreadLabelButton = new MouseZone();
		private MouseZone ContainerButton = new MouseZone();
		private MouseZone QuantityButton = new MouseZone();
		private MouseZone PriceButton = new MouseZone();
		private MouseZone OrderTypeButton = new MouseZone();
		private MouseZone TimeInForceButton = new MouseZone();
		/// <summary>
		/// Last mouse location seen by ProcessMouseMove. It stays Empty until the first move.
		/// </summary>
		private Point formRelativeMouse = Point.Empty;
		/// <summary>
		/// Top-left corner of the panel, set by dragging or by Settings. -1 means not placed yet,
		/// and FindFirstPosition then picks a default and stores it here.
		/// </summary>
		private int overriddenX = -1;
		private int overridenY = -1;
		/// <summary>
		/// Client area of the chart's main window minus a 25 px strip at the bottom, refreshed on
		/// every Draw. Used both for the drag clamp and for default placement.
		/// </summary>
		private Rectangle dockRectangle = Rectangle.Empty;
		private string bid = "BID";
		private string ask = "ASK";
		/// <summary>
		/// Result of the connection, permission and order-type checks in UpdatePanel. AllowTrading
		/// also requires the global trading status.
		/// </summary>
		private bool allowTrading = true;
		/// <summary>
		/// Holds at most three entries, in this order: one market, one limit and one stop type.
		/// </summary>
		private List<OrderType> orderTypes = new List<OrderType>();
		private List<TimeInForce> selectableTifs = new List<TimeInForce>();
		/// <summary>
		/// Stored in lots. QuantityUpdate scales it to units for display when quantities are not
		/// shown in lots, and UpdateQuantity scales it back.
		/// </summary>
		private double quantity = 1.0;
		/// <summary>
		/// NaN when the instrument has neither a bid nor a last price. Draw then reseeds it on a
		/// later paint.
		/// </summary>
		private double price = 1.0;

		/// <summary>
		/// Clears IsHover on the old zone before setting it on the new one, so only the current
		/// zone draws as hovered. Assigning the same zone again does nothing.
		/// </summary>
		private MouseZone HoveredZone
		{
			get
			{
				return this.hoveredZone;
			}
			set
			{
				if (value == this.hoveredZone)
				{
					return;
				}
				if (this.hoveredZone != null)
				{
					this.hoveredZone.IsHover = false;
				}
				this.hoveredZone = value;
				if (this.hoveredZone != null)
				{
					this.hoveredZone.IsHover = true;
				}
			}
		}

		/// <summary>
		/// Setting the instrument reruns UpdatePanel with defaults, so quantity resets to MinLot
		/// and price to the bid, or to the last price if there is no bid.
		/// </summary>
		public Symbol Instrument
		{
			get
			{
				return this.instrument;
			}
			set
			{
				this.instrument = value;
				this.UpdatePanel(true);
			}
		}

		/// <summary>
		/// Reruns UpdatePanel because the account's connection must match the instrument's before
		/// trading is enabled.
		/// </summary>
		public Account Account
		{
			get
			{
				return this.account;
			}
			set
			{
				this.account = value;
				this.UpdatePanel(true);
			}
		}

		/// <summary>
		/// False while the last known mouse position lies inside the panel, and true otherwise or
		/// before any mouse move.
		/// </summary>
		public bool AllowTrackCursor
		{
			get
			{
				if (!this.formRelativeMouse.IsEmpty)
				{
					return !this.FullRectangle.Contains(this.formRelativeMouse);
				}
				return true;
			}
		}

		/// <summary>
		/// Hit area of the whole panel: the container, stretched down to the bottom of the control
		/// row and right to the time-in-force button, each plus a 5 px margin. Example: container
		/// bottom 251 with the row's bottom at 251+5+16=272 gives height 51+21+5=77.
		/// </summary>
		private Rectangle FullRectangle
		{
			get
			{
				Rectangle result = this.ContainerButton.Bounds;
				result.Height += this.QuantityButton.Bounds.Bottom - result.Bottom + 5;
				result.Width += this.TimeInForceButton.Bounds.Right - result.Right + 5;
				return result;
			}
		}

		private bool AllowTrading
		{
			get
			{
				if (this.allowTrading)
				{
					return this.tradingStatus == TradingStatus.Allowed;
				}
				return false;
			}
		}

		/// <summary>
		/// Changing the order type refreshes the time-in-force list, because the allowed values
		/// come from the selected type.
		/// </summary>
		private OrderType SelectedOrderType
		{
			get
			{
				return this.selectedOrderType;
			}
			set
			{
				this.selectedOrderType = value;
				this.UpdateSelectedTifs();
			}
		}

		private double Quantity
		{
			get
			{
				return this.quantity;
			}
			set
			{
				this.quantity = value;
			}
		}

		private double Price
		{
			get
			{
				return this.price;
			}
			set
			{
				this.price = value;
			}
		}

		/// <summary>
		/// Buy and Sell send orders; quantity, order type, price and time in force open editors or
		/// menus. The title, label and container zones get no action, and FindMouseZone never
		/// returns them.
		/// </summary>
		public ChartQuickOERenderer(TradingPlatform.PresentationLayer.Renderers.Chart.Chart chart, IGetOrderParameters chartPanelContext)
		{
			this.kernel = chartPanelContext;
			this.chart = chart;
			this.BuyButton.Action = delegate
			{
				this.SendOrderRequest(Side.Buy);
			};
			this.SellButton.Action = delegate
			{
				this.SendOrderRequest(Side.Sell);
			};
			this.QuantityButton.Action = this.QuantityUpdate;
			this.OrderTypeButton.Action = this.OrderTypeUpdate;
			this.PriceButton.Action = this.PriceUpdate;
			this.TimeInForceButton.Action = this.SelectTifs;
		}

		/// <summary>
		/// Seeds a missing price, lays out all zones from the measured text widths and the stored
		/// position, then paints them. Any exception ends the paint silently, and the zones keep
		/// whatever bounds were set before it.
		/// </summary>
		public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
		{
			if (!this.Visible)
			{
				return;
			}
			try
			{
				// The dock rectangle comes from these parameters, so without them nothing is laid
				// out or drawn.
				ChartRendererDrawingAdvancedParams chartRendererDrawingAdvancedParams = (ChartRendererDrawingAdvancedParams)((advParams is ChartRendererDrawingAdvancedParams) ? advParams : null);
				if (chartRendererDrawingAdvancedParams == null)
				{
					return;
				}
				// Seeds a NaN or default price from the bid, falling back to the last price. If
				// both are missing, it is left alone until a later paint.
				if (this.instrument != null && this.Price.IsNanOrDefault())
				{
					if (!this.Instrument.Bid.IsNanOrDefault())
					{
						this.Price = Instrument.Bid;
					}
					else if (!this.Instrument.Last.IsNanOrDefault())
					{
						this.Price = Instrument.Last;
					}
				}
				base.Draw(gr, window, windowsContainer, advParams);
				Font regular15F = Resources.Fonts.Regular15F;
				Font font = chartRendererDrawingAdvancedParams.Font;
				Font regular9F = Resources.Fonts.Regular9F;
				this.dockRectangle = chartRendererDrawingAdvancedParams.EvnorixChart.MainWindow.ClientRectangle;
				// Keeps the panel clear of the bottom 25 px of the window, both for default
				// placement and for the drag clamp.
				this.dockRectangle.Height -= 25;
				string priceAsString = this.instrument.FormatPrice(this.instrument.Bid);
				string priceAsString2 = this.instrument.FormatPrice(this.instrument.Ask);
				string text = (Instrument.Spread.IsNanOrDefault() ? "/" : Instrument.Spread.ToString());
				// Each price button is as wide as the wider of the bid and ask texts in the 15 pt
				// font, plus 10 px. The container adds three 5 px gaps. Example: text widths 60
				// and 64 give num=74 and num2=5+74+5+74+5=163.
				int num = Math.Max((int)gr.MeasureString(priceAsString, regular15F).Width, (int)gr.MeasureString(priceAsString2, regular15F).Width) + 10;
				int num2 = 5 + num + 5 + num + 5;
				Size size = new Size(num2, 51);
				// The position is computed from the size just measured, so a wider price string
				// can push a panel near the right edge to the left.
				Point firstPosition = this.FindFirstPosition(size);
				string quantityAsString = this.instrument.FormatQuantity(this.Quantity, Chart.DisplayQuantityInLots);
				// Each control in the lower row is its text width plus 10 px, but at least 40 px
				// (30 px for time in force), so empty labels stay clickable.
				int width = Math.Max((int)gr.MeasureString(quantityAsString, regular9F).Width + 10, 40);
				string text2 = ((this.SelectedOrderType != null) ? this.SelectedOrderType.Name : string.Empty);
				int width2 = Math.Max((int)gr.MeasureString(text2, regular9F).Width + 10, 40);
				string priceAsString3 = this.instrument.FormatPrice(this.Price);
				int width3 = Math.Max((int)gr.MeasureString(priceAsString3, regular9F).Width + 10, 40);
				string text3 = ((this.lastTifs != TimeInForce.Default) ? this.lastTifs.ToString() : string.Empty);
				int width4 = Math.Max((int)gr.MeasureString(text3, regular9F).Width + 10, 30);
				// The container keeps a fixed height of 51 px, and the title strip covers its top
				// 18 px for dragging.
				this.ContainerButton.Bounds.X = firstPosition.X;
				this.ContainerButton.Bounds.Y = firstPosition.Y;
				this.ContainerButton.Bounds.Width = num2;
				this.ContainerButton.Bounds.Height = 51;
				this.TitleButton.Bounds = new Rectangle(firstPosition.X, firstPosition.Y, num2, 18);
				// The left button shows the bid price and sells. The right one shows the ask price
				// and buys.
				this.SellButton.Bounds = new Rectangle(firstPosition.X + 5, firstPosition.Y + 16, num, 30);
				this.BuyButton.Bounds = new Rectangle(this.SellButton.Bounds.Right + 5, firstPosition.Y + 16, num, 30);
				this.BarButton.Bounds = new Rectangle(firstPosition.X + 5, firstPosition.Y + 3, num, 12);
				this.BidLabelButton.Bounds = new Rectangle(this.BarButton.Bounds.Right + 5, firstPosition.Y + 3, num, 12);
				// The spread label spans the full container width and is centred between the two
				// side labels.
				this.SpreadLabelButton.Bounds = new Rectangle(firstPosition.X, firstPosition.Y + 3, num2, 12);
				// The control row sits 5 px below the container and runs left to right: quantity,
				// order type, price, time in force.
				this.QuantityButton.Bounds = new Rectangle(firstPosition.X + 5, this.ContainerButton.Bounds.Bottom + 5, width, 16);
				this.OrderTypeButton.Bounds = new Rectangle(this.QuantityButton.Bounds.Right + 5, this.ContainerButton.Bounds.Bottom + 5, width2, 16);
				this.PriceButton.Bounds = new Rectangle(this.OrderTypeButton.Bounds.Right + 5, this.ContainerButton.Bounds.Bottom + 5, width3, 16);
				this.TimeInForceButton.Bounds = new Rectangle(this.PriceButton.Bounds.Right + 5, this.ContainerButton.Bounds.Bottom + 5, width4, 16);
				gr.DrawRoundedRectangle(this.ContainerButton.Bounds, 8, null, this.bg, ThemeManager.Instance.CurrentTheme.PrimaryTextColor, null, false, null, null, RectangleEdgeFilter.All, Point.Empty, 0, 0);
				gr.DrawRoundedRectangle(this.SellButton.Bounds, 7, null, this.SellButton.IsHover ? redBrush : this.background, this.SellButton.IsHover ? ThemeManager.Instance.CurrentTheme.SellColor : ThemeManager.Instance.CurrentTheme.PrimaryTextColor, null, false, null, null, RectangleEdgeFilter.All, Point.Empty, 0, 0);
				gr.DrawRoundedRectangle(this.BuyButton.Bounds, 7, null, this.BuyButton.IsHover ? greenBrush : this.background, this.SellButton.IsHover ? ThemeManager.Instance.CurrentTheme.BuyColor : ThemeManager.Instance.CurrentTheme.PrimaryTextColor, null, false, null, null, RectangleEdgeFilter.All, Point.Empty, 0, 0);
				// The Buy and Sell boxes are drawn in every case, but when trading is not allowed
				// FindMouseZone returns no zone for them, so clicks do nothing.
				if (this.AllowTrading)
				{
					gr.DrawRoundedRectangle(this.QuantityButton.Bounds, 5, quantityAsString, this.QuantityButton.IsHover ? panelboughtSelectedButtonBrush : this.background, this.QuantityButton.IsHover ? ThemeManager.Instance.CurrentTheme.ActiveTextColor : ThemeManager.Instance.CurrentTheme.SecondaryTextColor, new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBorderColor), false, Utils.StringFormatCenterCenter, regular9F, RectangleEdgeFilter.All, Point.Empty, 0, 0);
					if (this.SelectedOrderType != null)
					{
						gr.DrawRoundedRectangle(this.OrderTypeButton.Bounds, 5, text2, this.OrderTypeButton.IsHover ? panelboughtSelectedButtonBrush : this.background, this.OrderTypeButton.IsHover ? ThemeManager.Instance.CurrentTheme.ActiveTextColor : ThemeManager.Instance.CurrentTheme.SecondaryTextColor, new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBorderColor), false, Utils.StringFormatCenterCenter, Resources.Fonts.Regular9F, RectangleEdgeFilter.All, Point.Empty, 0, 0);
						// Limit and stop orders need a price, so only they show the price field.
						if (this.SelectedOrderType.Behavior == OrderTypeBehavior.Limit || this.SelectedOrderType.Behavior == OrderTypeBehavior.Stop)
						{
							gr.DrawRoundedRectangle(this.PriceButton.Bounds, 5, priceAsString3, this.PriceButton.IsHover ? panelboughtSelectedButtonBrush : this.background, this.PriceButton.IsHover ? ThemeManager.Instance.CurrentTheme.ActiveTextColor : ThemeManager.Instance.CurrentTheme.SecondaryTextColor, new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBorderColor), false, Utils.StringFormatCenterCenter, Resources.Fonts.Regular9F, RectangleEdgeFilter.All, Point.Empty, 0, 0);
							gr.DrawRoundedRectangle(this.TimeInForceButton.Bounds, 5, text3, this.TimeInForceButton.IsHover ? panelboughtSelectedButtonBrush : this.background, this.TimeInForceButton.IsHover ? ThemeManager.Instance.CurrentTheme.ActiveTextColor : ThemeManager.Instance.CurrentTheme.SecondaryTextColor, new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBorderColor), false, Utils.StringFormatCenterCenter, Resources.Fonts.Regular9F, RectangleEdgeFilter.All, Point.Empty, 0, 0);
						}
						else if (this.SelectedOrderType.Behavior == OrderTypeBehavior.Market)
						{
							// For market orders, the time-in-force button moves into the price
							// slot. The price zone keeps its bounds, but FindMouseZone tests time
							// in force first, so that spot opens the time-in-force menu when more
							// than one value is offered. Otherwise PriceUpdate ignores market
							// orders.
							TimeInForceButton.Bounds.X = PriceButton.Bounds.X;
							gr.DrawRoundedRectangle(this.TimeInForceButton.Bounds, 5, text3, this.TimeInForceButton.IsHover ? panelboughtSelectedButtonBrush : this.background, this.TimeInForceButton.IsHover ? ThemeManager.Instance.CurrentTheme.ActiveTextColor : ThemeManager.Instance.CurrentTheme.SecondaryTextColor, new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBorderColor), false, Utils.StringFormatCenterCenter, Resources.Fonts.Regular9F, RectangleEdgeFilter.All, Point.Empty, 0, 0);
						}
					}
				}
				// The side labels and the spread are drawn after the controls, so they sit on top
				// of the container background.
				gr.DrawString(this.ask, font, this.redBrush, this.BarButton.Bounds, Utils.StringFormatNearCenter);
				gr.DrawString(this.bid, font, this.greenBrush, this.BidLabelButton.Bounds, Utils.StringFormatFarCenter);
				gr.DrawString(text, font, this.blackBrush, this.SpreadLabelButton.Bounds, Utils.StringFormatCenterCenter);
				gr.DrawString(priceAsString, Resources.Fonts.Regular15F, this.SellButton.IsHover ? this.panelSelectedButtonBrush : this.blackBrush, this.SellButton.Bounds, Utils.StringFormatCenterCenter);
				gr.DrawString(priceAsString2, Resources.Fonts.Regular15F, this.BuyButton.IsHover ? this.panelButtonBrush : this.blackBrush, this.BuyButton.Bounds, Utils.StringFormatCenterCenter);
			}
			catch
			{
			}
		}

		/// <summary>
		/// A left press on the title starts a drag and asks for mouse capture. A press anywhere
		/// else in the panel is consumed so the chart underneath does not react.
		/// </summary>
		public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
		{
			this.mouseState = MouseState.Default;
			if (e.Button == NativeMouseButtons.Left && this.Visible)
			{
				if (this.TitleButton.Bounds.Contains(e.Location))
				{
					this.mouseGrab = new Point(e.Location.X - this.TitleButton.Bounds.Left, e.Location.Y - this.TitleButton.Bounds.Top);
					this.mouseState = MouseState.Move;
					e.NeedMouseCapture = true;
					return true;
				}
				if (this.FullRectangle.Contains(e.Location))
				{
					return true;
				}
			}
			return base.ProcessMouseDown(e);
		}

		/// <summary>
		/// Records the location before the visibility test so AllowTrackCursor keeps working.
		/// During a drag it moves the panel; otherwise it updates the hovered zone and asks for a
		/// redraw only when that zone changes.
		/// </summary>
		public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
		{
			this.formRelativeMouse = e.Location;
			if (!this.Visible)
			{
				return false;
			}
			if (this.mouseState == MouseState.Move)
			{
				this.UpdateZonesPosition(e.Location);
				e.NeedRedraw = true;
				return true;
			}
			MouseZone mouseZone = this.FindMouseZone(e.Location);
			if (mouseZone != this.hoveredZone)
			{
				this.HoveredZone = mouseZone;
				e.NeedRedraw = true;
			}
			if (this.FullRectangle.Contains(e.Location))
			{
				return true;
			}
			return base.ProcessMouseMove(e);
		}

		/// <summary>
		/// Shows the move cursor over the drag strip and the plain cursor over the rest of the
		/// panel.
		/// </summary>
		internal override NativeCursors GetCursor(ChartMouseNativeEventArgs a)
		{
			if (this.TitleButton.Bounds.Contains(a.Location))
			{
				return NativeCursors.SizeAll;
			}
			if (this.FullRectangle.Contains(a.Location))
			{
				return NativeCursors.Default;
			}
			return base.GetCursor(a);
		}

		/// <summary>
		/// A left release ends any drag, so the click that follows fires no action.
		/// </summary>
		public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
		{
			if (e.Button == NativeMouseButtons.Left && this.Visible)
			{
				this.mouseState = MouseState.Default;
				return base.ProcessMouseUp(e);
			}
			return base.ProcessMouseDown(e);
		}

		/// <summary>
		/// Fires the zone stored by the last ProcessMouseMove, not a fresh hit-test of e.Location.
		/// </summary>
		public override bool ProcessMouseClick(ChartMouseNativeEventArgs e)
		{
			if (e.Button == NativeMouseButtons.Left && this.Visible)
			{
				// A click that ends a drag does not fire the hovered button's action, nor does a click
				// on the chart's order box, which is drawn over this entry and asked after it.
				ChartEndOfBarRenderer orderBox = this.chart.EndofBarRenderer;
				if (this.mouseState != MouseState.Move && this.HoveredZone != null && !(orderBox != null && orderBox.Visible && orderBox.FullRectangle.Contains(e.Location)))
				{
					this.HoveredZone.Action?.Invoke();
				}
				return base.ProcessMouseClick(e);
			}
			return base.ProcessMouseDown(e);
		}

		/// <summary>
		/// Clears the hover so no button stays highlighted after the cursor leaves the chart.
		/// </summary>
		public override void ProcessMouseLeave(NativeMouseEventArgs e)
		{
			base.ProcessMouseLeave(e);
			this.HoveredZone = null;
		}

		/// <summary>
		/// The new top-left corner is the cursor minus the grab offset, clamped into the dock
		/// rectangle using only the container's size. Example: dock 0 to 800, width 163, cursor x
		/// 790 with grab 20 gives 770; 770+163&gt;800, so x becomes 637.
		/// </summary>
		private void UpdateZonesPosition(Point p)
		{
			int num = p.X - this.mouseGrab.X;
			int num2 = p.Y - this.mouseGrab.Y;
			if (num < this.dockRectangle.Left)
			{
				num = this.dockRectangle.Left;
			}
			else if (num + this.ContainerButton.Bounds.Width > this.dockRectangle.Right)
			{
				num = this.dockRectangle.Right - this.ContainerButton.Bounds.Width;
			}
			if (num2 < this.dockRectangle.Top)
			{
				num2 = this.dockRectangle.Top;
			}
			else if (num2 + this.ContainerButton.Bounds.Height > this.dockRectangle.Bottom)
			{
				num2 = this.dockRectangle.Bottom - this.ContainerButton.Bounds.Height;
			}
			// Stored for FindFirstPosition to use on the next paint; the panel moves only when it
			// is redrawn.
			this.overriddenX = num;
			this.overridenY = num2;
		}

		/// <summary>
		/// Returns null when trading is not allowed. The order-type and time-in-force zones count
		/// only when there is more than one choice. Earlier tests win where bounds overlap.
		/// </summary>
		private MouseZone FindMouseZone(Point p)
		{
			if (this.AllowTrading && this.QuantityButton.Bounds.Contains(p))
			{
				return this.QuantityButton;
			}
			if (this.AllowTrading && this.orderTypes.Count > 1 && this.OrderTypeButton.Bounds.Contains(p))
			{
				return this.OrderTypeButton;
			}
			if (this.AllowTrading && this.selectableTifs.Count > 1 && this.TimeInForceButton.Bounds.Contains(p))
			{
				return this.TimeInForceButton;
			}
			if (this.AllowTrading && this.PriceButton.Bounds.Contains(p))
			{
				return this.PriceButton;
			}
			if (this.AllowTrading && this.BuyButton.Bounds.Contains(p))
			{
				return this.BuyButton;
			}
			if (this.AllowTrading && this.SellButton.Bounds.Contains(p))
			{
				return this.SellButton;
			}
			return null;
		}

		/// <summary>
		/// On first use, places the panel at the bottom of the dock, centred horizontally, and
		/// stores that position. Later, the stored values stay unchanged while the returned point
		/// is pulled back inside the right and bottom edges, so a window that shrinks and grows
		/// again restores the saved spot. Example: dock width 800 and panel width 163 give
		/// x=(800-163)/2=318.
		/// </summary>
		private Point FindFirstPosition(Size size)
		{
			Rectangle rectangle = this.dockRectangle;
			if (this.overridenY == -1)
			{
				this.overridenY = rectangle.Bottom - size.Height;
			}
			int num = this.overridenY;
			if (this.overridenY > rectangle.Bottom - size.Height)
			{
				num = rectangle.Bottom - size.Height;
			}
			if (this.overriddenX < 0)
			{
				this.overriddenX = (rectangle.Width - size.Width) / 2;
			}
			int num2 = this.overriddenX;
			if (this.overriddenX > rectangle.Right - size.Width)
			{
				num2 = rectangle.Right - size.Width;
			}
			return new Point(num2, num);
		}

		/// <summary>
		/// Rebuilds every brush from the current theme colours; Draw relies on these being set.
		/// </summary>
		public override void ThemeChanged(bool applyToTable)
		{
			base.ThemeChanged(applyToTable);
			this.bg = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
			this.background = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
			this.greenBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColor);
			this.redBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);
			this.blackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
			this.panelButtonBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
			this.panelSelectedButtonBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
			this.panelboughtSelectedButtonBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentHoverColor);
		}

		/// <summary>
		/// Over the container, the menu offers only the hide command, relabelled with a localized
		/// text. Elsewhere the base menu is used.
		/// </summary>
		public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
		{
			if (this.Visible && this.ContainerButton.Bounds.Contains(e.Location))
			{
				NativeMenuItem item = new ShowQuickOrderEntryChartCommand(this.chart).ToNativeMenuItem(this.chart.CommandProcessor, NativeMenuClickType.Close, null);
				item.Text = loc._("Hide quick order entry", null, "Chart plugin");
				return new NativeContextMenu(new NativeMenuItem[0])
				{
					Items = new List<NativeMenuItem> { item }
				};
			}
			return base.GetContextMenu(e, chart);
		}

		/// <summary>
		/// The panel position is saved as two hidden integer settings added to the base list. On
		/// load, each coordinate is read back by name and left unchanged if missing; the stored
		/// value must unbox as int.
		/// </summary>
		public override IList<SettingItem> Settings
		{
			get
			{
				IList<SettingItem> list = base.Settings;
				list.Add(new SettingItemInteger("X Coordinate", this.overriddenX)
				{
					VisibilityMode = VisibilityMode.Hidden
				});
				list.Add(new SettingItemInteger("Y Coordinate", this.overridenY)
				{
					VisibilityMode = VisibilityMode.Hidden
				});
				return list;
			}
			set
			{
				base.Settings = value;
				SettingItem itemByPath = value.GetItemByPath(new string[1] { "X Coordinate" });
				if (itemByPath != null)
				{
					this.overriddenX = (int)itemByPath.Value;
				}
				SettingItem itemByPath2 = value.GetItemByPath(new string[1] { "Y Coordinate" });
				if (itemByPath2 != null)
				{
					this.overridenY = (int)itemByPath2.Value;
				}
			}
		}

		/// <summary>
		/// Replaces the default side labels with localized text.
		/// </summary>
		public override void Localize()
		{
			base.Localize();
			this.ask = loc._("ASK", null, "Chart plugin");
			this.bid = loc._("BID", null, "Chart plugin");
		}

		/// <summary>
		/// Starts from the kernel's current parameters for the selected type, then overrides side,
		/// type id, quantity in lots and time in force. Limit orders get Price, stop orders get
		/// TriggerPrice, and market orders get neither. Returns false only when there is no
		/// instrument or order type; exceptions are logged.
		/// </summary>
		private bool SendOrderRequest(Side side)
		{
			if (this.instrument == null)
			{
				return false;
			}
			try
			{
				_ = Core.Instance.Connections[this.instrument.ConnectionId]?.BusinessObjects?.OrderTypes;
				OrderType orderType = this.SelectedOrderType;
				if (orderType == null)
				{
					return false;
				}
				PlaceOrderRequestParameters placeOrderRequestParameters = kernel.CurrentPlaceOrderParameters(orderType);
				placeOrderRequestParameters.SendingSource = "";
				placeOrderRequestParameters.Side = side;
				placeOrderRequestParameters.OrderTypeId = orderType.Id;
				placeOrderRequestParameters.Quantity = Quantity;
				placeOrderRequestParameters.TimeInForce = lastTifs;
				if (orderType.Behavior == OrderTypeBehavior.Limit)
				{
					placeOrderRequestParameters.Price = Price;
				}
				if (orderType.Behavior == OrderTypeBehavior.Stop)
				{
					placeOrderRequestParameters.TriggerPrice = Price;
				}
				kernel?.TryPlaceOrder(placeOrderRequestParameters);
			}
			catch (Exception ex)
			{
				Core.Instance.Loggers.Log(ex);
			}
			return true;
		}

		/// <summary>
		/// Decides whether trading is allowed, rebuilds the order-type and time-in-force lists,
		/// and, when setDefaultParams is true, resets quantity and price. Any failure leaves the
		/// panel with trading off and both lists empty.
		/// </summary>
		private void UpdatePanel(bool setDefaultParams = true)
		{
			try
			{
				bool flag = true;
				if (this.instrument == null)
				{
					flag = false;
				}
				else
				{
					try
					{
						// An account on another connection disables trading, except when the
						// instrument's connection is "AggregatedHistory".
						if (this.Instrument != null && this.Account != null && this.Instrument.ConnectionId != this.Account.ConnectionId && this.Instrument.ConnectionId != "AggregatedHistory")
						{
							flag = false;
						}
						else if (TradingOperations.IsAllowed(TradingOperation.OrderSubmition, new TradingOperationParameters
						{
							Symbol = this.Instrument,
							Account = this.Account
						}).Status == TradingOperationStatus.Denied)
						{
							flag = false;
						}
					}
					catch
					{
						flag = false;
					}
				}
				// For each of market, limit and stop, the entry with the "Main." id is preferred;
				// otherwise the first allowed type with that behaviour is used. A missing
				// behaviour is simply not offered.
				List<OrderType> alowedOrderTypes = Instrument?.GetAlowedOrderTypes(OrderTypeUsage.OrderEntry);
				this.orderTypes = new List<OrderType>();
				OrderType orderType = alowedOrderTypes?.FirstOrDefault((OrderType x) => x.Id == "Main.Market" && x.Usage.HasFlag(OrderTypeUsage.OrderEntry));
				if (orderType == null)
				{
					orderType = alowedOrderTypes?.FirstOrDefault((OrderType x) => x.Behavior == OrderTypeBehavior.Market && x.Usage.HasFlag(OrderTypeUsage.OrderEntry));
				}
				if (orderType != null)
				{
					this.orderTypes.Add(orderType);
				}
				OrderType orderType2 = alowedOrderTypes?.FirstOrDefault((OrderType x) => x.Id == "Main.Limit" && x.Usage.HasFlag(OrderTypeUsage.OrderEntry));
				if (orderType2 == null)
				{
					orderType2 = alowedOrderTypes?.FirstOrDefault((OrderType x) => x.Behavior == OrderTypeBehavior.Limit && x.Usage.HasFlag(OrderTypeUsage.OrderEntry));
				}
				if (orderType2 != null)
				{
					this.orderTypes.Add(orderType2);
				}
				OrderType orderType3 = alowedOrderTypes?.FirstOrDefault((OrderType x) => x.Id == "Main.Stop" && x.Usage.HasFlag(OrderTypeUsage.OrderEntry));
				if (orderType3 == null)
				{
					orderType3 = alowedOrderTypes?.FirstOrDefault((OrderType x) => x.Behavior == OrderTypeBehavior.Stop && x.Usage.HasFlag(OrderTypeUsage.OrderEntry));
				}
				if (orderType3 != null)
				{
					this.orderTypes.Add(orderType3);
				}
				// With no order types, trading is disabled. Otherwise the current selection is
				// kept if it is still offered, and replaced by the first entry if not.
				if (this.orderTypes.Count == 0)
				{
					this.SelectedOrderType = null;
					flag = false;
				}
				else if (!this.orderTypes.Contains(this.SelectedOrderType))
				{
					this.SelectedOrderType = this.orderTypes[0];
				}
				// Called again because the setter only runs when the selection changes, while the
				// allowed TIFs of a kept selection may still differ.
				this.UpdateSelectedTifs();
				this.allowTrading = flag;
				// Quantity falls back to 1 lot without an instrument. Price takes the bid, then
				// the last price, then NaN.
				if (setDefaultParams)
				{
					if (this.instrument != null)
					{
						this.Quantity = this.instrument.MinLot;
					}
					else
					{
						this.Quantity = 1.0;
					}
					if (this.instrument != null && !this.Instrument.Bid.IsNanOrDefault())
					{
						this.Price = this.Instrument.Bid;
					}
					else if (this.instrument != null && !this.Instrument.Last.IsNanOrDefault())
					{
						this.Price = this.Instrument.Last;
					}
					else
					{
						this.Price = double.NaN;
					}
				}
			}
			catch (Exception ex)
			{
				Core.Instance.Loggers.Log(ex);
				this.allowTrading = false;
				this.orderTypes = new List<OrderType>();
				this.selectableTifs = new List<TimeInForce>();
			}
		}

		/// <summary>
		/// FOK and IOC are never offered, and a null AllowedTifs gives an empty list. The current
		/// time in force is kept if it is still allowed; otherwise it becomes the first allowed
		/// value, or Default if none are allowed.
		/// </summary>
		private void UpdateSelectedTifs()
		{
			if (this.instrument != null && this.SelectedOrderType != null)
			{
				this.selectableTifs = new List<TimeInForce>(this.SelectedOrderType.AllowedTifs?.Except(new TimeInForce[2]
				{
					TimeInForce.FOK,
					TimeInForce.IOC
				}) ?? Enumerable.Empty<TimeInForce>());
			}
			else
			{
				this.selectableTifs = new List<TimeInForce>();
			}
			if (this.selectableTifs.Count == 0)
			{
				this.lastTifs = TimeInForce.Default;
			}
			else if (!this.selectableTifs.Contains(this.lastTifs))
			{
				this.lastTifs = this.selectableTifs[0];
			}
		}

		/// <summary>
		/// Opens a numeric editor 80 px below and 5 px right of the container's screen position.
		/// When quantities are not shown in lots, limits and value are scaled by LotSize. Example:
		/// LotSize 100000 and 0.01 lots show as 1000, and the step becomes NotionalValueStep.
		/// </summary>
		private void QuantityUpdate()
		{
			Point screenPoint = this.ContainerButton.Bounds.Location;
			if (this.chart != null)
			{
				screenPoint = this.chart.PointToScreen(screenPoint.X, screenPoint.Y);
			}
			screenPoint.Y += 80;
			screenPoint.X += 5;
			SettingItemDouble settingItemDouble = new SettingItemDouble("Quantity", this.Quantity);
			((SettingItemNumber<double>)(object)settingItemDouble).UseTradingNumeric = true;
			decimal num = (Chart.DisplayQuantityInLots ? decimal.One : ((decimal)this.Instrument.LotSize));
			((SettingItemNumber<double>)(object)settingItemDouble).Minimum = (double)((decimal)this.Instrument.MinLot * num);
			((SettingItemNumber<double>)(object)settingItemDouble).Maximum = (double)((decimal)this.Instrument.MaxLot * num);
			((SettingItemNumber<double>)(object)settingItemDouble).Increment = (double)(Chart.DisplayQuantityInLots ? ((decimal)this.Instrument.LotStep) : ((decimal)this.Instrument.NotionalValueStep));
			// The number of decimal places follows the step, so the editor never shows finer
			// values than it can step to.
			settingItemDouble.DecimalPlaces = CoreMath.GetValuePrecision((decimal)((SettingItemNumber<double>)(object)settingItemDouble).Increment);
			settingItemDouble.Value = (double)(decimal)(this.Quantity * (double)num);
			Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
			{
				Name = "EditBoxPlugin",
				Parameters = new PluginParameters().Add("Size", new Size(110, 30)).Add("Position", screenPoint).Add("Selector", settingItemDouble)
					.Add("Action", new Action<object>(this.UpdateQuantity))
			});
		}

		/// <summary>
		/// Offers one menu entry per offered order type. Each entry's action captures its own type,
		/// so choosing it sets that type and refreshes the time-in-force list.
		/// </summary>
		private void OrderTypeUpdate()
		{
			List<NativeMenuItem> list = new List<NativeMenuItem>();
			using (List<OrderType>.Enumerator enumerator = this.orderTypes.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					OrderType orderType = enumerator.Current;
					list.Add(new NativeMenuItem
					{
						Text = orderType.Name,
						Action = delegate
						{
							this.SelectedOrderType = orderType;
						}
					});
				}
			}
			NativeContextMenu nativeContextMenu = new NativeContextMenu(new NativeMenuItem[0])
			{
				MenuType = ContextMenuType.Text,
				Items = list
			};
			Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
			{
				Name = "SelectorPlugin",
				Parameters = new PluginParameters("Selector", nativeContextMenu).Add("Position", nativeContextMenu.Position)
			});
		}

		/// <summary>
		/// Works only for limit and stop orders. The editor opens 22 px below the price button,
		/// with step and minimum set to the tick size found at the current price and the maximum at
		/// int.MaxValue.
		/// </summary>
		private void PriceUpdate()
		{
			if (this.SelectedOrderType == null || (this.SelectedOrderType.Behavior != OrderTypeBehavior.Limit && this.SelectedOrderType.Behavior != OrderTypeBehavior.Stop))
			{
				return;
			}
			Point screenPoint = this.PriceButton.Bounds.Location;
			if (this.chart != null)
			{
				screenPoint = this.chart.PointToScreen(screenPoint.X, screenPoint.Y);
			}
			screenPoint.Y += 22;
			SettingItemDouble settingItemDouble = new SettingItemDouble("Price", this.Price);
			((SettingItemNumber<double>)(object)settingItemDouble).UseTradingNumeric = true;
			VariableTick variableTick = this.Instrument.FindVariableTick(this.Price);
			decimal tickSize = (decimal)variableTick.TickSize;
			int precision = variableTick.Precision;
			((SettingItemNumber<double>)(object)settingItemDouble).Minimum = (double)tickSize;
			((SettingItemNumber<double>)(object)settingItemDouble).Maximum = 2147483647.0;
			((SettingItemNumber<double>)(object)settingItemDouble).Increment = (double)tickSize;
			settingItemDouble.DecimalPlaces = precision;
			settingItemDouble.Value = this.Price;
			Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
			{
				Name = "EditBoxPlugin",
				Parameters = new PluginParameters().Add("Size", new Size(110, 30)).Add("Position", screenPoint).Add("Selector", settingItemDouble)
					.Add("Action", new Action<object>(this.UpdatePrice))
			});
		}

		/// <summary>
		/// Lists the selectable time-in-force values. Choosing one sets lastTifs directly,
		/// bypassing UpdateSelectedTifs.
		/// </summary>
		private void SelectTifs()
		{
			if (this.SelectedOrderType == null || (this.SelectedOrderType.Behavior != OrderTypeBehavior.Limit && this.SelectedOrderType.Behavior != OrderTypeBehavior.Stop && this.SelectedOrderType.Behavior != OrderTypeBehavior.Market))
			{
				return;
			}
			List<NativeMenuItem> list = new List<NativeMenuItem>();
			using (List<TimeInForce>.Enumerator enumerator = this.selectableTifs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TimeInForce timeInForce = enumerator.Current;
					list.Add(new NativeMenuItem
					{
						Text = timeInForce.ToString(),
						Action = delegate
						{
							this.lastTifs = timeInForce;
						}
					});
				}
			}
			NativeContextMenu nativeContextMenu = new NativeContextMenu(new NativeMenuItem[0])
			{
				MenuType = ContextMenuType.Text,
				Items = list
			};
			Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
			{
				Name = "SelectorPlugin",
				Parameters = new PluginParameters("Selector", nativeContextMenu).Add("Position", nativeContextMenu.Position)
			});
		}

		/// <summary>
		/// Refreshes the permissions and lists without resetting the quantity and price the user
		/// has entered.
		/// </summary>
		public void UpdateTradingStatus()
		{
			tradingStatus = Core.Instance.TradingStatus;
			UpdatePanel(setDefaultParams: false);
		}

		/// <summary>
		/// Converts the edited value back to lots. Example: 1000 units with LotSize 100000 gives
		/// 0.01. Values that are not doubles are ignored.
		/// </summary>
		private void UpdateQuantity(object val)
		{
			if (val is double)
			{
				double num = (double)val;
				this.Quantity = (Chart.DisplayQuantityInLots ? num : (num / Instrument.LotSize));
			}
		}

		/// <summary>
		/// Accepts only doubles; the editor already limited the value to whole ticks and the
		/// minimum of one tick.
		/// </summary>
		private void UpdatePrice(object val)
		{
			if (val is double)
			{
				double num = (double)val;
				this.Price = num;
			}
		}
	}
}
