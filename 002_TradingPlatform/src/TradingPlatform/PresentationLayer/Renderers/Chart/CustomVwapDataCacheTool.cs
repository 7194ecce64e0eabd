/*
 * Backs a custom VWAP chart drawing. It holds the VWAP renderer settings, a VWAP provider, a mode
 * and a left/right date range. The Settings getter merges the base tool items with selected
 * VWAPSettings items, a mode selector, two date pickers, and the deviation and MPD items. The
 * setter reads the mode and dates back and passes the whole list to both the base tool and
 * VWAPSettings. RequiredSettingsChanged fires when a mode or date was changed manually, and it
 * also relays VWAPSettings' own OnRequiredSettingsChanged, which Dispose unhooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder;
using 걼;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

internal class CustomVwapDataCacheTool : DataCacheTool
{
	private VwapRendererSettings vwapSettings;

	private VWAPIndicators.VwapProvider vwapDataCache;

	private CustomVWAPMode mode;

	private DateTime leftRange;

	private DateTime rightRange;

	public override DrawingType Type => DrawingType.VWAP;

	internal event Action RequiredSettingsChanged;

	internal VwapRendererSettings VWAPSettings
	{
		get
		{
			return vwapSettings;
		}
		private set
		{
			vwapSettings = value;
		}
	}

	internal VWAPIndicators.VwapProvider VwapDataCache
	{
		get
		{
			return vwapDataCache;
		}
		private set
		{
			vwapDataCache = value;
		}
	}

	public override int MaxPointsCount => 1;

	public override int MinPointsCount => 1;

	public CustomVWAPMode Mode
	{
		get
		{
			return mode;
		}
		// Choosing Anchored resets RightRange to the current UTC time each time, so a right date set
		// earlier is overwritten.
		set
		{
			mode = value;
			if (value == CustomVWAPMode.Anchored)
			{
				RightRange = Core.Instance.TimeUtils.DateTimeUtcNow;
			}
		}
	}

	public bool IsAnchored => Mode == CustomVWAPMode.Anchored;

	public DateTime LeftRange
	{
		get
		{
			return leftRange;
		}
		set
		{
			leftRange = value;
		}
	}

	public DateTime RightRange
	{
		get
		{
			return rightRange;
		}
		set
		{
			rightRange = value;
		}
	}

	public override bool SupportGlobalAvailability => false;

	public CustomVwapDataCacheTool()
	{
		// Set through the property, so RightRange starts at the current UTC time as it does on any
		// later switch to Anchored.
		Mode = CustomVWAPMode.Anchored;
		VWAPSettings = new VwapRendererSettings
		{
			ShowForwardExtension = false
		};
		VwapDataCache = new VWAPIndicators.VwapProvider();
		// The line width comes from the VWAP line style, and the tool's Pen object is handed to
		// VWAPSettings as the VWAP pen.
		Width = VWAPSettings.VwapLineStyle.Width;
		VWAPSettings.plVWAP = Pen;
		// Relays VWAPSettings' own change notifications through this tool's
		// RequiredSettingsChanged event.
		VWAPSettings.OnRequiredSettingsChanged += RaiseRequiredSettingsChanged;
		InitPoints(2);
	}

	public override IList<SettingItem> Settings
	{
		get
		{
			IList<SettingItem> settings = base.Settings;
			// Only the items found by name are appended from VWAPSettings; a name that is absent
			// is skipped.
			SettingItem itemByName = VWAPSettings.Settings.GetItemByName(j.ll.걼걈());
			if (itemByName != null)
			{
				settings.Add(itemByName);
			}
			SettingItem itemByName2 = VWAPSettings.Settings.GetItemByName(j.ll.겱걵());
			if (itemByName2 != null)
			{
				settings.Add(itemByName2);
			}
			// Adjusts two base items in place, retitling one and making the other user-visible;
			// either is skipped if not found.
			SettingItem itemByName3 = settings.GetItemByName(j.ll.걤걹());
			if (itemByName3 != null)
			{
				itemByName3.Text = loc._(j.ll.겱겈(), null, "Chart");
			}
			SettingItem itemByName4 = settings.GetItemByName(j.ll.걤견());
			if (itemByName4 != null)
			{
				itemByName4.VisibilityMode = VisibilityMode.ByUser;
			}
			// The selector's current value is Mode cast to int, and its options carry the ints 0
			// and 1.
			settings.Add(new SettingItemSelectorLocalized(j.ll.걉걗(), new SelectItem(string.Empty, (int)Mode), new List<SelectItem>()
			{
				new SelectItem(j.ll.걉겭(), 0),
				new SelectItem(j.ll.걤걟(), 1)
			}, 50)
			{
				Text = loc._(j.ll.걉갽(), null, "Chart")
			});
			settings.Add(new SettingItemDateTime(j.ll.걉겎(), LeftRange, 50)
			{
				Text = loc._(j.ll.걉겁(), null, "Chart"),
				ApplyingType = SettingItemApplyingType.Manual,
				Format = DatePickerFormat.DateTime
			});
			// The right date stays hidden unless the mode selector holds value 1.
			settings.Add(new SettingItemDateTime(j.ll.걉겏(), RightRange, 50)
			{
				Text = loc._(j.ll.걉겤(), null, "Chart"),
				Format = DatePickerFormat.DateTime,
				ApplyingType = SettingItemApplyingType.Manual,
				Relation = new SettingItemRelationVisibility(j.ll.걉걗(), new SelectItem(j.ll.걁(), 1))
			});
			settings.AddRange(VWAPSettings.GetVwapStandardDeviationsSettingsItem());
			settings.AddRange(VWAPSettings.GetMPDSettingsItem());
			return settings;
		}
		set
		{
			// Set if any applied mode or date item was flagged as changed manually.
			bool changedManually = false;
			SettingsHolder settingsHolder = new SettingsHolder(value);
			// Runs before the mode selector, so a selector value that differs from Anchored
			// overrides this.
			if (settingsHolder.TryGetValue(j.ll.걉걦(), out var value2) && value2.Value is bool anchored && anchored)
			{
				Mode = CustomVWAPMode.Anchored;
			}
			// Mode is reassigned only when it differs, so reapplying Anchored does not reset
			// RightRange to now.
			if (settingsHolder.TryGetValue(j.ll.걉걗(), out value2) && value2.Value is SelectItem { Value: var value3 } && (CustomVWAPMode)(int)value3 != Mode)
			{
				if (value2.WasChangedManually)
				{
					changedManually = true;
				}
				Mode = (CustomVWAPMode)(int)value3;
			}
			if (settingsHolder.TryGetValue(j.ll.걉겎(), out value2) && value2.Value is DateTime { } dateTime && dateTime != LeftRange)
			{
				LeftRange = dateTime;
				if (value2.WasChangedManually)
				{
					changedManually = true;
				}
			}
			// Applied after the mode, so a right date in the list replaces the current time
			// written when Anchored was chosen above.
			if (settingsHolder.TryGetValue(j.ll.걉겏(), out value2) && value2.Value is DateTime { } dateTime2 && dateTime2 != RightRange)
			{
				RightRange = dateTime2;
				if (value2.WasChangedManually)
				{
					changedManually = true;
				}
			}
			// Both receive the full list, so the VWAP items appended by the getter reach
			// VWAPSettings.
			base.Settings = value;
			VWAPSettings.Settings = value;
			// Global availability is not supported (SupportGlobalAvailability is false), so an
			// incoming Global value drops to None.
			if (Availability == DrawingAvailability.Global)
			{
				Availability = DrawingAvailability.None;
			}
			if (changedManually)
			{
				RaiseRequiredSettingsChanged();
			}
		}
	}

	public override IList<SettingItem> DefaultSetting
	{
		get
		{
			// Drops both date items, so restoring defaults leaves the chosen range as it is; a
			// missing key is ignored by Remove.
			Dictionary<string, SettingItem> obj = new SettingsHolder(base.DefaultSetting);
			obj.Remove(j.ll.걉겎());
			obj.Remove(j.ll.걉겏());
			return obj.Values.ToList();
		}
	}

	public override void Dispose()
	{
		VWAPSettings.OnRequiredSettingsChanged -= RaiseRequiredSettingsChanged;
		VWAPSettings?.Dispose();
		VwapDataCache?.Dispose();
	}

	private void RaiseRequiredSettingsChanged()
	{
		// A local copy keeps the check and the call on the same delegate, even if a handler is
		// removed in between.
		Action action = RequiredSettingsChanged;
		if (action != null)
		{
			DelegateExtensions.InvokeSafely(action);
		}
	}
}
