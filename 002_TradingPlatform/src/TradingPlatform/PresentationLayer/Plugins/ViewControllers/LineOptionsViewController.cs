/*
 * Editor for one LineOptions object, built from child controllers: an enable checkbox or a plain
 * label, a color picker, a width numeric and a style dropdown. The children get ids derived from
 * ElementId, and OnInitialize and OnPopulate pass their lifecycle down to them. OnPopulate copies
 * the LineOptions values into the children and hides the parts its With* flags turn off. Each
 * child's ValueChanged handler writes back into the same LineOptions instance and raises
 * LineOptionsUpdated with it; the checkbox also enables or disables the other editors.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;

    /// <summary>
    /// Provide controller that displays and manages draw options
    /// </summary>
    public class LineOptionsViewController : TemplateViewController, ILocalizable
    {
        #region Public Fields

        public CheckBoxViewController checkboxViewController;
        public ColorPickerViewController lineColorViewController;

        public NumericViewController lineWidthViewController;
        public DropDownViewController lineStyleViewController;
        public LabelViewController labelViewController;

        /// <summary>
        /// Edited in place; the same reference is handed out with every LineOptionsUpdated.
        /// </summary>
        public LineOptions lineOptions;

        #endregion Public Fields

        #region Private Fields

        private const string _ResourceKey = "lineItem";
        private static int count = 0;

        #endregion Private Fields

        #region Properties

        public string ID => ElementId;

        /// <summary>
        /// Writes to both the checkbox and the label, because only one of them is shown depending
        /// on WithCheckBox; the getter reads the checkbox.
        /// </summary>
        public string Label
        {
            get => checkboxViewController.Label;
            set
            {
                checkboxViewController.Label = value;
                labelViewController.Text = value;
            }
        }

        public string ColorText
        {
            get => lineColorViewController.Text;
            set => lineColorViewController.Text = value;
        }

        /// <summary>
        /// Child ids are suffixes of ElementId; for example, "line1" gives "line1_color_picker",
        /// "line1_line_width", "line1_checkbox" and "line1_label".
        /// </summary>
        private string colorPickerElementId => ElementId + "_color_picker";
        private string lineWidthElementId => ElementId + "_line_width";
        private string checkBoxElementId => ElementId + "_checkbox";
        /// <summary>
        /// The style dropdown binds to ElementId itself, falling back to "line_style" only when
        /// ElementId is null.
        /// </summary>
        private string lineStyleElementId => ElementId ?? "line_style";
        private string lineItemLabelId => ElementId + "_label";

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Children are built here from ids derived from ElementId, but they are only initialized
        /// and populated later, alongside this controller.
        /// </summary>
        public LineOptionsViewController(IHtmlBindable bindedObject, LineOptions lineOptions, string elementId = "line_style")
            : base(bindedObject, _ResourceKey, elementId)
        {
            this.lineOptions = lineOptions;

            checkboxViewController = new CheckBoxViewController(BindedObject, checkBoxElementId);
            lineColorViewController = new ColorPickerViewController(BindedObject, colorPickerElementId);

            lineWidthViewController = new NumericViewController(BindedObject, lineWidthElementId);
            lineStyleViewController = new DropDownViewController(BindedObject, lineStyleElementId);
            labelViewController = new LabelViewController(BindedObject, lineItemLabelId);
        }

        #endregion Constructors

        #region Protected methods

        public override string Tooltip
        {
            get => base.Tooltip;
            set => base.Tooltip = value;
        }

        protected override string MainElementId => base.MainElementId;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            lineColorViewController.Initialize();

            lineWidthViewController.Initialize();
            // These bounds apply until OnPopulate; with WithNumeric set, Maximum is replaced by
            // lineOptions.MaximumWidth.
            lineWidthViewController.Minimum = 1;
            lineWidthViewController.Maximum = 10;

            checkboxViewController.Initialize();
            lineStyleViewController.Initialize();
            labelViewController.Initialize();

            // default setting
            lineColorViewController.Text = "";
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            lineColorViewController.Populate();

            lineWidthViewController.Populate();
            checkboxViewController.Populate();
            lineStyleViewController.Populate();
            labelViewController.Populate();

            // Lists every LineStyle value, using its description as the text, then selects the
            // item that ItemSelector matches to the current style; the selection is null if none
            // matches.
            lineStyleViewController.Items = Enum.GetValues(typeof(LineStyle)).Cast<LineStyle>().Select(x => new ComboItem(x.GetDescription(), x)).ToList();
            ComboItem item = lineStyleViewController.Items.FirstOrDefault(this.ItemSelector);
            lineStyleViewController.SelectedItem = item;

            // With a checkbox, its checked state mirrors Enabled. Without one, the label is shown
            // and the hidden checkbox is set checked, treating the line as enabled.
            if (lineOptions.WithCheckBox)
            {
                labelViewController.Visible = false;
                checkboxViewController.Visible = true;
                checkboxViewController.Checked = lineOptions.Enabled;
            }
            else
            {
                labelViewController.Visible = true;
                checkboxViewController.Visible = false;
                checkboxViewController.Checked = true;
            }

            // When WithNumeric is off, the width control is only hidden; its Value and Maximum are
            // not written.
            if (lineOptions.WithNumeric)
            {
                lineWidthViewController.Maximum = lineOptions.MaximumWidth;
                lineWidthViewController.Value = lineOptions.Width;
            }
            else
                lineWidthViewController.Visible = false;

            if (lineOptions.WithColor)
            {
                lineColorViewController.Color = lineOptions.Color;
            }
            else
                lineColorViewController.Visible = false;
        }

        public override void Localize()
        {
            base.Localize();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            // The label has no handler here; only these four children feed changes back into
            // lineOptions.
            checkboxViewController.ValueChanged += this.checkboxViewController_ValueChanged;
            lineWidthViewController.ValueChanged += this.lineWidthViewController_ValueChanged;
            lineColorViewController.ValueChanged += this.lineColorViewController_ValueChanged;
            lineStyleViewController.ValueChanged += this.lineStyleViewController_ValueChanged;
        }

        #endregion Protected methods

        #region Private methods

        private void lineStyleViewController_ValueChanged(ViewController sender)
        {
            // A null selection, or a value that is not a LineStyle, changes nothing and raises no
            // event.
            var selectedItem = lineStyleViewController.SelectedItem?.Value;
            if (selectedItem is LineStyle lineStyle)
            {
                lineOptions.LineStyle = lineStyle;
                LineOptionsUpdated?.Invoke(lineOptions);
            }
        }

        private void lineColorViewController_ValueChanged(ViewController sender)
        {
            lineOptions.Color = lineColorViewController.Color;
            LineOptionsUpdated?.Invoke(lineOptions);
        }

        private void lineWidthViewController_ValueChanged(ViewController sender)
        {
            // The cast truncates a fractional value; for example, 2.9 becomes width 2.
            lineOptions.Width = (int)lineWidthViewController.Value;
            LineOptionsUpdated?.Invoke(lineOptions);
        }

        /// <summary>
        /// Stores the flag and raises the event, then enables or disables the other editors to
        /// match.
        /// </summary>
        private void checkboxViewController_ValueChanged(ViewController sender)
        {
            lineOptions.Enabled = checkboxViewController.Checked;
            LineOptionsUpdated?.Invoke(lineOptions);

            SwitchOptionsState(checkboxViewController.Checked);
        }

        /// <summary>
        /// Toggles color, width and style only; the checkbox and label stay as they are.
        /// </summary>
        private void SwitchOptionsState(bool newState)
        {
            lineColorViewController.Enabled = newState;
            lineWidthViewController.Enabled = newState;
            lineStyleViewController.Enabled = newState;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();

            // Uses this controller's Enabled, not the checkbox. Example: re-enabling the
            // controller turns on all three editors even while the checkbox is unchecked.
            SwitchOptionsState(Enabled);
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
        }

        #endregion Private methods

        #region Public Events

        /// <summary>
        /// Carries the shared lineOptions instance after each edit.
        /// </summary>
        public event Action<LineOptions> LineOptionsUpdated;

        private bool ItemSelector(ComboItem u)
        {
            // Picks the combo item whose Value compares equal to the current LineStyle.
            var res = u.Value.CompareTo(lineOptions.LineStyle);
            return res == 0;
        }

        #endregion Public Events
    }
}
