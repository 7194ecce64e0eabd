/*
 * A hotkey row that lets the user pick a drawing tool for an
 * ApplyDrawingToolCustomHotkeyInformation. Clicking the combo element builds a grouped native
 * context menu from the available tools and asks the application to open it just under the combo.
 * Choosing an entry goes through SelectedDrawingTool, which shows the tool's description in the
 * combo, stores the tool on the hotkey information and refreshes the warning.
 */
using System.Collections.Generic;
using System.Drawing;

using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 겱
{
    internal class DrawingToolCustomHotkeyController : 걤.CustomHotkeyItemViewController
    {
        /// <summary>
        /// Reads and writes go straight to the hotkey information; the controller keeps no copy of
        /// its own.
        /// </summary>
        public DrawingType? SelectedDrawingTool
        {
            get
            {
                return drawingToolInformation.SelectedTool;
            }
            set
            {
                // The text is written before the equality check, so the OnPopulate assignment of
                // an unchanged value still shows the tool name; null shows an empty string.
                BindedObject.UpdateHtml(comboElementId, HtmlAction.SetInnerHtml, value?.GetDescription() ?? string.Empty);

                if (drawingToolInformation?.SelectedTool == value)
                {
                    return;
                }

                // The warning is refreshed only when the tool has actually changed.
                drawingToolInformation.SelectedTool = value;

                UpdateWarning();
            }
        }

        private readonly ApplyDrawingToolCustomHotkeyInformation drawingToolInformation;

        private readonly string comboElementId;

        public DrawingToolCustomHotkeyController(IHtmlBindable bindedObject, ApplyDrawingToolCustomHotkeyInformation hotkeyInformation, string parentId = null)
            : base(bindedObject, hotkeyInformation, j.ll.걬겘(), parentId)
        {
            drawingToolInformation = hotkeyInformation;

            // The id is fixed at construction, so subscribing and unsubscribing use the same id.
            comboElementId = ElementId + j.ll.걪겅();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            BindedObject.UpdateHtml(ElementId, HtmlAction.AddClass, j.ll.겺겣());
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // Reassigning the stored value only renders the combo text, because the setter returns
            // before it reaches the warning.
            SelectedDrawingTool = drawingToolInformation.SelectedTool;
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            BindedObject.AddEventHandler(comboElementId, j.ll.걺걤(), OnComboClick, true);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            BindedObject.RemoveEventHandler(comboElementId, j.ll.걺걤(), OnComboClick);
        }

        private void OnComboClick(string elementId, object e)
        {
            var comboElementScreenRectangleValue = BindedObject.GetHtmlValue(comboElementId, HtmlGetValueAction.GetElementScreenRectangle);

            Rectangle comboElementScreenRectangle;

            // Without a screen rectangle there is nowhere to place the menu, so the click is
            // ignored.
            if (comboElementScreenRectangleValue.Result is Rectangle)
            {
                comboElementScreenRectangle = (Rectangle)comboElementScreenRectangleValue.Result;
            }
            else
            {
                return;
            }

            // The menu opens 5 pixels left of the combo's left edge, level with its bottom edge; a
            // combo at X 200 with its bottom at 340 puts the menu at (195, 340).
            var contextMenu = new NativeContextMenu()
            {
                Items = new List<NativeMenuItem>(),
                Position = new Point(comboElementScreenRectangle.Location.X - 5, comboElementScreenRectangle.Bottom)
            };

            foreach (var groupItems in drawingToolInformation.GetAvailableTools())
            {
                var subItems = new List<NativeMenuItem>();

                foreach (var groupItem in groupItems.Value)
                {
                    subItems.Add(new NativeMenuItem()
                    {
                        Action = OnMenuItemClick,
                        Text = groupItem.GetDescription(),
                        Tag = groupItem
                    });
                }

                // Groups with no tools are left out rather than shown as empty submenus.
                if (subItems.Count > 0)
                {
                    contextMenu.Items.Add(new NativeMenuItem()
                    {
                        Items = subItems,
                        Text = groupItems.Key
                    });
                }
            }

            // The menu and its position are passed as plugin parameters, and the choice comes back
            // through OnMenuItemClick.
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = j.ll.걥(),
                Parameters = new PluginParameters(j.ll.걉(), contextMenu)
                    .Add(j.ll.겵(), contextMenu.Position)
            });
        }

        private void OnMenuItemClick(NativeMenuItem menuItem)
        {
            // Each item wired to this handler carries in Tag the tool it was built from.
            SelectedDrawingTool = (DrawingType)menuItem.Tag;
        }
    }
}
