/*
 * Shows one sound entry as a row with an enable checkbox, a hot input showing the chosen file, and
 * play, open and remove buttons, all editing the SoundItem passed in. Each child control's element
 * id is this row's ElementId, a separator and a suffix from SoundItemElementIds. Initialize sets
 * the checkbox from the item, localizes texts and refreshes the path display. After that the
 * checkbox drives both Item.Enabled and the enabled state of the other controls. Opening a file
 * goes through an application command whose callback stores the path, while remove resets the path
 * to the item's default.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    using System.IO;

    using BusinessLayer;
    using BusinessLayer.Utils.Sounds;
    using PresentationLayer.Plugins;
    using PresentationLayer.Plugins.ViewControllers;

    /// <summary>
    /// Sound repersenation setting item
    /// Contains checkbox, hotinput and buttons to play sound, open or remove audio file
    /// </summary>
    internal class SettingItemSoundItemViewController : TemplateViewController
    {
        /// <summary>
        /// The sound list controller subscribes to this to drop the entry and rebuild its rows.
        /// </summary>
        public event ViewControllerEventHandler OnRemoveClick;

        /// <summary>
        /// Edited in place; the list controller reads it back by Name after each value change.
        /// </summary>
        public SoundItem Item;
        public CheckBoxViewController CheckBox;
        private HotInputViewController hotInput;
        private ButtonViewController playButton;
        private ButtonViewController openButton;
        private ButtonViewController removeButton;

        private const string WavFilesFilter = "Wav files (.wav)|*.wav";

        /// <summary>
        /// <inheritDoc/>
        /// </summary>
        /// <param name="bindedObject">binded object</param>
        /// <param name="soundItem">setting item</param>
        /// <param name="templateName">item template</param>
        /// <param name="parentId">parent elementId</param>
        public SettingItemSoundItemViewController(IHtmlBindable bindedObject, SoundItem soundItem, string templateName, string parentId = null)
            : base(bindedObject, templateName, parentId)
        {
            // Every child id follows the same pattern of ElementId, separator and suffix, so each
            // child addresses its own element inside this row's template.
            this.CheckBox = new CheckBoxViewController(this.BindedObject, this.ElementId + global::j.ll.걩걙() + SoundItemElementIds.CheckBox);
            this.playButton = new ButtonViewController(this.BindedObject, this.ElementId + global::j.ll.걩걙() + SoundItemElementIds.PlayButton);
            this.openButton = new ButtonViewController(this.BindedObject, this.ElementId + global::j.ll.걩걙() + SoundItemElementIds.OpenButton);
            this.removeButton = new ButtonViewController(this.BindedObject, this.ElementId + global::j.ll.걩걙() + SoundItemElementIds.RemoveButton);
            this.hotInput = new HotInputViewController(this.BindedObject, this.ElementId + global::j.ll.걩걙() + SoundItemElementIds.HotInput);
            this.Item = soundItem;
        }

        /// <inheritdoc />
        protected override void OnInitialize()
        {
            base.OnInitialize();

            this.CheckBox.Initialize();
            // Set after Initialize so the checkbox starts from the stored item state.
            this.CheckBox.Checked = this.Item.Enabled;

            this.playButton.Initialize();
            this.openButton.Initialize();
            this.removeButton.Initialize();
            this.hotInput.Initialize();

            // Texts and the file display are filled here, so a freshly initialized row is complete
            // without a separate Localize call.
            this.Localize();
            this.UpdateState();
        }

        /// <inheritdoc />
        public override void Localize()
        {
            base.Localize();

            // Label and tooltip both show the item's name, translated in the same namespace as the
            // button tooltips.
            this.CheckBox.Label = TradingPlatform.BusinessLayer.loc._(this.Item.Name, localizationNamespace: global::j.ll.걬겣());
            this.CheckBox.Tooltip = TradingPlatform.BusinessLayer.loc._(this.Item.Name, localizationNamespace: global::j.ll.걬겣());
            this.removeButton.Tooltip = TradingPlatform.BusinessLayer.loc._(global::j.ll.걬걄(), localizationNamespace: global::j.ll.걬겣());
            this.openButton.Tooltip = TradingPlatform.BusinessLayer.loc._(global::j.ll.걬걨(), localizationNamespace: global::j.ll.걬겣());
            this.playButton.Tooltip = TradingPlatform.BusinessLayer.loc._(global::j.ll.걬겒(), localizationNamespace: global::j.ll.걬겣());
        }

        /// <inheritdoc />
        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            this.CheckBox.ValueChanged += this.OnCheckBoxValueChanged;
            this.playButton.Click += this.OnPlayButtonClick;
            this.removeButton.Click += this.OnRemoveButtonClick;
            this.openButton.Click += this.OnOpenButtonClick;
            // Clicking the hot input opens the same file picker as the open button.
            this.hotInput.Click += this.OnOpenButtonClick;
        }

        private void OnRemoveButtonClick(object sender, EventArgs e)
        {
            // Removing a custom file means falling back to the default path registered for this
            // sound's name.
            this.Item.CurrentPath = Sound.Defaults[this.Item.Name];
            this.UpdateState();
        }

        /// <inheritdoc />
        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            this.CheckBox.ValueChanged -= this.OnCheckBoxValueChanged;
            this.playButton.Click -= this.OnPlayButtonClick;
            this.openButton.Click -= this.OnOpenButtonClick;
            this.removeButton.Click -= this.OnRemoveButtonClick;
            this.hotInput.Click -= this.OnOpenButtonClick;
        }

        /// <inheritdoc />
        protected override void OnPopulate()
        {
            base.OnPopulate();

            this.CheckBox.Populate();
            this.playButton.Populate();
            this.openButton.Populate();
            this.removeButton.Populate();
            this.hotInput.Populate();
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            // Children are disposed before the base controller.
            this.CheckBox.Dispose();
            this.playButton.Dispose();
            this.openButton.Dispose();
            this.removeButton.Dispose();
            this.hotInput.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Sends an open-file command with a filter and one allowed extension; the chosen path
        /// arrives later in OnOpenFileCallback.
        /// </summary>
        private void OnOpenButtonClick(object sender, EventArgs e) => Application.Instance.SendCommand(new ApplicationCommandOpenFile()
        {
            Filter = global::j.ll.걮겅(),
            callBack = this.OnOpenFileCallback,
            extensions = new() { global::j.ll.걮걼() }
        });

        /// <summary>
        /// The command carries only the sound's name, not its current path.
        /// </summary>
        private void OnPlayButtonClick(object sender, EventArgs e) => Application.Instance.SendCommand(new ApplicationCommandPlaySound()
        {
            SoundName = this.Item.Name
        });
        private void OnOpenFileCallback(string path)
        {
            // File.Exists is false for a null, empty or missing path, so such a result leaves the
            // item untouched and raises no change.
            if (File.Exists(path))
            {
                this.Item.CurrentPath = path;

                this.UpdateState();
                this.OnValueChanged();
            }
        }

        private void OnCheckBoxValueChanged(ViewController sender)
        {
            // The item's flag and every other control follow the checkbox; for example, unchecking
            // disables play, open, remove and the hot input.
            this.Item.Enabled = this.CheckBox.Checked;
            this.hotInput.Enabled = this.CheckBox.Checked;
            this.playButton.Enabled = this.CheckBox.Checked;
            this.openButton.Enabled = this.CheckBox.Checked;
            this.removeButton.Enabled = this.CheckBox.Checked;

            this.OnValueChanged();
        }

        private void UpdateState()
        {
            // A path equal to the default counts as no custom file: the hot input shows its
            // default title and the remove button is hidden.
            if (this.Item.CurrentPath == Sound.Defaults[this.Item.Name])
            {
                this.hotInput.Title = this.hotInput.DefaultTitle;
                this.hotInput.Tooltip = global::j.ll.걁();
                this.removeButton.Visible = false;
            }
            else
            {
                // Shows only the file name, so sounds/alert.wav becomes alert.wav, while the
                // tooltip keeps the full path.
                this.hotInput.Title = Path.GetFileName(this.Item.CurrentPath);
                this.hotInput.Tooltip = this.Item.CurrentPath;
                this.removeButton.Visible = true;
            }
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();

            // When the row is enabled, the checkbox stays usable and the other controls follow it;
            // when disabled, all five are off whatever the checkbox says.
            if (Enabled)
            {
                this.CheckBox.Enabled = true;
                this.hotInput.Enabled = this.CheckBox.Checked;
                this.playButton.Enabled = this.CheckBox.Checked;
                this.openButton.Enabled = this.CheckBox.Checked;
                this.removeButton.Enabled = this.CheckBox.Checked;
            }
            else
            {
                this.CheckBox.Enabled = false;
                this.hotInput.Enabled = false;
                this.playButton.Enabled = false;
                this.openButton.Enabled = false;
                this.removeButton.Enabled = false;
            }
        }
    }

    /// <summary>
    /// Id suffixes shared by the row and the list controller, which uses SoundsContainer and
    /// ItemTemplate to build rows.
    /// </summary>
    internal static class SoundItemElementIds
    {
        public static string CheckBox = global::j.ll.걩걠();
        public static string Label = global::j.ll.걩걧();
        public static string PlayButton = global::j.ll.걩것();
        public static string HotInput = global::j.ll.걩겳();
        public static string OpenButton = global::j.ll.걩겶();
        public static string SoundsContainer = global::j.ll.걩겠();
        public static string ItemTemplate = global::j.ll.걩겓();
        public static string RemoveButton = global::j.ll.걩겢();
    }
}
