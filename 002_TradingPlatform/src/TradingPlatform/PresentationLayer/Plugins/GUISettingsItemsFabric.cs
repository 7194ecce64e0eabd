namespace TradingPlatform.PresentationLayer.Plugins
{
	using System.Xml.Linq;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.PresentationLayer.Plugins.Hotkeys;
	using Constants = TradingPlatform.PresentationLayer.Renderers.Chart.Constants;

	/// <summary>
	/// Creates instances of <see cref="SettingItem"/> by serialized data of this instance.
	/// </summary>
	public static class GUISettingsItemsFabric
    {
		/// <summary>
		/// Creates instances of <see cref="SettingItem"/> by serialized data of this instance. If it is a normal <see cref="SettingItem"/> created via static method inside the base class.
		/// If it is a hotkey, then we manually create an instance of <see cref="SettingItemHotkeyList"/> from serialized data of this instance.
		/// </summary>
		public static IXElementSerialization DesserrializationFabric(XElement node)
		{
			IXElementSerialization result;

			// Items whose type element equals the hotkey type are built as a hotkey list; a null
			// node falls through to the base factory.
			if (node?.Element(Constants.TypeAttribute)?.Value == Constants.HotkeyType)
			{
				result = new SettingItemHotkeyList();
			}
			else
			{
				//standard description creation
				result = SettingItem.DesserrializationFabric(node);
			}

			return result;
		}
	}
}
