/*
 * Holds a table's alerts and runs them against one object at a time. CheckAlerts calls Check on
 * every enabled, correct alert and applies each fired alert's after-execute rule. It then removes
 * the alerts marked for removal and runs the actions the checks queued, in order. IsFilterRole
 * tells whether any enabled filter alert exists, and ClearCache passes the call to each alert. The
 * Settings property saves only coloring or filter alerts that are not search alerts. Loading
 * settings clears the list, rebuilds each alert through the factory given to the constructor, then
 * calls CreateNewSearchAlert.
 */
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class AlertBaseCollection : ICustomizable
    {
        private readonly CreateNewAlertHandler _createNewAlert;
        public CreateNewAlertHandler CreateNewSearchAlert;
        public List<AlertBase> alerts;

        public AlertBase this[int index]
        {
            get => alerts[index];
            set => alerts[index] = value;
        }

        public int Count => alerts.Count;

        public AlertBaseCollection(CreateNewAlertHandler createNewAlert)
        {
            alerts = new List<AlertBase>();
            _createNewAlert = createNewAlert;
        }

        public void CheckAlerts(object obj, IColumnDefinitionProvider columnDefinitionProvider)
        {
            List<RunActionHandler> actions = new();
            List<AlertBase> removeAlerts = new();
            for (int i = 0; i < alerts.Count; i++)
            {
                var alert = alerts[i];
                // Check runs for every enabled, correct alert, coloring and filter alerts
                // included, so the actions they queue still run; only the after-execute handling
                // below is skipped for them.
                if (alert.Enabled && alert.CorrectAlert && alert.Check(obj, actions, columnDefinitionProvider) && !alert.IsColoringAlert && !alert.FilterAlert)
                {
                    switch (alert.ExecuteState)
                    {
                        case AfterExecuteType.Stop:
                            alert.Enabled = false;
                            break;
                        case AfterExecuteType.Remove:
                            removeAlerts.Add(alert);
                            break;
                        case AfterExecuteType.RunAnotherAlert:
                            // Enables the first alert whose Name equals AssignedAlert, or logs
                            // when none matches; the firing alert is disabled either way.
                            AlertBase tempAlert = alerts.FirstOrDefault(a => a.Name == alert.AssignedAlert);
                            if (tempAlert != null)
                            {
                                tempAlert.Enabled = true;
                            }
                            else
                            {
                                Core.Instance.Loggers.Log(TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.AssignedAlertNotFound(), LoggingLevel.Verbose);
                            }
                            alert.Enabled = false;
                            break;
                    }
                }
            }
            // Removal waits until the loop ends, because removing inside it would shift the
            // indexes and skip the next alert.
            foreach (AlertBase alert in removeAlerts)
            {
                alerts.Remove(alert);
            }
            // Queued actions run only after all checks and removals, in the order the alerts added
            // them.
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i](obj);
            }
        }

        public bool IsFilterRole()
        {
            foreach (AlertBase alert in alerts)
            {
                // An empty list, or one whose filter alerts are all disabled, gives false.
                if (alert.FilterAlert && alert.Enabled)
                    return true;
            }

            return false;
        }

        public void ClearCache()
        {
            for (int i = 0; i < alerts.Count; i++)
            {
                alerts[i].ClearCache();
            }
        }

        #region ICustomizable

        public IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> rez = new List<SettingItem>();
                for (int i = 0; i < alerts.Count; i++)
                {
                    if (alerts[i].IsColoringAlert || alerts[i].FilterAlert)
                    {
                        if (!alerts[i].SearchAlert)
                            rez.Add(new SettingItemGroup(alerts[i].Name, alerts[i].Settings));
                    }
                }
                return rez;
            }
            set
            {
                alerts.Clear();
                // Each item must be a SettingItemGroup whose Value is a settings list, because the
                // foreach cast throws otherwise.
                foreach (SettingItemGroup holder in value)
                {
                    var settings = (IList<SettingItem>)holder.Value;
                    {
                        AlertBase alert = _createNewAlert();
                        alert.Settings = settings;
                        alerts.Add(alert);
                    }
                }
                CreateNewSearchAlert?.Invoke();
            }
        }

        #endregion
    }
}
