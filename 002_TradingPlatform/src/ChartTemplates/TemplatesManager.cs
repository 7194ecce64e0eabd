/*
 * Keeps chart object templates in memory, grouped first by a string key and then by template name,
 * and mirrors each change to the application's settings store. A subclass supplies the group keys
 * in LoadTemplates, which StartLoading runs on a background task, and LoadGroup fills one group at
 * a time from storage. Add, rename and remove update the dictionaries at once, then write to
 * storage on a separate task. A notification under NotificationHeader appears only when that write
 * succeeds. Save and rename go through plugin dialogs whose callbacks feed into AddTemplate or
 * ReplaceTemplate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace ChartTemplates
{
    internal abstract class TemplatesManager
    {
        /// <summary>
        /// Caps how many stored items LoadGroup reads per group and is passed to the save dialog.
        /// It is set to 10 in the constructor and has only a private setter.
        /// </summary>
        public int MaxTemplatesCount
        {
            get => maxTemplatesCount;
            private set => maxTemplatesCount = value;
        }

        protected virtual string NotificationHeader => string.Empty;

        /// <summary>
        /// Supplies the token for the current background load; ResetCancellation cancels it and
        /// replaces it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Cleared when a load task begins, so later StartLoading calls without force return at
        /// once.
        /// </summary>
        private bool needsLoading;

        /// <summary>
        /// Passed to the rename and save dialogs as the names to exclude.
        /// </summary>
        protected readonly List<string> excludedNames = new List<string>()
        {
            j.ll.걼검()
        };

        /// <summary>
        /// The outer key is the group and the inner key is the template name.
        /// </summary>
        protected readonly IDictionary<string, IDictionary<string, ChartObjectTemplate>> templates;

        protected TemplateType templateType;

        private int maxTemplatesCount;

        public TemplatesManager(TemplateType templateType)
        {
            templates = new Dictionary<string, IDictionary<string, ChartObjectTemplate>>();
            this.templateType = templateType;

            needsLoading = true;

            MaxTemplatesCount = 10;
        }

        protected abstract void LoadTemplates(CancellationToken token);

        /// <summary>
        /// Any running load is cancelled first. The same token also goes to StartNew, so a task
        /// cancelled before it starts never runs. Exceptions from LoadTemplates are logged at
        /// System level and do not escape the task.
        /// </summary>
        internal void StartLoading(bool force = false)
        {
            if (!needsLoading && !force)
                return;

            this.ResetCancellation();

            var cancellationToken = cancellationTokenSource.Token;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    needsLoading = false;

                    this.LoadTemplates(cancellationToken);
                }
                catch (Exception e)
                {
                    Core.Instance.Loggers.Log(e, j.ll.걺걝(), LoggingLevel.System, null);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Cancelling the old source stops an earlier load at its next token check.
        /// </summary>
        internal void ResetCancellation()
        {
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = new CancellationTokenSource();
        }

        protected void LoadGroup(string group, CancellationToken token)
        {
            // With no stored items, any existing group entry stays as it is. Otherwise the group
            // is rebuilt from scratch, which drops its earlier in-memory entries.
            var items = Application.Instance.Settings.GetTemplates(templateType, group);
            if (items.Count == 0)
                return;

            templates[group] = new Dictionary<string, ChartObjectTemplate>();
            var templatesCount = (byte)0;
            foreach (var item in items)
            {
                if (token.IsCancellationRequested)
                    return;

                // The counter advances for every item, even when Value is not a settings list.
                // With MaxTemplatesCount at 10 and 12 stored items, only the first 10 are
                // examined.
                if (templatesCount >= MaxTemplatesCount)
                    return;

                if (item.Value is IList<SettingItem> settings)
                {
                    templates[group][item.Name] = new ChartObjectTemplate(item.Name, group, settings);
                }

                templatesCount++;
            }
        }

        internal void AddTemplate(ChartObjectTemplate template)
        {
            // A new group gets a SortedDictionary, so its templates come back ordered by name. A
            // template whose name already exists in the group overwrites the old one.
            if (!templates.TryGetValue(template.Group, out IDictionary<string, ChartObjectTemplate> groupedTemplates))
            {
                groupedTemplates = templates[template.Group] = new SortedDictionary<string, ChartObjectTemplate>();
            }
            groupedTemplates[template.Name] = template;

            // The in-memory change comes first, so GetTemplates shows the template before storage
            // is written.
            Task.Factory.StartNew(() =>
            {
                if (Application.Instance.Settings.CreateTemplate(templateType, template.Group, template.Name, template.Settings))
                {
                    Application.Instance.Notifications.ShowNotification(NotificationHeader, j.ll.걺걃(), j.ll.걺겜(), NativeWindowDefaultPositionType.CenterScreenByCurrentMousePosition, null);
                }
            });
        }

        internal void ApplyTemplate(IChartObjectTemplate template, ICustomizable customizable)
        {
            if (template == null || customizable?.Settings == null)
                return;

            var settings = template.Settings;

            // Only settings whose names also appear in DefaultSetting are kept. For example, a
            // template holding A, B and C, applied to an object whose defaults hold A and C, sets
            // just A and C.
            if (customizable is ISetAsDefault setAsDefault)
            {
                var defSettings = new SettingsHolder(setAsDefault.DefaultSetting);
                var refSettings = new SettingsHolder(settings);
                foreach (var item in template.Settings)
                {
                    if (!defSettings.ContainsKey(item.Name))
                    {
                        refSettings.Remove(item.Name);
                    }
                }

                settings = refSettings.Values.ToArray();
            }

            customizable.Settings = settings;
        }

        internal void RenameTemplate(IChartObjectTemplate template)
        {
            // The dialog callback gets the edited name and calls ReplaceTemplate with the old
            // name, keeping the group and settings.
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = j.ll.겹(),
                Marker = GetHashCode().ToString(),
                Parameters = new PluginParameters(j.ll.걉(), new Renamable
                {
                    AllowEmptyName = false,
                    Name = template.Name,
                    ExcludeNames = excludedNames,
                })
                .Add(j.ll.겇(), loc._(j.ll.걼겶(), null, j.ll.걼겠()))
                .Add(j.ll.겛(), loc._(j.ll.걹(), null, j.ll.걼겠()))
                .Add(j.ll.걼겓(), new Action<IRenamable>(x =>
                {
                    this.ReplaceTemplate(template.Name, new ChartObjectTemplate(x.Name, template.Group, template.Settings));
                })),
            });
        }

        internal void RemoveTemplate(IChartObjectTemplate template)
        {
            // For an unknown group, nothing is removed, either in memory or in storage.
            if (!templates.TryGetValue(template.Group, out IDictionary<string, ChartObjectTemplate> templatesByGroup))
                return;

            templatesByGroup.Remove(template.Name);
            // Empty groups are dropped, so GetTemplates for that group then returns an empty
            // array.
            if (templatesByGroup.Count == 0)
            {
                templates.Remove(template.Group);
            }

            Task.Factory.StartNew(() =>
            {
                if (Application.Instance.Settings.RemoveTemplate(templateType, template.Group, template.Name))
                {
                    Application.Instance.Notifications.ShowNotification(NotificationHeader, j.ll.걺겪(), j.ll.걺겜(), NativeWindowDefaultPositionType.CenterScreenByCurrentMousePosition, null);
                }
            });
        }

        protected void SaveAsTemplate(string group, IList<SettingItem> settings)
        {
            // A group that already has templates opens a dialog given the existing names and
            // MaxTemplatesCount; both of its callbacks add a template under the chosen name. A
            // group with no templates opens the rename dialog, preset with a default name.
            if (templates.TryGetValue(group, out IDictionary<string, ChartObjectTemplate> templatesByGroup))
            {
                Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
                {
                    Name = j.ll.걼겢(),
                    Marker = GetHashCode().ToString(),
                    Parameters = new PluginParameters()
                    .Add(j.ll.겇(), loc._(j.ll.걼겶(), null, j.ll.걼겠()))
                    .Add(j.ll.걼걽(), templatesByGroup.Keys.ToList())
                    .Add(j.ll.걼걍(), MaxTemplatesCount)
                    .Add(j.ll.걼걆(), excludedNames)
                    .Add(j.ll.걼겉(), j.ll.걼겮())
                    .Add(j.ll.걼걶(), new Action<string>(x =>
                    {
                        this.AddTemplate(new ChartObjectTemplate(x, group, settings));
                    }))
                    .Add(j.ll.걼걚(), new Action<string>(x =>
                    {
                        this.AddTemplate(new ChartObjectTemplate(x, group, settings));
                    })),
                });
            }
            else
            {
                Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
                {
                    Name = j.ll.겹(),
                    Marker = GetHashCode().ToString(),
                    Parameters = new PluginParameters(j.ll.걉(), new Renamable()
                    {
                        AllowEmptyName = false,
                        Name = j.ll.걼겮(),
                        ExcludeNames = excludedNames,
                    })
                    .Add(j.ll.겇(), loc._(j.ll.걼겶(), null, j.ll.걼겠()))
                    .Add(j.ll.겛(), loc._(j.ll.걹(), null, j.ll.걼겠()))
                    .Add(j.ll.걼겓(), new Action<IRenamable>(x =>
                    {
                        this.AddTemplate(new ChartObjectTemplate(x.Name, group, settings));
                    })),
                });
            }
        }

        protected void SetAsDefault(string group, IList<SettingItem> settings)
        {
            // Only storage changes here; the in-memory dictionaries are left as they are.
            Task.Factory.StartNew(() =>
            {
                Application.Instance.Settings.SetSettingsAsDefault(templateType, group, settings);
                Application.Instance.Notifications.ShowNotification(NotificationHeader, j.ll.걺겯(), j.ll.걺겜(), NativeWindowDefaultPositionType.CenterScreenByCurrentMousePosition, null);
            });
        }

        protected void ReplaceTemplate(string oldName, ChartObjectTemplate template)
        {
            if (!templates.TryGetValue(template.Group, out IDictionary<string, ChartObjectTemplate> templatesByGroup))
                return;

            // When the new name equals the old one, the entry is removed and put back. In storage,
            // the old entry is removed before the new one is created.
            templatesByGroup.Remove(oldName);
            templatesByGroup[template.Name] = template;

            Task.Factory.StartNew(() =>
            {
                Application.Instance.Settings.RemoveTemplate(templateType, template.Group, oldName);
                if (Application.Instance.Settings.CreateTemplate(templateType, template.Group, template.Name, template.Settings))
                {
                    Application.Instance.Notifications.ShowNotification(NotificationHeader, j.ll.걺겐(), j.ll.걺겜(), NativeWindowDefaultPositionType.CenterScreenByCurrentMousePosition, null);
                }
            });
        }

        protected ChartObjectTemplate[] GetTemplates(string group)
        {
            // Each call returns a new array, so changing it leaves the group dictionary unchanged.
            if (!templates.TryGetValue(group, out IDictionary<string, ChartObjectTemplate> templatesByGroup))
            {
                return new ChartObjectTemplate[] { };
            }
            return templatesByGroup.Values.ToArray();
        }
    }
}
