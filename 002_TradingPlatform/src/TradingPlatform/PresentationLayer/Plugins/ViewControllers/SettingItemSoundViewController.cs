/*
 * Edits a sounds setting whose value is a dictionary of SoundItem keyed by name, showing a master
 * checkbox above one row controller per entry. The master checkbox writes EnableSounds and enables
 * or disables every row. Populate disposes existing rows, empties the container element and builds
 * fresh rows from the dictionary. Row edits are written back into the dictionary and reassigned to
 * the setting, and a remove request deletes the entry and repopulates.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    using System.Collections.Generic;

    using BusinessLayer;
    using BusinessLayer.Utils.Sounds;

    using PresentationLayer.Plugins;
    using PresentationLayer.Plugins.ViewControllers;

    /// <summary>
    /// Setting item UI controls for sounds
    /// Contains a lablel and collection of checkbox and hot input
    /// </summary>
    internal class SettingItemSoundViewController : SettingItemViewController
    {
        /// <summary>
        /// The cast keeps the same dictionary object as SettingItem.Value, so row edits change the
        /// setting's own collection.
        /// </summary>
        private Dictionary<string, SoundItem> sounds;
        private List<SettingItemSoundItemViewController> soundItemControllers;
        private CheckBoxViewController allSoundsCheckBox;
        /// <summary>
        /// Id of the element that holds all rows: ElementId, the separator and the SoundsContainer
        /// suffix.
        /// </summary>
        private readonly string soundsContainerId;

        /// <summary>
        /// Throws InvalidCastException if the setting is not a SettingItemSound.
        /// </summary>
        private BusinessLayer.SettingItemSound SoundSettingItem => (BusinessLayer.SettingItemSound)SettingItem;

        /// <summary>
        /// Defaul c-tor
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
        public SettingItemSoundViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, global::j.ll.걎겵(), parentId)
        {
            this.soundsContainerId = this.ElementId + global::j.ll.걩걙() + SoundItemElementIds.SoundsContainer;
            this.soundItemControllers = new List<SettingItemSoundItemViewController>();
            this.sounds = (Dictionary<string, SoundItem>)SettingItem.Value;
            // The master checkbox is bound to this controller's own ElementId.
            this.allSoundsCheckBox = new CheckBoxViewController(this.BindedObject, ElementId);
        }

        /// <inheritdoc />
        protected override void SubscribeEvents()
        {
            // Only the master checkbox is hooked here; each row is hooked as it is created in
            // OnPopulate.
            this.allSoundsCheckBox.ValueChanged += this.OnAllSoundsCheckboxValueChanged;
        }

        /// <inheritdoc />
        protected override void UnsubscribeEvents()
        {
            this.allSoundsCheckBox.ValueChanged -= this.OnAllSoundsCheckboxValueChanged;
        }

        /// <summary>
        /// Stores the master flag on the setting before pushing it to the rows, so a later
        /// repopulate starts rows in the same state.
        /// </summary>
        private void OnAllSoundsCheckboxValueChanged(ViewController sender)
        {
            ((BusinessLayer.SettingItemSound)SettingItem).EnableSounds = this.allSoundsCheckBox.Checked;

            var enabled = this.allSoundsCheckBox.Checked;

            foreach (var soundItemController in soundItemControllers)
            {
                soundItemController.Enabled = enabled;
            }
            
            OnValueChanged();
        }

        /// <inheritdoc />
        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.allSoundsCheckBox.Initialize();
            this.allSoundsCheckBox.Checked = ((BusinessLayer.SettingItemSound)SettingItem).EnableSounds;
        }

        /// <inheritdoc />
        protected override void OnPopulate()
        {
            this.allSoundsCheckBox.Populate();

            // Old rows are disposed and cleared before the container HTML is emptied, so a
            // repeated Populate keeps no stale controllers or markup.
            foreach (var soundItemController in soundItemControllers)
            {
                soundItemController.Dispose();
            }
            soundItemControllers.Clear();

            this.BindedObject.UpdateHtml(
                this.soundsContainerId,
                HtmlAction.SetInnerHtml,
                string.Empty);

            // The base populate runs after the reset and before new rows are added.
            base.OnPopulate();

            bool enability = this.SoundSettingItem.EnableSounds;

            // Rows appear in the dictionary's enumeration order.
            foreach (var kvp in this.sounds)
            {
                var viewController = new SettingItemSoundItemViewController(this.BindedObject, kvp.Value, SoundItemElementIds.ItemTemplate, this.soundsContainerId);
                viewController.Initialize();
                viewController.Populate();
                // Enabled is applied after Initialize and Populate, so each row's child controls
                // already exist.
                viewController.Enabled = enability;
                viewController.ValueChanged += this.OnSoundItemValueChanged;
                viewController.OnRemoveClick += this.OnSoundRemoveClicked;
                soundItemControllers.Add(viewController);
            }
        }

        /// <inheritdoc />
        public override void Localize()
            => this.BindedObject.UpdateHtml(
                $"{this.ElementId}{(global::j.ll.걎걥())}",
                HtmlAction.SetInnerHtml,
                TradingPlatform.BusinessLayer.loc._(global::j.ll.걎갾(), localizationNamespace: global::j.ll.걬겣()));

        private void OnSoundItemValueChanged(ViewController sender)
        {
            var soundItemController = sender as SettingItemSoundItemViewController;
            if (soundItemController != null)
            {
                // Stores the row's item under its own name, so an existing key is overwritten
                // rather than duplicated.
                this.sounds[soundItemController.Item.Name] = soundItemController.Item;
            }

            // The dictionary is reassigned even when the sender is not a row, so the setting sees
            // every change.
            SettingItem.Value = this.sounds;
            this.OnValueChanged();
        }

        private void OnSoundRemoveClicked(ViewController sender, EventArgs e)
        {
            var soundItemController = sender as SettingItemSoundItemViewController;
            if (soundItemController != null)
            {
                this.sounds.Remove(soundItemController.Item.Name);

                this.OnValueChanged();
                // Rebuilds every row from the shortened dictionary; the removed row is disposed
                // inside Populate.
                this.Populate();
            }
        }
    }
}
