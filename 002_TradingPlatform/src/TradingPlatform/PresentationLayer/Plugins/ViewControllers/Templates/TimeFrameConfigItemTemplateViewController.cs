/*
 * Shows one time frame as a label with a remove button. Clicking remove tells the owner through
 * Removed, then takes the row out of the page and disposes it.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.Templates
{
  internal class TimeFrameConfigItemTemplateViewController : TemplateViewController
  {
    private const string TEMPLATE_NAME = "TimeFrameConfigItem";
    private const string ID_LABEL = "label";
    private const string ID_REMOVE = "remove";
    private LabelViewController label;
    private ButtonViewController removeButton;
    /// <summary>
    /// This is the time-frame text given by the owner: the label shows it, and the owner uses it to
    /// find the config entry.
    /// </summary>
    private string historyAggregation;

    public string HistoryAggregation
    {
      get => historyAggregation;
      private set => historyAggregation = value;
    }

    public event Action<TimeFrameConfigItemTemplateViewController> Removed;

    public TimeFrameConfigItemTemplateViewController(
      IHtmlBindable bindedObject,
      string historyAggregation,
      string elementId = null)
      : base(bindedObject, j.ll.걮겧(), elementId)
    {
      label = new LabelViewController(BindedObject, ElementId + j.ll.걩걚());
      removeButton = new ButtonViewController(BindedObject, ElementId + j.ll.겕게());
      HistoryAggregation = historyAggregation;
      // An empty handler keeps Removed from ever being null.
      Removed += item => { };
    }

    protected override void OnPopulate()
    {
      base.OnPopulate();
      label.Populate();
      label.Text = HistoryAggregation;
      removeButton.Populate();
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();
      label.Initialize();
      removeButton.Initialize();
    }

    protected override void SubscribeEvents()
    {
      base.SubscribeEvents();
      removeButton.Click += OnRemoveButtonClick;
    }

    protected override void UnsubscribeEvents()
    {
      base.UnsubscribeEvents();
      removeButton.Click -= OnRemoveButtonClick;
    }

    public override void Dispose()
    {
      label.Dispose();
      removeButton.Dispose();
      base.Dispose();
    }

    private void OnRemoveButtonClick(object sender, EventArgs e)
    {
      Action<TimeFrameConfigItemTemplateViewController> action = Removed;
      // Removed fires while the row is still intact, so the owner can read HistoryAggregation and
      // drop it from its config before the row's element is removed and the row disposes itself.
      if (action != null)
        action(this);
      BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement, string.Empty);
      Dispose();
    }
  }
}
