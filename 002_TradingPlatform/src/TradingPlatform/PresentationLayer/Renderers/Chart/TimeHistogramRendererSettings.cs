/*
 * Holds the time histogram renderer's settings: the volume analysis field shown, bar height
 * percent, font and delta visual mode. It also owns a coloring manager and a max-value provider,
 * both created once in the constructor. Assigning Field pushes the value into both helpers, so
 * they follow the selected field. The Settings getter builds the selectors and visibility
 * relations keyed on the "Field" item and adds the helpers' items. The setter reads Field and
 * Delta Visual Mode back by name and passes the whole list to both helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class TimeHistogramRendererSettings : ICustomizable
    {
        private VolumeAnalysisField field;
        private int heightPercent;
        private Font font;
        private readonly TimeHistogramRendererColorisationManager coloringManager;
        private readonly VolumeAnalysisMaxValueProvider maxValueProvider;
        private TimeHistogramRendererDeltaVisualMode deltaVisualMode;

        public VolumeAnalysisField Field
        {
            get { return this.field; }
            set
            {
                // The coloring manager takes the field as its DataSource. The max-value provider
                // receives it as a one-element DataSources array.
                this.field = value;
                if (this.ColoringManager != null)
                    this.ColoringManager.DataSource = value;
                if (this.MaxValueProvider == null)
                    return;
                this.MaxValueProvider.DataSources = new VolumeAnalysisField[1]
                  {
            value
                  };
            }
        }

        public int HeightPercent
        {
            get { return this.heightPercent; }
            set { this.heightPercent = value; }
        }

        public Font Font
        {
            get { return this.font; }
            set { this.font = value; }
        }

        internal TimeHistogramRendererColorisationManager ColoringManager
        {
            get { return this.coloringManager; }
        }

        internal VolumeAnalysisMaxValueProvider MaxValueProvider
        {
            get { return this.maxValueProvider; }
        }

        public TimeHistogramRendererDeltaVisualMode DeltaVisualMode
        {
            get { return this.deltaVisualMode; }
            // Private, so the mode changes only through the Settings setter.
            private set { this.deltaVisualMode = value; }
        }

        public IList<SettingItem> Settings
        {
            get
            {
                List<SettingItem> settingItem = new List<SettingItem>();
                List<SelectItem> vaFieldType1 = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(SymbolVolumeType.Undefined, false, false, true, false);
                List<VolumeAnalysisField> fieldList = new List<VolumeAnalysisField>()
                {
          VolumeAnalysisField.Delta,
          VolumeAnalysisField.CumulativeDelta
                };
                List<SelectItem> typesSelectItems1 = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(VolumeAnalysisUtils.VolumeGroup, SymbolVolumeType.Undefined);
                List<SelectItem> typesSelectItems2 = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(VolumeAnalysisUtils.TradeGroup, SymbolVolumeType.Undefined);
                List<SelectItem> typesSelectItems3 = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(fieldList, SymbolVolumeType.Undefined);
                // Items for the delta-group fields other than Delta and CumulativeDelta.
                List<SelectItem> typesSelectItems4 = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(VolumeAnalysisUtils.DeltaGroup.Except<VolumeAnalysisField>(fieldList).ToList<VolumeAnalysisField>(), SymbolVolumeType.Undefined);
                settingItem.Add(new SettingItemSelectorLocalized("Field", new SelectItem("", (int)this.Field), vaFieldType1, 0)
                {
                    Text = loc._("Volume type")
                });
                string str1 = "Field";
                List<SelectItem> selectItemList1 = typesSelectItems4;
                // Delta Visual Mode is visible only while Field is one of those other delta-group
                // fields. The same relation is also passed to the coloring manager as its criteria
                // relation.
                SettingItemRelationVisibility relation1 = new SettingItemRelationVisibility(str1, selectItemList1.ToArray());
                // The setter casts the stored value straight back to the enum, so 0 and 1 here
                // must match the Mirror and Standard enum values.
                settingItem.Add(new SettingItemSelectorLocalized("Delta Visual Mode", new SelectItem("", (int)this.DeltaVisualMode), new List<SelectItem>()
                {
          new SelectItem(loc._(EnumExtensions.GetDescription(TimeHistogramRendererDeltaVisualMode.Mirror)), 0),
          new SelectItem(loc._(EnumExtensions.GetDescription(TimeHistogramRendererDeltaVisualMode.Standard)), 1)
                }, 0)
                {
                    Text = loc._("Delta Visual Mode"),
                    Relation = relation1
                });
                settingItem.AddRange(MaxValueProvider.Settings);
                string settingItemName1 = "Field";
                List<SelectItem> selectItemList2 = typesSelectItems1;
                SettingItemRelationVisibility relation2 = new SettingItemRelationVisibility(settingItemName1, selectItemList2.ToArray());
                string settingItemName2 = "Field";
                List<SelectItem> selectItemList3 = typesSelectItems2;
                SettingItemRelationVisibility relation3 = new SettingItemRelationVisibility(settingItemName2, selectItemList3.ToArray());
                string settingItemName3 = "Field";
                List<SelectItem> selectItemList4 = typesSelectItems3;
                SettingItemRelationVisibility relation4 = new SettingItemRelationVisibility(settingItemName3, selectItemList4.ToArray());
                // The volume group goes to the base coloring settings, the trade group to the
                // trade levels, and Delta or CumulativeDelta to the delta levels. The filter
                // relation and separator group are null.
                settingItem.AddRange(this.ColoringManager.CreateSettings(relation2, relation1, relation3, relation4, null, null));
                return settingItem;
            }
            set
            {
                // Values are looked up by item name. A missing name leaves the current value as it
                // is.
                Dictionary<string, SettingItem> settings = new SettingsHolder(value);
                SettingItem settingItem;
                if (settings.TryGetValue("Field", out settingItem))
                    this.Field = (VolumeAnalysisField)(int)((SelectItem)settingItem.Value).Value;
                SettingItem installedSetting;
                if (settings.TryGetValue("Delta Visual Mode", out installedSetting) && installedSetting.Value is SelectItem)
                    this.DeltaVisualMode = (TimeHistogramRendererDeltaVisualMode)((SelectItem)installedSetting.Value).Value;
                // The full incoming list, not a subset, goes to both helpers.
                this.ColoringManager.Settings = value;
                this.MaxValueProvider.Settings = value;
            }
        }

        /// <summary>
        /// Builds the same list as the getter, then replaces only the Field choices with ones built
        /// for this volume type and open-interest flag. If the Field item is not a localized
        /// selector, the list is returned unchanged.
        /// </summary>
        public IList<SettingItem> GetLocalizedSettings(SymbolVolumeType volumeType, bool includeOI)
        {
            IList<SettingItem> settings = this.Settings;
            if (settings.GetItemByName("Field") is SettingItemSelectorLocalized fieldItem)
                fieldItem.Items = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(volumeType, true, includeOI, true, false);
            return settings;
        }

        /// <summary>
        /// Both helpers are created before Field is assigned, so the Field setter already forwards
        /// Volume to them. The height defaults to 30 percent and the font to 7-point Segoe UI.
        /// </summary>
        public TimeHistogramRendererSettings()
        {
            this.coloringManager = new TimeHistogramRendererColorisationManager();
            this.maxValueProvider = new VolumeAnalysisMaxValueProvider();
            this.HeightPercent = 30;
            this.Field = VolumeAnalysisField.Volume;
            this.Font = new Font("Segoe UI", 7f);
        }
    }
}
