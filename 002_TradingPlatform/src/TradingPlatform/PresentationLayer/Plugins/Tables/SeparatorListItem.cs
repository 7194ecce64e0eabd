/*
 * A list entry holding fixed text that cannot be scrolled or edited, and whose ToString returns
 * that text.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Plugins.Tables
{
	internal sealed class SeparatorListItem : 걼.EditableValue
	{
		public SeparatorListItem(string value)
		{
			Value = value;
			IsScrollable = false;
			IsWrittible  = false;
		}

		public override string ToString()
		{
			return Value;
		}
	}
}
