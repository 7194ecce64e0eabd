/*
 * Specializes the Fibonacci level settings list so that newly added levels are
 * IxvevioFibonacciLevelOptions and each level row is an IxvevioLevelViewController, the row type
 * that requires those options.
 */
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.FibonacciLevels;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItems;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers
{
	public class SettingItemIxvevioFibonacciLevelOptionsViewController : SettingItemFibonacciLevelOptionsViewController
	{
		public SettingItemIxvevioFibonacciLevelOptionsViewController(IHtmlBindable bindedObject, BusinessLayer.SettingItem settingItem, string parentId = null)
			: base(bindedObject, settingItem, parentId, j.ll.걪걡())
		{
		}

		/// <summary>
		/// New levels draw a solid line of width 2 and caption text, both in the current theme's
		/// warning color, using the base list's default font.
		/// </summary>
		protected override BusinessLayer.Utils.FibonacciLevelOptions CreateNewFibonacciLevel()
		{
			 // Building the level as IxvevioFibonacciLevelOptions here keeps the cast in
			 // IxvevioLevelViewController.IxvevioLevel from failing for rows this list adds.
			 BusinessLayer.Utils.FibonacciLevelOptions fibonacciLevelOptions = new BusinessLayer.Utils.IxvevioFibonacciLevelOptions(){
				Line= new BusinessLayer.Utils.ColorStyleWidth(PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.WarningColor, BusinessLayer.LineStyle.Solid, 2),
				CaptionFont = base.defaultFont,
				CaptionFontColor = PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.WarningColor
			};
			return fibonacciLevelOptions;
		}

		/// <summary>
		/// Each row gets a Ixvevio controller so that its extension and base-level controls are
		/// built alongside the shared level controls.
		/// </summary>
		private protected override FibonacciLevelViewController CreateLevelOptionsController(BusinessLayer.Utils.FibonacciLevelOptions fibonacciLevel)
		{
			IxvevioLevelViewController levelViewController = new(BindedObject, fibonacciLevel, ElementId + j.ll.걎걐());
			return levelViewController;
		}
	}
}
