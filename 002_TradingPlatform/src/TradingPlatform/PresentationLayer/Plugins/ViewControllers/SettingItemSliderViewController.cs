/*
 * Shows a numeric setting as a slider under a label and keeps the two in step through bindings.
 * The constructor creates the child slider. The lifecycle overrides forward Initialize, Populate,
 * Dispose and event hookup to it after the base class runs, and slider changes are relayed as this
 * controller's value change. For one setting name the bindings pass through a converter that
 * scales by 100 between the setting and the slider; every other setting is bound directly.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;

    using BusinessLayer;
    using BusinessLayer.DataBinding;

    using PresentationLayer.Plugins;
    using PresentationLayer.Plugins.ViewControllers;

    /// <summary>
    /// Setting item UI controls for slider
    /// Contains a slider and label
    /// </summary>
    internal class SettingItemSliderViewController : SettingItemViewController
    {
        private readonly SliderViewController slider;

        /// <summary>
        /// Default c-tor
        /// </summary>
        /// <param name="bindedObject">
        /// Entity to bind this controller
        /// </param>
        /// <param name="settingItem">
        /// Setting item 
        /// </param>
        /// <param name="parentId">
        /// Identifier of parent element
        /// </param>
        public SettingItemSliderViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, global::j.ll.걎겍(), parentId)
        {
            this.slider = new SliderViewController(bindedObject, ElementId, ElementId);
        }

        /// <inheritdoc />
        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.slider.Initialize();
        }

        /// <inheritdoc />
        protected override void BindContext()
        {
            base.BindContext();
            // Only the setting whose name matches this value gets the scaled bindings; all other
            // settings take the plain branch below.
            if (SettingItem.Name == global::j.ll.걎겨())
            {
                // The converter keeps no state, so one instance serves both bindings.
                var scaleConverter = new ScaleConverter();

                this
                    .Bind(this.slider, global::j.ll.걎걬())
                    .WithConvertor(scaleConverter)
                    .ApplyValue();

                this
                    .Bind(this.slider, global::j.ll.걎걮(), global::j.ll.걺걥())
                    .WithConvertor(scaleConverter)
                    .ApplyValue();
            }
            else
            {
                this
                    .Bind(this.slider, global::j.ll.걎걬())
                    .ApplyValue();

                this
                    .Bind(this.slider, global::j.ll.걎걮(), global::j.ll.걺걥())
                    .ApplyValue();
            }
        }

        /// <inheritdoc />
        protected override void OnPopulate()
        {
            base.OnPopulate();
            this.slider.Populate();
        }

        /// <inheritdoc />
        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            this.slider.ValueChanged += this.OnSliderValueChanged;
        }

        /// <inheritdoc />
        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            this.slider.ValueChanged -= this.OnSliderValueChanged;
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();
            this.slider.Dispose();
        }

        /// <summary>
        /// Relays the slider's change as this controller's own value change.
        /// </summary>
        private void OnSliderValueChanged(ViewController sender)
        {
            OnValueChanged();
        }

        /// <summary>
        /// Picks the direction from the binding source: values from a SettingItemSlider are divided
        /// by 100, values from the slider are multiplied by 100, and anything else passes through.
        /// Both are integer operations on ulong, so 250 from the setting becomes 2, and 2 coming
        /// back from the slider becomes 200; the remainder is dropped.
        /// </summary>
        private class ScaleConverter : IBindingValueConverter
        {
            public bool TryConvert(
                object value,
                Type valueType,
                IBindableEntity source,
                out object convertedValue)
            {
                convertedValue = null;

                // Any value that is not a ulong, including null, fails the conversion and leaves a
                // null result.
                if (!(value is ulong number))
                {
                    return false;
                }

                if (source is BusinessLayer.SettingItemSlider)
                {
                    convertedValue = number / 100;
                }
                else if (source is SliderViewController)
                {
                    convertedValue = number * 100;
                }
                else
                {
                    convertedValue = number;
                }

                return true;
            }
        }
    }
}
