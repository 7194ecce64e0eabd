/*
 * Models a table alert as a named, enableable set of condition groups plus a list of actions, with
 * flags for filtering, coloring and trade confirmation. Subclasses supply the concrete instance,
 * action and condition types through CreateInstance, CreateActionInstance and
 * CreateConditionInstance. Clone and the Settings setter call these to rebuild the lists. The
 * Settings getter flattens everything into nested SettingItem groups keyed by strings from j.ll,
 * and the setter reads the same layout back, so the two must change together.
 */
using System;
using System.Collections.Generic;

using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

using TradingPlatform.BusinessLayer;
using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{

	public abstract class AlertBase : ICloneable, ICustomizable, IUniqueID
	{
		private string uniqueId;

		private string name;

		/// <summary>
		/// Shared by every alert in the process and incremented atomically by each constructor, so
		/// concurrent constructors never get the same id: the first alert gets "1", the next "2".
		/// </summary>
		private static long lastUniqueId = 0L;

		public string UniqueId
		{
			get
			{
				return uniqueId;
			}
			set
			{
				uniqueId = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// Stores the HTML-encoded form, so "A&B" becomes "A&amp;B"; code that copies an
				// existing name writes the field directly so it is not encoded twice.
				name = WebUtility.HtmlEncode(value);
			}
		}

        public bool Enabled;

		public List<ConditionGroupBase> ConditionGroups;

		/// <summary>
		/// Each action is created with this alert passed in, and the Settings setter disposes the
		/// current actions before replacing them.
		/// </summary>
		public List<ActionBase> actions;

        public bool FilterAlert;

        public bool SearchAlert;

        public bool CorrectAlert;

		public bool IsColoringAlert;

		public bool NeedConfirmTrading;

		public string AssignedAlert;

		public AfterExecuteType ExecuteState;

		/// <summary>
		/// A new alert starts enabled, restarting after execution and requiring trade confirmation,
		/// with empty lists ready for Clone or the Settings setter to fill.
		/// </summary>
		public AlertBase()
		{

			UniqueId = Interlocked.Increment(ref lastUniqueId).ToString();
			Enabled = true;
			ExecuteState = AfterExecuteType.Restart;
			name = string.Empty;
			CorrectAlert = true;
			NeedConfirmTrading = true;
			ConditionGroups = new List<ConditionGroupBase>();
			actions = new List<ActionBase>();
		}

        /// <summary>
        /// Returns a blank instance of the concrete type, so a Clone keeps the subclass type.
        /// </summary>
        protected abstract AlertBase CreateInstance();
        


		/// <summary>
		/// The base version always returns false and adds nothing to actionsRun; subclasses supply
		/// the real test.
		/// </summary>
		public virtual bool Check(object obj, List<RunActionHandler> actionsRun, IColumnDefinitionProvider columnDefinitionProvider)
		{
			return false;
		}

        public abstract ActionBase CreateActionInstance(TableAlertActionCodes code, AlertBase alert);
        

		public virtual ConditionBase CreateConditionInstance()
		{
			return new ConditionBase();
		}


		public virtual object Clone()
		{
			AlertBase alertBase = this.CreateInstance();
			// Writes the field, not the property, because the stored value is already encoded.
			alertBase.name = name;
			alertBase.Enabled = Enabled;
			alertBase.FilterAlert = FilterAlert;
			alertBase.SearchAlert = SearchAlert;
			alertBase.IsColoringAlert = IsColoringAlert;
			alertBase.NeedConfirmTrading = NeedConfirmTrading;
			alertBase.ExecuteState = ExecuteState;
			alertBase.AssignedAlert = AssignedAlert;
			// Each condition is cloned into a new ConditionGroupBase, so the copy's groups are
			// separate list objects from this alert's.
			for (int i = 0; i < ConditionGroups.Count; i++)
			{
				ConditionGroupBase conditionGroupBase = new ConditionGroupBase();
				for (int j = 0; j < ConditionGroups[i].Conditions.Count; j++)
				{
					conditionGroupBase.Conditions.Add((ConditionBase)ConditionGroups[i].Conditions[j].Clone());
				}
				alertBase.ConditionGroups.Add(conditionGroupBase);
			}
			for (int k = 0; k < actions.Count; k++)
			{
				// Actions are cloned against the new alert, so the copies refer to it rather than
				// to this one.
				alertBase.actions.Add((ActionBase)actions[k].Clone(alertBase));
			}
			return alertBase;
		}

		public override string ToString()
		{
			// Appends one suffix from j.ll always, and a second one only while the alert is
			// disabled.
			return Name + global::j.ll.걪() + (Enabled ? string.Empty : global::j.ll.걭());
		}

		/// <summary>
		/// Flattens the groups in order and drops group boundaries: groups [a,b] and [c] give
		/// [a,b,c].
		/// </summary>
		public List<ConditionBase> GetConditionsPlain()
		{
			List<ConditionBase> list = new List<ConditionBase>();
			for (int i = 0; i < ConditionGroups.Count; i++)
			{
				for (int j = 0; j < ConditionGroups[i].Conditions.Count; j++)
				{
					list.Add(ConditionGroups[i].Conditions[j]);
				}
			}
			return list;
		}

		/// <summary>
		/// With and set to true, all conditions go into one group; otherwise each condition gets
		/// its own group. For [a,b,c], true gives one group of three and false gives three groups
		/// of one. An empty list gives one empty group for true and no groups for false.
		/// </summary>
		public void SetConditionsPlain(List<ConditionBase> conditions, bool and)
		{
			ConditionGroups.Clear();
			if (and)
			{
				ConditionGroupBase conditionGroupBase = new ConditionGroupBase();
				conditionGroupBase.Conditions.AddRange(conditions);
				ConditionGroups.Add(conditionGroupBase);
				return;
			}
			for (int i = 0; i < conditions.Count; i++)
			{
				ConditionGroupBase item = new ConditionGroupBase
				{
					Conditions = 
					{
						conditions[i]
					}
				};
				ConditionGroups.Add(item);
			}
		}

		[Browsable(false)]
		public IList<SettingItem> Settings
		{
			get
			{
				IList<SettingItem> list = new List<SettingItem>
				{
					new SettingItemString(global::j.ll.걹(), Name),
					new SettingItemBoolean(global::j.ll.겂(), FilterAlert),
					new SettingItemBoolean(global::j.ll.겺(), Enabled),
					new SettingItemBoolean(global::j.ll.게(), NeedConfirmTrading),
					new SettingItemBoolean(global::j.ll.걵(), IsColoringAlert),
					new SettingItemInteger(global::j.ll.겲(), (int)ExecuteState)
				};
				// AssignedAlert is written only when non-empty, and the setter reads it only when
				// present.
				if (!string.IsNullOrEmpty(AssignedAlert))
				{
					list.Add(new SettingItemString(global::j.ll.걾(), AssignedAlert));
				}
				IList<SettingItem> list2 = new List<SettingItem>();
				for (int i = 0; i < ConditionGroups.Count; i++)
				{
					IList<SettingItem> list3 = new List<SettingItem>();
					for (int j = 0; j < ConditionGroups[i].Conditions.Count; j++)
					{
						// Each condition's own settings become a group whose key has the group
						// index i appended.
						list3.Add(new SettingItemGroup(global::j.ll.걡() + i, (IList<SettingItem>)ConditionGroups[i].Conditions[j].Settings));
					}
					list2.Add(new SettingItemGroup(global::j.ll.걯(), list3));
				}
				list.Add(new SettingItemGroup(global::j.ll.겚(), list2));
				List<SettingItem> list4 = new List<SettingItem>();
				for (int k = 0; k < actions.Count; k++)
				{
					// Each action's settings carry its action code, which the setter uses to
					// recreate the right type.
					list4.Add(new SettingItemGroup(global::j.ll.겥() + k, (IList<SettingItem>)actions[k].Settings));
				}
				list.Add(new SettingItemGroup(global::j.ll.겗(), (IList<SettingItem>)list4));
				return list;
			}
			set
			{
				// Any exception, such as a missing or mistyped item, is logged and swallowed.
				// Fields assigned before the failure keep their new values.
				try
				{
					SettingsHolder settingsHolder = new SettingsHolder(value);
					// Name and Enabled are read unconditionally; the later flags are optional and
					// keep their current values when absent.
					name = settingsHolder[global::j.ll.걹()].Value.ToString();
					Enabled = (bool)settingsHolder[global::j.ll.겺()].Value;
					if (settingsHolder.TryGetValue(global::j.ll.겂(), out var value2))
					{
						FilterAlert = (bool)value2.Value;
					}
					if (settingsHolder.TryGetValue(global::j.ll.걵(), out var value3))
					{
						IsColoringAlert = (bool)value3.Value;
					}
					if (settingsHolder.TryGetValue(global::j.ll.게(), out var value4))
					{
						NeedConfirmTrading = (bool)value4.Value;
					}
					if (settingsHolder.TryGetValue(global::j.ll.겲(), out value4))
					{
						ExecuteState = (AfterExecuteType)value4.Value;
					}
					if (settingsHolder.TryGetValue(global::j.ll.걾(), out value4))
					{
						AssignedAlert = value4.Value.ToString();
					}
					ConditionGroups.Clear();
					foreach (SettingItemGroup item in (IList<SettingItem>)settingsHolder[global::j.ll.겚()].Value)
					{
						IList<SettingItem> list = (IList<SettingItem>)item.Value;
						ConditionGroupBase conditionGroupBase = new ConditionGroupBase();
						foreach (SettingItemGroup item2 in (IList<SettingItem>)list)
						{
							IList<SettingItem> list2 = (IList<SettingItem>)item2.Value;
							// CreateConditionInstance lets the subclass choose the condition type
							// before the condition's stored settings are applied.
							ConditionBase conditionBase = CreateConditionInstance();
							conditionBase.Settings = list2;
							conditionGroupBase.Conditions.Add(conditionBase);
						}
						ConditionGroups.Add(conditionGroupBase);
					}
					for (int i = 0; i < actions.Count; i++)
					{
						// The old actions are disposed, since they are replaced rather than
						// updated.
						actions[i].Dispose();
					}
					actions.Clear();
					foreach (SettingItemGroup item3 in (IList<SettingItem>)settingsHolder[global::j.ll.겗()].Value)
					{
						IList<SettingItem> list3 = (IList<SettingItem>)item3.Value;
						SettingsHolder settingsHolder2 = new SettingsHolder(list3);
						TableAlertActionCodes code = (TableAlertActionCodes)settingsHolder2[global::j.ll.겊()].Value;
						ActionBase actionBase = CreateActionInstance(code, this);
						actionBase.Settings = list3;
						actions.Add(actionBase);
					}
				}
				catch (System.Exception ex2)
				{
					Core.Instance.Loggers.Log(ex2);
				}
			}
        }


        public virtual void ClearCache()
        {
        }
    }

}
