/*
 * Shows one check box for each boolean child of a setting whose value is a list of setting items,
 * and writes each box's state back into its child. The constructor picks out the boolean children
 * once. Each populate rebuilds the boxes from them, and disposal detaches and frees the boxes.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers
{
  public class SettingItemBooleanLocalizedViewController : SettingItemViewController
  {
    private List<CheckBoxViewController> checkBoxes;
    private List<SettingItemBoolean> booleanItems;

    public SettingItemBooleanLocalizedViewController(
      IHtmlBindable bindedObject,
      SettingItem settingItem,
      string parentId = null)
      : base(bindedObject, settingItem, j.ll.걎겎(), parentId)
    {
      checkBoxes = new List<CheckBoxViewController>();
      booleanItems = new List<SettingItemBoolean>();
      // When the value is not a list of setting items, booleanItems stays empty and populate shows
      // no boxes; children of other types are skipped below.
      if (!(settingItem.Value is IList<SettingItem> settingItemList2))
        return;
      foreach (SettingItem item in settingItemList2)
      {
        SettingItemBoolean settingItemBoolean = item as SettingItemBoolean;
        if (settingItemBoolean != null)
          booleanItems.Add(settingItemBoolean);
      }
    }

    protected override void OnPopulate()
    {
      // Dropping the previous boxes first keeps a repeated populate from stacking duplicate boxes
      // and handlers.
      ClearCheckBoxes();
      base.OnPopulate();
      foreach (SettingItemBoolean settingItemBoolean in booleanItems)
      {
        // The child's Name is appended to this control's id, so children need distinct names to
        // get distinct elements.
        string elementId = ElementId + settingItemBoolean.Name;
        BindedObject.InsertTemplate(j.ll.걎겁(), elementId, ElementId, HtmlInsertPosition.BeforeEnd);
        CheckBoxViewController boxViewController = new CheckBoxViewController(BindedObject, elementId);
        boxViewController.Initialize();
        boxViewController.Populate();
        boxViewController.Tag = settingItemBoolean;
        boxViewController.Label = settingItemBoolean.Text;
        boxViewController.Checked = (bool) settingItemBoolean.Value;
        boxViewController.ValueChanged += OnCheckBoxValueChanged;
        checkBoxes.Add(boxViewController);
      }
    }

    private void OnCheckBoxValueChanged(ViewController sender)
    {
      if (!(sender.Tag is SettingItemBoolean tag))
        return;
      // The box's Tag holds its child item, so the new state goes straight into that child before
      // the whole setting reports a change.
      tag.Value = ((CheckBoxViewController)sender).Checked;
      OnValueChanged(null);
    }

    private void ClearCheckBoxes()
    {
      if (checkBoxes == null)
        return;
      foreach (CheckBoxViewController boxViewController in checkBoxes)
      {
        // The handler is removed before disposing so that a disposed box cannot write back into
        // its child.
        boxViewController.ValueChanged -= OnCheckBoxValueChanged;
        boxViewController.Dispose();
      }
      checkBoxes.Clear();
    }

    public override void Dispose()
    {
      ClearCheckBoxes();
      base.Dispose();
    }
  }
}
