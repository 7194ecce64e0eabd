/*
 * Edits a setting whose value is a list of Fibonacci level options, giving each level its own
 * sub-controller and offering an add button. Populate creates a controller per level in list
 * order. Adding or removing a level changes the shared list in place, writes it back to the
 * setting and raises a value change, as does any edit inside a level. Subclasses may supply
 * another template, other new-level defaults and another level controller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.Templates;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.FibonacciLevels;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers
{
  public class SettingItemFibonacciLevelOptionsViewController : SettingItemViewController
  {
    private const string ID_ADD_LEVEL = "addLevel";
    protected const string ID_LEVELS_CONTAINER = "levelsContainer";
    private List<FibonacciLevelViewController> levelControllers;
    private List<FibonacciLevelOptions> levels;
    private ButtonViewController addLevelButton;
    protected Font defaultFont;
    protected string templateName = j.ll.걮걉();

    public SettingItemFibonacciLevelOptionsViewController(
      IHtmlBindable bindedObject,
      SettingItem settingItem,
      string parentId = null,
      string templateName = "fibonaccileveloptions")
      : base(bindedObject, settingItem, templateName, parentId)
    {
      levelControllers = new List<FibonacciLevelViewController>();
      addLevelButton = new ButtonViewController(BindedObject, j.ll.걎겑());
      // New levels take the setting's own default font when it is a Fibonacci options setting that
      // has one; otherwise they get a regular font from the resources.
      if (settingItem is SettingItemFibonacciLevelOptions setting && setting.DefaultFont != null)
        defaultFont = setting.DefaultFont;
      else
        defaultFont = new Font(Resources.Fonts.Regular15F, FontStyle.Regular);
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();
      addLevelButton.Initialize();
      addLevelButton.Tooltip = loc._(j.ll.걎갿(), null, j.ll.걮겷());
    }

    protected override void SubscribeEvents()
    {
      base.SubscribeEvents();
      addLevelButton.Click += OnAddLevelButtonClick;
    }

    protected override void UnsubscribeEvents()
    {
      base.UnsubscribeEvents();
      addLevelButton.Click -= OnAddLevelButtonClick;
    }

    protected override void OnPopulate()
    {
      base.OnPopulate();
      // This is a direct cast, so the value must be a List of level options; this list object is
      // the one changed later.
      levels = (List<FibonacciLevelOptions>) SettingItem.Value;
      for (int index = 0; index < levels.Count; ++index)
        this.AddLevelController(levels[index]);
    }

    public override void Dispose()
    {
      addLevelButton.Dispose();
      foreach (FibonacciLevelViewController itemTemplateViewController in levelControllers)
        itemTemplateViewController.Dispose();
      base.Dispose();
    }

    private void OnLevelRemoved(FibonacciLevelViewController controller)
    {
      levels.Remove(controller.FibonacciLevel);
      levelControllers.Remove(controller);
      SettingItem.Value = levels;
      OnValueChanged(null);
    }

    private void OnAddLevelButtonClick(object sender, EventArgs e)
    {
      // The controller is added before the level is appended, and both go at the end, so the
      // controller's position matches the level's index.
      FibonacciLevelOptions newFibonacciLevel = CreateNewFibonacciLevel();
      this.AddLevelController(newFibonacciLevel);
      levels.Add(newFibonacciLevel);
      SettingItem.Value = levels;
      OnValueChanged(null);
    }

    /// <summary>
    /// New levels get a solid line of width 2 and a caption in the theme's warning color, use
    /// defaultFont, and start enabled.
    /// </summary>
    protected virtual FibonacciLevelOptions CreateNewFibonacciLevel() => new FibonacciLevelOptions()
    {
      Line = new ColorStyleWidth(ThemeManager.Instance.CurrentTheme.WarningColor, LineStyle.Solid, 2),
      CaptionFont = defaultFont,
      CaptionFontColor = ThemeManager.Instance.CurrentTheme.WarningColor,
      IsEnabled = true
    };

    private void AddLevelController(FibonacciLevelOptions levelOptions)
    {
      FibonacciLevelViewController templateViewController = this.CreateLevelOptionsController(levelOptions);
      templateViewController.Initialize();
      templateViewController.Populate();
      templateViewController.ValueChanged += OnLevelValueChanged;
      templateViewController.Removed += OnLevelRemoved;
      levelControllers.Add(templateViewController);
      UpdateIndexes();
    }

    private protected virtual FibonacciLevelViewController CreateLevelOptionsController(
      FibonacciLevelOptions levelOptions)
    {
      return new FibonacciLevelViewController(BindedObject, levelOptions, ElementId + j.ll.걎걐(), j.ll.걢겓());
    }

    /// <summary>
    /// Numbers the controllers by position, so three controllers get 0, 1 and 2.
    /// </summary>
    private void UpdateIndexes()
    {
      for (int index = 0; index < levelControllers.Count; ++index)
        levelControllers[index].Index = index;
    }

    /// <summary>
    /// Any edit inside a level is reported as a change of the whole setting.
    /// </summary>
    private void OnLevelValueChanged(ViewController sender) => OnValueChanged(null);
  }
}
