namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers
{
    using System;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;
    /// <summary>
    /// One level of a Fibonacci levels editor: whether it is drawn, its value, and a button that
    /// removes it (Removed). Each change is written to the level and reported through ValueChanged.
    /// </summary>
    public class LevelOptionsTemplateViewController : TemplateViewController
    {
        private const string ENABLED = "_enabled";
        private const string LEVEL = "_level";
        private const string REMOVE = "_remove";

        private readonly CheckBoxViewController enabledCheckBox;
        private readonly NumericViewController levelNumeric;
        private readonly ButtonViewController removeButton;
        private int index;

        public LevelOptionsTemplateViewController(IHtmlBindable bindedObject, FibonacciLevelOptions levelOptions, string parentId, string templateName)
            : base(bindedObject, templateName, parentId)
        {
            LevelOptions = levelOptions;
            enabledCheckBox = new CheckBoxViewController(bindedObject, ElementId + ENABLED);
            levelNumeric = new NumericViewController(bindedObject, ElementId + LEVEL);
            removeButton = new ButtonViewController(bindedObject, ElementId + REMOVE);
        }

        public FibonacciLevelOptions LevelOptions { get; }

        /// <summary>
        /// Position of the level in its editor.
        /// </summary>
        public int Index
        {
            get => index;
            set
            {
                index = value;
                Tag = value;
            }
        }

        public event Action<LevelOptionsTemplateViewController> Removed;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            enabledCheckBox.Initialize();
            levelNumeric.Initialize();
            removeButton.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            enabledCheckBox.Populate();
            levelNumeric.Populate();
            removeButton.Populate();

            levelNumeric.DecimalPlaces = 3;
            levelNumeric.Increment = 0.001m;
            levelNumeric.Minimum = -1000m;
            levelNumeric.Maximum = 1000m;
            enabledCheckBox.Checked = LevelOptions.IsEnabled;
            levelNumeric.Value = (decimal)LevelOptions.Level;
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            enabledCheckBox.ValueChanged += OnEnabledChanged;
            levelNumeric.ValueChanged += OnLevelChanged;
            removeButton.Click += OnRemoveClick;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            enabledCheckBox.ValueChanged -= OnEnabledChanged;
            levelNumeric.ValueChanged -= OnLevelChanged;
            removeButton.Click -= OnRemoveClick;
        }

        public override void Dispose()
        {
            enabledCheckBox.Dispose();
            levelNumeric.Dispose();
            removeButton.Dispose();
            base.Dispose();
            BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement, string.Empty);
        }

        private void OnEnabledChanged(ViewController sender)
        {
            LevelOptions.IsEnabled = enabledCheckBox.Checked;
            OnValueChanged(this);
        }

        private void OnLevelChanged(ViewController sender)
        {
            LevelOptions.Level = (double)levelNumeric.Value;
            OnValueChanged(this);
        }

        private void OnRemoveClick(object sender, EventArgs e)
        {
            Removed?.Invoke(this);
            Dispose();
        }
    }
}
