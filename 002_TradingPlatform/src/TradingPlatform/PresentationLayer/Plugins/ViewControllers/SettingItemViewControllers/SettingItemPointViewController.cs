/*
 * Edits a points setting whose Value is a double[][] of [date ticks, price] rows, with one
 * DrawingPointsItem per initialized point. Populating builds items for indexes 0 to
 * PointsInitialized - 1, passing them the setting's tick lookup and price-selection flag. When an
 * item changes, its Date and Price are written into row Index of the array, the array is assigned
 * back to SettingItem.Value, and OnValueChanged is called.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers.DrawingPointItemViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers
{
	public class SettingItemPointViewController : SettingItemViewController
	{
		private const string labelId = "label";

		private LabelViewController labelContoller;

		private List<DrawingPointsItem> controllers;

		/// <summary>
		/// Refers to the same array as SettingItem.Value, because the cast does not copy it, so row
		/// writes change the setting's value in place.
		/// </summary>
		private double[][] initValue;

		public SettingItemPointViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
			: base(bindedObject, settingItem, "TemplateSettingItemPoints.html", parentId)
		{
			controllers = new List<DrawingPointsItem>();
			labelContoller = new LabelViewController(BindedObject, base.ElementId + "label");
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			labelContoller.Initialize();
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			labelContoller.Populate();
			initValue = (double[][])base.SettingItem.Value;
			SettingitemPoints settingitemPoints = (SettingitemPoints)base.SettingItem;
			int pointsInitialized = settingitemPoints.PointsInitialized;
			// Needs at least PointsInitialized rows with two entries each. Example:
			// PointsInitialized 2 reads rows 0 and 1, labelled Date 1 and Date 2.
			for (int i = 0; i < pointsInitialized; i++)
			{
				DrawingPointsItem item = new DrawingPointsItem(BindedObject, initValue[i][0], initValue[i][1], i, settingitemPoints.FindVariableTick, settingitemPoints.EnablePriceSelection, parentId);
				item.Initialize();
				item.Populate();
				item.ValueChanged += SettingItemPointViewController_ValueChanged;
				controllers.Add(item);
			}
		}

		public override void Localize()
		{
			base.Localize();
			controllers.ForEach(delegate(DrawingPointsItem x)
			{
				x.Localize();
			});
			labelContoller.Text = loc._("Points");
		}

		public override void Dispose()
		{
			controllers.ForEach(delegate(DrawingPointsItem x)
			{
				x.Dispose();
			});
			labelContoller.Dispose();
			base.Dispose();
		}

		private void SettingItemPointViewController_ValueChanged(ViewController sender)
		{
			DrawingPointsItem obj = (DrawingPointsItem)sender;
			initValue[obj.Index][0] = obj.Date;
			initValue[obj.Index][1] = obj.Price;
			base.SettingItem.Value = initValue;
			OnValueChanged(null);
		}
	}
}
