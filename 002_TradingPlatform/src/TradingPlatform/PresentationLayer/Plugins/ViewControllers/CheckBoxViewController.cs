/*
 * Binds a checkbox input, its label, a second label element and a comment element in an
 * IHtmlBindable host. Checked state flows both ways: the Checked setter writes it to the input and
 * calls OnValueChanged, while the input's change event feeds a bool back into Checked. The extra
 * element ids come from suffixes appended to ElementId, and OnInitialize ties both labels to the
 * input. Visibility toggles the same CSS class on the label, the second label and the container.
 */
using System.Web;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class CheckBoxViewController : ViewController
    {
        private string label;
        private bool isChecked;
        private string comment;
        /// <summary>
        /// Id of the second label element, tied to the input in OnInitialize and kept in step with
        /// Tooltip and FakeLabelClass.
        /// </summary>
        private readonly string fakeLabelId;
        private readonly string commentId;

        [Bindable("label")]
        public string Label
        {
            get => label;
            set
            {
                // A plain equality check instead of SetValue; the HTML is rewritten only when the
                // label text changes.
                if (label == value)
                    return;
                label = value;
                // The label is passed to loc._ with the string from j.ll.겕갾(), and the result is
                // HTML-encoded before it becomes inner HTML; Localize repeats this step.
                BindedObject.UpdateHtml(LabelId, HtmlAction.SetInnerHtml, HttpUtility.HtmlEncode(loc._(label, null, j.ll.겕갾())));
            }
        }

        [Bindable("checked")]
        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                // An unchanged value skips both steps; otherwise PopulateChecked updates the input
                // before OnValueChanged notifies listeners.
                if (!SetValue(ref isChecked, value))
                    return;
                PopulateChecked();
                OnValueChanged(null);
            }
        }

        public string Comment
        {
            get => comment;
            set
            {
                if (comment == value)
                    return;
                comment = value;
                BindedObject.UpdateHtml(commentId, HtmlAction.SetInnerHtml, comment);
            }
        }

        public override string Tooltip
        {
            get => base.Tooltip;
            set
            {
                base.Tooltip = value;
                // The tooltip goes to both labels as well as through the base setter.
                BindedObject.UpdateHtml(fakeLabelId, HtmlAction.SetTooltip, value);
                BindedObject.UpdateHtml(LabelId, HtmlAction.SetTooltip, value);
            }
        }

        public string FakeLabelClass
        {
            // Write-only: replaces the second label's whole class attribute, and the value is not
            // stored.
            set => BindedObject.UpdateHtml(fakeLabelId, HtmlAction.SetClass, value);
        }

        public CheckBoxViewController(IHtmlBindable bindedObject, string elementId)
          : base(bindedObject, elementId)
        {
            fakeLabelId = ElementId + j.ll.겕걎();
            commentId = ElementId + j.ll.겕걌();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Both labels point at ValueId, the input element, via SetAttributeFor.
            BindedObject.UpdateHtml(LabelId, HtmlAction.SetAttributeFor, ValueId);
            BindedObject.UpdateHtml(fakeLabelId, HtmlAction.SetAttributeFor, ValueId);
            // On first initialization comment is still null, so string.Empty counts as a change
            // and the comment element is cleared.
            Comment = string.Empty;
        }

        protected override void OnPopulate()
        {
            // The input's checked state is written before the base populate step runs.
            PopulateChecked();
            base.OnPopulate();
        }

        protected override void SubscribeEvents() => BindedObject.AddEventHandler(ValueId, j.ll.겕겺(), OnCheckboxChanged, true);

        protected override void UnsubscribeEvents() => BindedObject.RemoveEventHandler(ValueId, j.ll.겕겺(), OnCheckboxChanged);

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            IHtmlBindable html1 = BindedObject;
            string labelId = LabelId;
            HtmlAction action = Visible ? HtmlAction.RemoveClass : HtmlAction.AddClass;
            string str1 = j.ll.걩걗();
            html1.UpdateHtml(labelId, action, str1);
            IHtmlBindable html2 = BindedObject;
            string elementId1 = fakeLabelId;
            HtmlAction action1 = Visible ? HtmlAction.RemoveClass : HtmlAction.AddClass;
            string str2 = j.ll.걩걗();
            html2.UpdateHtml(elementId1, action1, str2);
            IHtmlBindable html3 = BindedObject;
            string containerId = ContainerId;
            HtmlAction action2 = Visible ? HtmlAction.RemoveClass : HtmlAction.AddClass;
            string str3 = j.ll.걩걗();
            html3.UpdateHtml(containerId, action2, str3);
        }

        private void OnCheckboxChanged(string a, object b)
        {
            // Payloads that are not bool are ignored. A bool goes through the Checked setter, so
            // an unchanged value triggers no further update.
            if (!(b is bool))
                return;
            Checked = (bool)b;
        }

        public void Localize() => BindedObject.UpdateHtml(LabelId, HtmlAction.SetInnerHtml, HttpUtility.HtmlEncode(loc._(label, null, j.ll.겕갾())));

        /// <summary>
        /// Sends "True" or "False" as produced by bool.ToString.
        /// </summary>
        private void PopulateChecked() => BindedObject.UpdateHtml(ValueId, HtmlAction.SetChecked, isChecked.ToString());
    }
}
