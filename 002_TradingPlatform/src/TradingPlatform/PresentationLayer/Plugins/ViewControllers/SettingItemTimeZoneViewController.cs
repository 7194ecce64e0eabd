/*
 * Shows each entry of a time-zone list setting as a checkbox that marks the zone as a favorite.
 * The list is read once from SettingItem.Value in the constructor. Each populate disposes the
 * existing checkboxes, inserts a template per zone and wires a fresh checkbox whose Tag is that
 * entry. Toggling a checkbox writes IsFavorite on its entry and raises ValueChanged with a null
 * sender.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    internal class SettingItemTimeZoneViewController : SettingItemViewController
    {
        private List<CheckBoxViewController> viewControllers;
        private readonly List<SettingItemTimeZone> settingItemTimeZones;

        public SettingItemTimeZoneViewController(
          IHtmlBindable bindedObject,
          SettingItem settingItem,
          string parentId = null)
          : base(bindedObject, settingItem, "timeZoneItem", parentId)
        {
            this.viewControllers = new List<CheckBoxViewController>();
            // Null when the setting's value is not a List<SettingItemTimeZone>.
            this.settingItemTimeZones = settingItem.Value as List<SettingItemTimeZone>;
        }

        protected override void OnPopulate()
        {
            // Disposing first means repeated populates, such as those started by the setting's
            // Updated event, leave one handler per checkbox.
            this.DisposeControllers();
            base.OnPopulate();
            foreach (var stz in settingItemTimeZones)
            {
                var tz = (TradingPlatform.BusinessLayer.TimeZone)stz.Value;
                // The element id is the zone's TimeZoneInfo.Id followed by its Type name, so
                // entries with the same id and type map to the same element id.
                var elementId = $"{tz.TimeZoneInfo.Id}{tz.Type.ToString()}";
                var child = new CheckBoxViewController(this.BindedObject, elementId);
                this.BindedObject.InsertTemplate("timeZoneContainer", elementId, "timeZone", HtmlInsertPosition.BeforeEnd);
                child.Initialize();
                child.Populate();
                child.Tag = stz;
                child.Label = TradingPlatform.BusinessLayer.TimeZone.ShortName(tz);
                child.Comment = TradingPlatform.BusinessLayer.TimeZone.Cities(tz);
                child.Checked = stz.IsFavorite;
                child.ValueChanged += new ViewControllerValueChangedHandler(Child_ValueChanged);
                viewControllers.Add(child);
            }
        }

        public override void Dispose()
        {
            DisposeControllers();
            base.Dispose();
        }

        private void Child_ValueChanged(ViewController sender)
        {
            // Tag holds the list entry, so the change is written straight into the setting's own
            // list object.
            SettingItemTimeZone tag = sender.Tag as SettingItemTimeZone;
            if (tag == null)
                return;
            tag.IsFavorite = (sender as CheckBoxViewController).Checked;
            OnValueChanged(null);
        }

        private void DisposeControllers()
        {
            if (viewControllers == null)
                return;
            foreach (var viewController in viewControllers)
            {
                viewController.ValueChanged -= new ViewControllerValueChangedHandler(Child_ValueChanged);
                viewController.Dispose();
            }

            viewControllers.Clear();
        }
    }
}
