/*
 * Defines a vertical line drawing with one point that can be selected only along the time axis,
 * plus a location setting for its billet. The Settings getter appends a location selector to the
 * base settings, and the setter reads that selector back. A round trip through both keeps the
 * chosen location.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class VerticalLineDataCacheTool : HorizontalMovingDataCacheTool
	{
		private VerticalLineToolBilletLocation verticalBilletLocation;

		public override DrawingType Type => DrawingType.VerticalLine;

		public VerticalLineToolBilletLocation VerticalBilletLocaliton
		{
			get
			{
				return verticalBilletLocation;
			}
			private set
			{
				verticalBilletLocation = value;
			}
		}

		public override IList<SettingItem> Settings
		{
			get
			{
				IList<SettingItem> settings = base.Settings;
				// Price selection is turned off in the point editor, matching the X-only selection
				// set in InitBlock.
				if (settings.GetItemByName(j.ll.걤견()) is SettingitemPoints settingItemPoints)
				{
					settingItemPoints.EnablePriceSelection = false;
				}
				List<SelectItem> list = new List<SelectItem>
				{
					new SelectItem(j.ll.겍겭(), 0),
					new SelectItem(j.ll.겍갽(), 1),
					new SelectItem(j.ll.겍겎(), 2),
					new SelectItem(j.ll.겍겁(), 3)
				};
				// The current location is cast to int so it can be matched against the four items
				// with values 0 to 3.
				settings.Add(new SettingItemSelectorLocalized(j.ll.겍겏(), new SelectItem(j.ll.걁(), (int)VerticalBilletLocaliton), list, 20)
				{
					Text = loc._(j.ll.겇건(), null, j.ll.겍겤())
				});
				return settings;
			}
			set
			{
				base.Settings = value;
				if (value.GetItemByName(j.ll.겍겏()) is SettingItemSelectorLocalized settingItemSelectorLocalized)
				{
					// The selected value is cast back to the location enum. If the selector is
					// absent, the location keeps its previous value.
					VerticalBilletLocaliton = (VerticalLineToolBilletLocation)((SelectItem)settingItemSelectorLocalized.Value).Value;
				}
			}
		}

		public VerticalLineDataCacheTool()
		{
			VerticalBilletLocaliton = VerticalLineToolBilletLocation.BottomRight;
			InitPoints(1);
		}

		protected override void InitBlock()
		{
			base.InitBlock();
			// Runs after the base setup, so the X-only mode replaces whatever mode the base set.
			SelectionMode = DrawingSelectionMode.X;
		}

		public override int MinPointsCount => 1;

		public override int MaxPointsCount => 1;
	}
}
