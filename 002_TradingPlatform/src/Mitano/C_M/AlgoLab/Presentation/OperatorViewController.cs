/*
 * A view controller for the expression list's operator element that owns a child button.
 * Initialising, populating and event wiring are passed on to that button after the base class's
 * own step, while Dispose releases the button first. A button click is raised as IsFirstClicked,
 * carrying this controller. Setting IsFirst adds or removes the first class on the element.
 */
namespace Mitano.C_M.AlgoLab.Presentation
{
    using System;
    using TradingPlatform.PresentationLayer.Plugins;
    using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
    /// <summary>
    /// The operator at the head of an expression list: on an empty list it is the button that starts
    /// the first expression (IsFirstClicked).
    /// </summary>
    public class OperatorViewController : TemplateViewController
    {
        private const string TEMPLATE_NAME = "operator";
        private const string FIRST_CLASS = "first";
        private const string BUTTON = "_button";

        private readonly ButtonViewController button;
        private bool isFirst;

        public OperatorViewController(IHtmlBindable bindedObject, string parentId = null)
            : base(bindedObject, TEMPLATE_NAME, parentId)
        {
            // The button's element id is this element's id plus _button, so an element op1 gets a
            // button op1_button.
            button = new ButtonViewController(bindedObject, ElementId + BUTTON);
        }

        public event Action<OperatorViewController> IsFirstClicked;

        /// <summary>
        /// True while the list has no expression yet.
        /// </summary>
        public bool IsFirst
        {
            get => isFirst;
            set
            {
                isFirst = value;
                // Updates the element's class on every set, even when the value doesn't change.
                BindedObject.UpdateHtml(ElementId, value ? HtmlAction.AddClass : HtmlAction.RemoveClass, FIRST_CLASS);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            button.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            button.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            button.Click += OnButtonClick;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            // Mirrors SubscribeEvents, so the handler is not left attached and a later subscribe
            // doesn't attach it twice.
            button.Click -= OnButtonClick;
        }

        public override void Dispose()
        {
            button.Dispose();
            base.Dispose();
        }

        private void OnButtonClick(object sender, EventArgs e) => IsFirstClicked?.Invoke(this);
    }
}
