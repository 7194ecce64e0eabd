// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// It names presentation-layer types, so it is compiled with the presentation layer (see the README's Stand-ins section).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// What the alert editor of a table edits: the alert's name, id and switches, its groups of
    /// conditions on the table's columns, and its actions.
    /// </summary>
    public class AlertData : IXElementSerialization
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public bool IsColoringAlert { get; set; }

        public bool NeedConfirmTrading { get; set; }

        public bool FilterAlert { get; set; }

        public bool SearchAlert { get; set; }

        /// <summary>Set when the alert is to be deleted from its table.</summary>
        public bool ToRemove { get; set; }

        /// <summary>The plugin that runs the alert's commands.</summary>
        public object CommandSender { get; set; }

        /// <summary>The table's columns the conditions may use.</summary>
        public List<ColumnBaseInformation> Columns { get; set; } = new List<ColumnBaseInformation>();

        /// <summary>The table's rows by key, for condition values picked from the table.</summary>
        public Hashtable TableDictionary { get; set; }

        public List<ConditionGroup> Groups { get; set; } = new List<ConditionGroup>();

        public List<ActionWrapper> Actions { get; set; } = new List<ActionWrapper>();

        /// <summary>
        /// The alert's name, id, switches, conditions, columns and actions; a condition's columns are
        /// written as the places of the columns of their keys in Columns (the table hands its
        /// conditions' columns and its Columns as objects of their own).
        /// </summary>
        public XElement ToXElement()
        {
            var element = new XElement(nameof(AlertData),
                new XElement(nameof(this.ID), this.ID),
                new XElement(nameof(this.Name), this.Name),
                new XElement(nameof(this.Enabled), this.Enabled),
                new XElement(nameof(this.IsColoringAlert), this.IsColoringAlert),
                new XElement(nameof(this.NeedConfirmTrading), this.NeedConfirmTrading),
                new XElement(nameof(this.FilterAlert), this.FilterAlert),
                new XElement(nameof(this.SearchAlert), this.SearchAlert));
            var groups = new XElement(nameof(this.Groups));
            foreach (var group in this.Groups)
            {
                var items = new XElement(nameof(ConditionGroup));
                foreach (var item in group.ConditionItems)
                {
                    var condition = new XElement(nameof(ConditionItem),
                        new XAttribute(nameof(item.Column), this.Columns.FindIndex(c => c.Name == item.Column?.Name)),
                        new XAttribute(nameof(item.Column2), item.Column2 == null ? -1 : this.Columns.FindIndex(c => c.Name == item.Column2.Name)),
                        new XAttribute(nameof(item.Column1Offset), item.Column1Offset),
                        new XAttribute(nameof(item.Column2Offset), item.Column2Offset),
                        new XAttribute(nameof(item.ConditionType), item.ConditionType));
                    if (item.ConditionValue != null)
                        condition.Add(new XAttribute("ValueType", item.ConditionValue.GetType().FullName),
                            new XAttribute(nameof(item.ConditionValue), Convert.ToString(item.ConditionValue, CultureInfo.InvariantCulture)));
                    items.Add(condition);
                }
                groups.Add(items);
            }
            element.Add(groups);
            element.Add(new XElement(nameof(this.Columns), this.Columns.Select(c => new XElement("Column",
                new XAttribute(nameof(c.Name), c.Name ?? string.Empty), new XAttribute(nameof(c.Type), c.Type),
                new XAttribute(nameof(c.HeaderText), c.HeaderText ?? string.Empty), new XAttribute(nameof(c.IsCustom), c.IsCustom)))));
            element.Add(new XElement(nameof(this.Actions), this.Actions.Select(a => new XElement("Action", a.Items.Select(i => i.ToXElement())))));
            return element;
        }

        /// <summary>
        /// Reads what ToXElement wrote (directly or inside another element); condition columns are
        /// taken from the columns read (or, where none were written, this alert's Columns) by place.
        /// </summary>
        public void FromXElement(XElement element, DeserializationInfo info)
        {
            var data = element?.Name == nameof(AlertData) ? element : element?.Element(nameof(AlertData));
            if (data == null)
                return;
            this.ID = (string)data.Element(nameof(this.ID));
            this.Name = (string)data.Element(nameof(this.Name));
            this.Enabled = (bool?)data.Element(nameof(this.Enabled)) ?? false;
            this.IsColoringAlert = (bool?)data.Element(nameof(this.IsColoringAlert)) ?? false;
            this.NeedConfirmTrading = (bool?)data.Element(nameof(this.NeedConfirmTrading)) ?? false;
            this.FilterAlert = (bool?)data.Element(nameof(this.FilterAlert)) ?? false;
            this.SearchAlert = (bool?)data.Element(nameof(this.SearchAlert)) ?? false;
            this.Columns = data.Element(nameof(this.Columns))?.Elements("Column").Select(c => new ColumnBaseInformation((string)c.Attribute("Name"),
                (TableBaseType)Enum.Parse(typeof(TableBaseType), (string)c.Attribute("Type")), (string)c.Attribute("HeaderText"), (bool)c.Attribute("IsCustom"))).ToList()
                ?? this.Columns;
            this.Actions = data.Element(nameof(this.Actions))?.Elements("Action")
                .Select(a => new ActionWrapper { Items = a.Elements().Select(info?.Fabric ?? SettingItem.DesserrializationFabric).OfType<SettingItem>().ToList() }).ToList()
                ?? new List<ActionWrapper>();
            this.Groups = data.Element(nameof(this.Groups))?.Elements(nameof(ConditionGroup))
                .Select(g => new ConditionGroup { ConditionItems = g.Elements(nameof(ConditionItem)).Select(this.ReadCondition).ToList() })
                .ToList() ?? new List<ConditionGroup>();
        }

        private ConditionItem ReadCondition(XElement condition)
        {
            ColumnBaseInformation ColumnAt(int index) => index >= 0 && index < this.Columns.Count ? this.Columns[index] : null;
            object value = null;
            var valueType = Type.GetType((string)condition.Attribute("ValueType") ?? string.Empty, false);
            var text = (string)condition.Attribute(nameof(ConditionItem.ConditionValue));
            if (valueType != null && text != null)
                value = valueType == typeof(string) ? text : Convert.ChangeType(text, valueType, CultureInfo.InvariantCulture);
            return new ConditionItem
            {
                Column = ColumnAt((int)condition.Attribute(nameof(ConditionItem.Column))),
                Column2 = ColumnAt((int)condition.Attribute(nameof(ConditionItem.Column2))),
                Column1Offset = (int)condition.Attribute(nameof(ConditionItem.Column1Offset)),
                Column2Offset = (int)condition.Attribute(nameof(ConditionItem.Column2Offset)),
                ConditionType = (TableConditionType)Enum.Parse(typeof(TableConditionType), (string)condition.Attribute(nameof(ConditionItem.ConditionType))),
                ConditionValue = value,
            };
        }
    }
}
