/*
 * Combines a numeric field and a base-period dropdown into one bindable Period value. Setting
 * Period pushes its multiplier and its base period down into the two child controllers and then
 * raises ValueChanged. Edits in either child build a new Period from the edited half plus the
 * other half of the current value, and assign it back through the same setter. The parent forwards
 * Initialize, Populate, event wiring and Dispose to both children.
 */
using System;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class PeriodViewController : ViewController
    {
        private string label;
        [Bindable("label")]
        public string Label
        {
            get => label;
            set
            {
                // The label element is rewritten only when SetValue returns true.
                if (!SetValue(ref label, value))
                    return;

                base.BindedObject.UpdateHtml(LabelId, HtmlAction.SetInnerHtml, label);
            }
        }

        private Period period;
        [Bindable("period")]
        public Period Period
        {
            get => period;
            set
            {
                if (!SetValue(ref period, value))
                    return;

                // Both children are updated before OnValueChanged, so listeners run after the
                // controls already show the new period.
                numericViewController.Value = value.PeriodMultiplier;
                dropDownViewController.SetValue(value.BasePeriod);

                OnValueChanged();
            }
        }

        private readonly NumericViewController numericViewController;
        private readonly DropDownViewController dropDownViewController;
        

        public PeriodViewController(IHtmlBindable bindedObject, string elementId, params BasePeriod[] excludedPeriods)
            : base(bindedObject, elementId)
        {
            // Because of params, a caller can pass null explicitly. It is swapped for an empty
            // array so that Except below always gets a sequence.
            if (excludedPeriods is null)
                excludedPeriods = Array.Empty<BasePeriod>();

            // A minimum of 1 and a maximum of int.MaxValue keep the multiplier positive and within
            // int range, which the cast in OnPeriodChanged relies on.
            numericViewController = new NumericViewController(bindedObject, elementId + "-numeric")
            {
                Minimum = 1, Increment = 1, Maximum = int.MaxValue
            };

            // Lists every BasePeriod value except the excluded ones, in declaration order. Each
            // item is shown under its localized enum name and carries the enum value itself.
            dropDownViewController = new DropDownViewController(bindedObject, elementId + "-dropdown")
            {
                Items = Enum.GetValues(typeof(BasePeriod)).Cast<BasePeriod>()
                .Except(excludedPeriods)
                .Select(p => new ComboItem(p.ToString().ToLocalization(), p)).ToList()
            };
        }

        protected override string MainElementId => ElementId;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            numericViewController.Initialize();
            dropDownViewController.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            numericViewController.Populate();
            dropDownViewController.Populate();
        }

        protected override void SubscribeEvents()
        {
            numericViewController.ValueChanged += OnPeriodChanged;
            dropDownViewController.ValueChanged += OnBasePeriodChanged;
            base.SubscribeEvents();
        }

        protected override void UnsubscribeEvents()
        {
            numericViewController.ValueChanged -= OnPeriodChanged;
            dropDownViewController.ValueChanged -= OnBasePeriodChanged;
            base.UnsubscribeEvents();
        }

        public override void Dispose()
        {
            numericViewController.Dispose();
            dropDownViewController.Dispose();

            base.Dispose();
        }

        private void OnPeriodChanged(ViewController sender)
        {
            // Keeps the current base period and takes only the multiplier from the numeric field.
            Period = new Period(Period.BasePeriod, (int)numericViewController.Value);
        }

        private void OnBasePeriodChanged(ViewController sender)
        {
            // Ignores the change when nothing is selected or when the selected item's value is not
            // a BasePeriod.
            if (dropDownViewController.SelectedItem?.Value is not BasePeriod basePeriod)
                return;

            Period = new Period(basePeriod, Period.PeriodMultiplier);
        }
    }
}
