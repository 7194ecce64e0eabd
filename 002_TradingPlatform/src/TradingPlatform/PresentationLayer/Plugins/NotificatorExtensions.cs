namespace TradingPlatform.PresentationLayer.Plugins
{
    using System;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;

    /// <summary>
    /// Provides convenient methods for notifications in plugins.
    /// </summary>
    public static class NotificatorExtensions
    {
		/// <summary>
		/// Shows a confirmation message.
		/// </summary>
		/// <param name="notificator">The notificator.</param>
		/// <param name="text">The confirmation message text.</param>
		/// <param name="callback">The callback that will be invoked after the user responds to the message.</param>
		/// <param name="relatedSettingItem">The settings item if the message could be switched off.</param>
		public static void ShowConfirmation(this INotificator notificator, string text, MessageBoxCallback callback, string relatedSettingItem = null)
		{
			// An empty or null text shows nothing and never invokes the callback.
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			// Without a related setting item the dialog always appears and offers no "do not show
			// again" option.
			if (string.IsNullOrEmpty(relatedSettingItem))
			{
				try
				{
					var messageBoxParameters = new MessageBoxParameters
					{
						Message = text,
						Buttons = MessageBoxButton.YesNo,
						AllowShowNextTime = false,
						NotShowNextTime = false,
						Callback = callback
					};

					notificator.ShowMessageBox(messageBoxParameters);
				}
				catch (Exception ex)
				{
					// Failures while building or showing the dialog are logged and swallowed, so
					// the callback is not invoked on that path.
					Core.Instance.Loggers.Log(ex);
				}
			}
			else
			{
				// The setting holds whether the confirmation should still be shown; anything other
				// than a boxed true counts as switched off.
				object value = Application.Instance.Settings.GetSettingValue(relatedSettingItem);

				if (value is bool b && b)
				{
					try	
					{
						var messageBoxParameters2 = new MessageBoxParameters
						{
							Message = text,
							Buttons = MessageBoxButton.YesNo,
							AllowShowNextTime = true,
							NotShowNextTime = false
						};
						// The callback is attached after construction because it reads
						// NotShowNextTime from the same parameters object once the user has
						// answered.
						messageBoxParameters2.Callback = (MessageBoxResult result) => 
						{
							// The setting is stored inverted: ticking "do not show next time"
							// writes false, which skips the dialog on later calls.
							Application.Instance.Settings.SetSettingValue(relatedSettingItem, !messageBoxParameters2.NotShowNextTime);
							// The setting is written before the caller's callback runs, so the
							// callback already sees the new value.
							callback?.Invoke(result);
						};

						notificator.ShowMessageBox(messageBoxParameters2);
					}
					catch (Exception ex2)
					{
						Core.Instance.Loggers.Log(ex2);
					}
				}
				else
				{
					// A switched-off confirmation counts as an automatic Yes; callback is invoked
					// without a null check here, unlike the dialog path.
					callback.Invoke(MessageBoxResult.Yes);
				}
			}
		}

		/// <summary>
		/// Shows an error message.
		/// </summary>
		/// <param name="notificator">The notificator.</param>
		/// <param name="errorText">The error text.</param>
		/// <param name="callback">The callback that will be invoked after the user responds to the message.</param>
		public static void ShowError(this INotificator notificator, string errorText, MessageBoxCallback callback = null)
		{
			// Unlike the other methods, failures here are not caught, and the text is passed
			// through localization first.
			var messageBoxParameters = new MessageBoxParameters
			{
				Message = errorText.Localize(),
				Buttons = MessageBoxButton.OK,
				Callback = callback
			};

			notificator.ShowMessageBox(messageBoxParameters);
		}

		/// <summary>
		/// Shows the notification.
		/// </summary>
		/// <param name="title">The title of the notification.</param>
		/// <param name="text">The text of the notification.</param>
		/// <param name="image">The image to show in the notification.</param>
		/// <param name="defaultPositionType">The default position type of notification window.</param>
		/// <param name="parentBounds">Bounds of parent window.</param>
		public static void ShowNotification(this INotificator notificator, string title, string text, string image, NativeWindowDefaultPositionType defaultPositionType = NativeWindowDefaultPositionType.CenterScreen, Rectangle? parentBounds = null)
		{
			try
			{
				var notificationParameters = new NotificationParameters
				{
					Title = title.Localize(),
					Text = text.Localize(),
					Image = image,
					WindowDefaultPositionType = defaultPositionType
				};

				if (parentBounds.HasValue)
				{
					// Anchors the notification at the parent's horizontal centre and 70 pixels
					// above its vertical centre; for bounds (100, 200, 800, 600) the point is
					// (500, 430).
					Point point = new Point(parentBounds.Value.Left + parentBounds.Value.Width / 2, parentBounds.Value.Top + parentBounds.Value.Height / 2 - 70);

					notificationParameters.Add("Location", point);
				}

				notificator.ShowNotification(notificationParameters);
			}
			catch (Exception ex)
			{
				Core.Instance.Loggers.Log(ex);
			}
		}
	}
}
