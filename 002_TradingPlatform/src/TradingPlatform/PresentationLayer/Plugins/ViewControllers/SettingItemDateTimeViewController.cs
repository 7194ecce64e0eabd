/*
 * Presents a date-time setting as an embedded date picker and converts between the UTC value
 * stored in the setting and the user's selected time zone. The constructor copies Format, MinDate
 * and MaxDate from the setting into a child picker that shares this controller's ElementId. Each
 * lifecycle override (initialize, bind, populate, subscribe, localize, dispose) runs the base step
 * and then forwards the same step to the child. SelectedDate is bound through the nested
 * converter, which shifts values into the selected time zone when read from the setting and back
 * to UTC when read from the picker. Picker changes are reported upward through OnValueChanged.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class SettingItemDateTimeViewController : SettingItemViewController
    {
        /// <summary>
        /// Child picker; it is assigned only in the constructor body, which runs after the base
        /// constructor has finished.
        /// </summary>
        private readonly global::TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController.DateTimeViewController dateTimeViewController;

        private SettingItemDateTime settingItemDateTime;

        public SettingItemDateTimeViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, "Setting.DateTimeViewController.cshtml", parentId)
        {
            // Direct cast, so a SettingItem of any other type throws InvalidCastException here.
            settingItemDateTime = (SettingItemDateTime)settingItem;
             
            dateTimeViewController = new global::TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController.DateTimeViewController(bindedObject, ElementId)
            {
                Format = settingItemDateTime.Format,
                MinDate = settingItemDateTime.MinDate,
                MaxDate = settingItemDateTime.MaxDate
            };
        }

        /// <summary>
        /// Initialize DataBindingViewController
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            dateTimeViewController.Initialize();
        }

        /// <summary>
        /// Binding ViewController and other ViewControllers
        /// </summary>
        protected override void BindContext()
        {
            base.BindContext();

            // SelectedDate goes through BindSelectedValueConvertor in both directions, so the
            // picker shows selected-time-zone values while the setting holds UTC.
            Bind(dateTimeViewController, nameof(global::TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController.DateTimeViewController.SelectedDate)).WithConvertor(new BindSelectedValueConvertor());

            Bind(dateTimeViewController, nameof(global::TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController.DateTimeViewController.Label));
        }
            
        /// <summary>
        /// When Visibility change
        /// </summary>
        protected override void UpdateVisibility()
        {
            // The field is set only after the base constructor completes, so any call that arrives
            // earlier finds it null and is skipped.
            if (dateTimeViewController != null)
                dateTimeViewController.Visible = Visible;
        }

        /// <summary>
        /// When Enability change
        /// </summary>
        protected override void UpdateEnability()
        {
            if (dateTimeViewController != null)
                dateTimeViewController.Enabled = Enabled;
        }

        /// <summary>
        /// Subscribe event
        /// </summary>
        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            dateTimeViewController.ValueChanged += SelectedDateTimeChanged;
        }

        /// <summary>
        /// Unsubscribe event
        /// </summary>
        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            dateTimeViewController.ValueChanged -= SelectedDateTimeChanged;
        }

        /// <summary>
        /// Passes the picker's change on as this setting's change; the sender is not forwarded.
        /// </summary>
        private void SelectedDateTimeChanged(ViewController sender)
        {
            OnValueChanged(null);
        }

        /// <summary>
        /// Populating view properties. 
        /// </summary>
        protected override void OnPopulate()
        {
            base.OnPopulate();

            dateTimeViewController.Populate();

            // The label is the localized setting text; Localize repeats this so that a language
            // change updates it.
            dateTimeViewController.Label = $"{loc._(this.SettingItem.Text)}";

            // A missing value, or DateTime's default of 0001-01-01 00:00, counts as unset, and the
            // picker starts at the current UTC time shifted into the selected time zone. Any other
            // stored value is taken as UTC and shifted the same way.
            if (settingItemDateTime is null || settingItemDateTime.Value is null || (DateTime)settingItemDateTime.Value == default(DateTime))
                dateTimeViewController.SelectedDate = Core.Instance.TimeUtils.ConvertFromUTCToSelectedTimeZone(Core.Instance.TimeUtils.DateTimeUtcNow);
            else
                dateTimeViewController.SelectedDate = Core.Instance.TimeUtils.ConvertFromUTCToSelectedTimeZone((DateTime)settingItemDateTime.Value);
        }

        //Localize
        public override void Localize()
        {
            base.Localize();

            dateTimeViewController.Label = $"{loc._(this.SettingItem.Text)}";
        }

        public override void Dispose()
        {
            base.Dispose();
            
            settingItemDateTime = null;
            dateTimeViewController.Dispose();
        }

        /// <summary>
        /// Converter for the SelectedDate binding; the type of the source object decides which way
        /// the conversion goes.
        /// </summary>
        class BindSelectedValueConvertor : IBindingValueConverter
        {
            public bool TryConvert(object value, Type valueType, IBindableEntity source, out object convertedValue)
            {
                convertedValue = null;

                // Setting to picker: a DateTime value is converted from UTC to the selected time
                // zone, and any non-DateTime value becomes null. Returning true means the null is
                // applied as well.
                if (source is SettingItemDateTime dateTimePicker)
                {
                    convertedValue = dateTimePicker.Value is DateTime utcValue ? Core.Instance.TimeUtils.ConvertFromUTCToSelectedTimeZone(utcValue) : null;
                    return true;
                }

                if (source is global::TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController.DateTimeViewController dateTimeViewController)
                {
                    // Date-only pickers keep the ticks and only set the kind to Utc, so the
                    // calendar day is not moved by the time-zone offset.
                    if (dateTimeViewController.Format == DatePickerFormat.Date)
                    {
                        //hack: Core.Instance.TimeUtils.ConvertFromSelectedTimeZoneToUTC convert date 2/1/2019 12:00:00 AM to 2/1/2019 7:00:00 PM. we need convert to 2/1/2019 12:00:00 AM with same datekind 
                        convertedValue = dateTimeViewController.SelectedDate.HasValue ? new DateTime(dateTimeViewController.SelectedDate.Value.Ticks, DateTimeKind.Utc) : null;
                    }
                    else
                    {
                        // Date-and-time pickers convert the selected-time-zone value back to UTC,
                        // and an empty selection yields null.
                        convertedValue = dateTimeViewController.SelectedDate.HasValue ? Core.Instance.TimeUtils.ConvertFromSelectedTimeZoneToUTC(dateTimeViewController.SelectedDate.Value) : null;
                    }

                    return true;
                }

                // Any other source is left unconverted.
                return false;
            }
        }
    }
}
