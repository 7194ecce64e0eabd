/*
 * Label-and-value pair in the bound HTML: a caption, a value text and a color CSS class on the
 * value element. Each setter writes to the DOM only when the value changes.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer.DataBinding;

    /// <summary>
    /// Provide controller that displays, manages and updates value of label.
    /// </summary>
    public class LabelViewController : ViewController
    {
        #region Constants

        /// <summary>
        /// CSS class names for the value element; the constructor strips both so a new label starts
        /// with no color.
        /// </summary>
        public const string COLOR_RED = "redColor";
        public const string COLOR_GREEN = "greenColor";

        #endregion

        #region Fields

        private string label;
        private string text;
        private string color;

        #endregion

        #region Properties

        [Bindable("label")]
        public string Label
        {
            get { return label; }
            set
            {
                // Ordinal string equality skips redundant DOM writes; null to null counts as
                // unchanged.
                if (label == value)
                    return;

                label = value;
                BindedObject.UpdateHtml(LabelId, HtmlAction.SetInnerHtml, label);
            }
        }

        [Bindable("text")]
        public virtual string Text
        {
            get { return text; }
            set
            {
                if (text == value)
                    return;

                text = value;
                // Text goes to ValueId, not LabelId, so the caption and the value update
                // separately.
                BindedObject.UpdateHtml(ValueId, HtmlAction.SetInnerHtml, text);
            }
        }

        [Bindable("color")]
        public string Color
        {
            get { return color; }
            set
            {
                string oldColor = color;
                // Relies on SetValue's result to skip unchanged colors; the previous class is
                // captured before the field is overwritten.
                if (!SetValue(ref color, value))
                    return;

                // Swaps classes. Example: going from "redColor" to "greenColor" removes
                // "redColor", then adds "greenColor", so only one color class stays.
                BindedObject.UpdateHtml(ValueId, HtmlAction.RemoveClass, oldColor);
                BindedObject.UpdateHtml(ValueId, HtmlAction.AddClass, color);
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initialize instance of object.
        /// </summary>
        /// <param name="bindedObject">Object to which bind new instance.</param>
        /// <param name="elementId">Id of element, that new instance will use.</param>
        public LabelViewController(IHtmlBindable bindedObject, string elementId)
            : base(bindedObject, elementId)
        {
            // The color field starts out null, so these preset classes are cleared here; the Color
            // setter only knows how to remove the class it added itself.
            BindedObject.UpdateHtml(ValueId, HtmlAction.RemoveClass, COLOR_RED);
            BindedObject.UpdateHtml(ValueId, HtmlAction.RemoveClass, COLOR_GREEN);
        }

        #endregion Constructors
    }
}
