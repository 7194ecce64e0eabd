/*
 * Validates an order request before it is sent: the order type must be set, then the order type's
 * own validation must pass, then the stop-loss and take-profit holders must share out the order
 * quantity. Each failure shows a localized error through the application notifications and returns
 * false. CheckSlTpValues writes computed quantities back into the holders, and the last holder
 * absorbs any difference from the order quantity.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.Collections.Generic;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;

    /// <summary>
    /// Provides extended methods for <see cref="OrderRequestParameters"/>.
    /// </summary>
    public static class OrderRequestParametersExtensions
	{
        /// <summary>
        /// Validates the order request parameters returning if the validation is passed.
        /// </summary>
        /// <param name="requestParameters">The request parameters to validate.</param>
        /// <returns><c>True</c> if the order request parameters are valid, otherwise <c>false</c>.</returns>
        public static bool IsValid(this OrderRequestParameters requestParameters)
        {
            if (requestParameters.OrderType == null)
            {
                NotificatorExtensions.ShowError(Application.Instance.Notifications, "ordertOptions_EmptyOrderTypeError");
                return false;
            }

            ValidateResult validateResult = requestParameters.OrderType.ValidateOrderRequestParameters(requestParameters);

            if (validateResult.State != ValidateState.Ok)
            {
                NotificatorExtensions.ShowError(Application.Instance.Notifications, validateResult.Reason);
                return false;
            }

            // Stop-loss and take-profit holders are checked separately, so each set must cover the
            // whole order quantity on its own.
            if (!CheckSlTpValues(requestParameters.Quantity, requestParameters.Symbol.LotStep, requestParameters.StopLossItems))
            {
                return false;
            }
            if (!CheckSlTpValues(requestParameters.Quantity, requestParameters.Symbol.LotStep, requestParameters.TakeProfitItems))
            {
                return false;
            }

            return true;
        }

		private static bool CheckSlTpValues(double orderQuantity, double step, List<SlTpHolder> items)
		{
			// With no holders, or when every holder has both values NaN, there is nothing to share
			// out and the check passes.
			if (items == null || items.Count == 0 || items.All(a => double.IsNaN(a.QuantityPercentage) && double.IsNaN(a.Quantity)))
			{
				return true;
			}

			double allocatedQuantity = 0;
			foreach (SlTpHolder item in items)
			{
				// A NaN percentage means the holder already carries an absolute quantity;
				// otherwise the percentage is turned into a quantity rounded to the lot step, e.g.
				// 30% of 10 with step 1 gives 3.
				if (double.IsNaN(item.QuantityPercentage))
				{
					allocatedQuantity += item.Quantity;
					continue;
				}

				double quantityValue = CoreMath.RoundToIncrement(item.QuantityPercentage / 100 * orderQuantity, step);
				item.Quantity = quantityValue;
				allocatedQuantity += quantityValue;
			}

			// Example: order 10 with holders at 30% and 60% gives 3 + 6 = 9, so the last becomes
			// 7; if the total were 12, the last must hold more than 2 to be reduced, or an error
			// is shown.
			if (allocatedQuantity != orderQuantity)
			{
				if (allocatedQuantity < orderQuantity)
				{
					items.Last().Quantity += orderQuantity - allocatedQuantity;
				}
				else
				{
					if (items.Last().Quantity > allocatedQuantity - orderQuantity)
					{
						items.Last().Quantity -= allocatedQuantity - orderQuantity;
					}
					else
					{
                        NotificatorExtensions.ShowError(Application.Instance.Notifications, $"{"ordertOptions_IncorrectSLTPQuantityError".Localize()} {allocatedQuantity} {"ordertOptions_AppliedSLTPQuantityError".Localize()} {orderQuantity} {"Quantity".Localize()}.");
						return false;
					}
				}
			}

			// A holder can still be zero here, for instance when a small percentage rounds to zero
			// at the lot step.
			if (items.Any(a => a.Quantity == 0))
			{
                NotificatorExtensions.ShowError(Application.Instance.Notifications, "ordertOptions_ZeroSLTPQuantityError");
				return false;
			}

			return true;
		}
	}
}
