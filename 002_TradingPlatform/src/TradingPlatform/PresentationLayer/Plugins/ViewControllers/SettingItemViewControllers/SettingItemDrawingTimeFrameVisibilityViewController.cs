/*
 * Edits a setting whose value is a time-frame config, showing one removable row per time frame and
 * an add button that opens a time-frame picker below itself. A picked time frame that is already
 * listed is rejected with a message. Otherwise it is added as a row and to the config, and
 * removing a row drops it from the config. Each change writes the config back to the setting and
 * raises a value change. The shared row container exists only while at least one row does.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.Templates;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers
{
  public class SettingItemDrawingTimeFrameVisibilityViewController : SettingItemViewController
  {
    private const string ADD_BUTTON_ID = "add";
    private ButtonViewController addButton;
    private List<TimeFrameConfigItemTemplateViewController> itemControllers;
    private TimeFrameConfig timeFrameConfig;

    public SettingItemDrawingTimeFrameVisibilityViewController(
      IHtmlBindable bindedObject,
      SettingItem settingItem,
      string parentId = null)
      : base(bindedObject, settingItem, j.ll.걎겏(), parentId)
    {
      addButton = new ButtonViewController(BindedObject, ElementId + j.ll.걮겺());
      itemControllers = new List<TimeFrameConfigItemTemplateViewController>();
      // Keeps the setting's config object itself, so the edits below change it in place.
      timeFrameConfig = (TimeFrameConfig) SettingItem.Value;
    }

    protected override void OnPopulate()
    {
      base.OnPopulate();
      addButton.Populate();
      foreach (string tf in timeFrameConfig.TFList)
        this.AddTimeFrameItem(tf);
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();
      addButton.Initialize();
    }

    protected override void SubscribeEvents()
    {
      base.SubscribeEvents();
      addButton.Click += OnAddButtonClick;
    }

    protected override void UnsubscribeEvents()
    {
      base.UnsubscribeEvents();
      addButton.Click -= OnAddButtonClick;
    }

    public override void Dispose()
    {
      addButton.Dispose();
      base.Dispose();
    }

    private void OnAddButtonClick(object sender, EventArgs e)
    {
      Rectangle bounds = addButton.Bounds;
      // The picker opens one pixel left of the button and three pixels below its bottom edge: with
      // bounds X=100 and Bottom=40 it lands at (99, 43). Its selection comes back through
      // OnTimeFrameSelected.
      Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
      {
        Name = j.ll.걎겤(),
        Parameters = new PluginParameters(j.ll.걉(), new TimeFrameParameters()
        {
          OnSelectedValueCallback = OnTimeFrameSelected,
          Aggregation = timeFrameConfig?.DefaultAggregation
        }).Add(j.ll.겵(), new Point(bounds.X - 1, bounds.Bottom + 3)).Add(j.ll.걮(), NativeWindowDefaultPositionType.ManualWithCorrectingScreenBorders)
      });
    }

    private void AddTimeFrameItem(string timeFrame)
    {
      // The first row also inserts the container that holds the rows; OnTimeFrameItemRemoved
      // removes it when the last row goes.
      if (!itemControllers.Any())
        BindedObject.InsertTemplate(j.ll.걎걦(), j.ll.걎걦(), j.ll.걎걾(), HtmlInsertPosition.BeforeEnd);
      TimeFrameConfigItemTemplateViewController itemTemplateViewController = new TimeFrameConfigItemTemplateViewController(BindedObject, timeFrame, j.ll.걎격());
      itemTemplateViewController.Initialize();
      itemTemplateViewController.Populate();
      itemTemplateViewController.Removed += OnTimeFrameItemRemoved;
      itemControllers.Add(itemTemplateViewController);
    }

    private void ApplyConfig()
    {
      SettingItem.Value = timeFrameConfig;
      OnValueChanged(null);
    }

    private void OnTimeFrameSelected(HistoryAggregation aggregation, DateTimeRange range)
    {
      // Duplicates are found by comparing the aggregation's string form with the listed strings.
      if (timeFrameConfig.TFList.Contains(aggregation.ToString()))
      {
        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
          Name = j.ll.걮겡(),
          Parameters = new PluginParameters().Add(j.ll.겵(), addButton.Bounds.Location).Add(j.ll.겛(), loc._(j.ll.걎걛(), null, j.ll.걎걅()))
        });
      }
      else
      {
        this.AddTimeFrameItem(aggregation.ToString());
        timeFrameConfig.AddTF(aggregation);
        ApplyConfig();
      }
    }

    private void OnTimeFrameItemRemoved(TimeFrameConfigItemTemplateViewController item)
    {
      // The row and its config entry are both matched by the row's time-frame string.
      itemControllers.Remove(item);
      timeFrameConfig.TFList.Remove(item.HistoryAggregation.ToString());
      ApplyConfig();
      if (itemControllers.Any())
        return;
      BindedObject.UpdateHtml(j.ll.걎걦(), HtmlAction.RemoveElement, string.Empty);
    }
  }
}
