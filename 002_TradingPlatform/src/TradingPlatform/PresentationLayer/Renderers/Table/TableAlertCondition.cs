/*
 * A column-based alert condition that stores two column indexes and two offsets on top of the base
 * type and value. These are saved and loaded as four extra integer settings after the base ones.
 * Clone builds its copy through the full constructor, which also reparses the value.
 */
using System.Collections.Generic;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class TableAlertCondition : ConditionBase
    {
        /// <summary>
        /// Only the parameterless constructor assigns an ID, taking the next value of a shared
        /// counter atomically, so the first one gets 1; instances made by the full constructor,
        /// clones included, keep ID 0.
        /// </summary>
        private int __id;
        private static int _counter;

        public int ID
        {
            get { return __id; }
            private set { __id = value; }
        }

        public int ColumnIndex = -1;
        public int Offset;
        public int Column2Index = -1;
        public int Offset2;

        public TableAlertCondition()
        {
            // Replaces the -1 field default, so a new condition targets column 0 while
            // Column2Index stays -1; UpdateValues is not called here.
            this.ColumnIndex = 0;
            this.type = TableConditionType.Equals;
            this.ConditionObject.value = TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.DefaultText();
            ID = Interlocked.Increment(ref _counter);
        }

        public TableAlertCondition(int ColumnIndex, TableConditionType Type, string Value, int offset, int column2Index, int offset2)
        {
            this.ColumnIndex = ColumnIndex;
            this.Column2Index = column2Index;
            this.Offset = offset;
            this.Offset2 = offset2;
            this.type = Type;
            this.ConditionObject.value = Value;
            this.ConditionObject.UpdateValues();
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                // The base getter builds a new list on each call, so appending to it changes no
                // stored state.
                IList<SettingItem> res = base.Settings;
                res.Add(new SettingItemInteger(TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.ColumnIndexKey(), this.ColumnIndex));
                res.Add(new SettingItemInteger(TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.OffsetKey(), this.Offset));
                res.Add(new SettingItemInteger(TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.Column2IndexKey(), Column2Index));
                res.Add(new SettingItemInteger(TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.Offset2Key(), Offset2));
                return res;
            }
            set
            {
                // The base settings load first, setting the type, value and parsed forms; each of
                // the four extra settings must hold a boxed int for the casts below.
                base.Settings = value;
                SettingsHolder holder = new(value);
                this.ColumnIndex = (int)holder[TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.ColumnIndexKey()].Value;
                this.Offset = (int)holder[TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.OffsetKey()].Value;
                this.Column2Index = (int)holder[TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.Column2IndexKey()].Value;
                this.Offset2 = (int)holder[TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.Offset2Key()].Value;
            }
        }

        public override object Clone()
        {
            return new TableAlertCondition(this.ColumnIndex, this.type, this.ConditionObject.value, this.Offset, this.Column2Index, this.Offset2);
        }
    }
}
