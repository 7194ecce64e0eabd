/*
 * Shows the selected account's name and its connection's name in three elements of the bound HTML.
 * A combo click opens the "account_lookup" plugin with a position, the current account,
 * ConnectionId and OnSelect as its close callback. An account picked there arrives through
 * OnSelect, which raises a flag before assigning SelectedAccount. The setter then re-renders,
 * raises the value change and broadcasts ApplicationCommandSetLastSelectedAccount only because the
 * flag was set. Assignments from data binding do not broadcast. Changes to the privacy settings
 * re-render the texts until Dispose unsubscribes.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public sealed class AccountLookupViewController : LookupViewController
{
    #region Fields

    private Account _selectedAccount;
    private string _connectionId;

    /// <summary>
    /// Set only by OnSelect and cleared once the setter has sent the command.
    /// </summary>
    private bool _sendApplicationCommand;

    /// <summary>
    /// With the default element id "account_lookup", this is "account_lookup_connection_name".
    /// </summary>
    private readonly string _connectionCaptionId;

    #endregion

    #region Bindable properties

    /// <summary>
    /// Currently selected account.
    /// </summary>
    [Bindable("account")]
    public Account SelectedAccount
    {
        get => _selectedAccount;
        set
        {
            // When SetValue returns false the setter stops, so no re-render, change event or
            // command follows.
            if (!SetValue(ref _selectedAccount, value, customPropertyName: "selected_account"))
                return;

            PopulateValue();
            OnValueChanged();

            if (_sendApplicationCommand)
            {
                Application.Instance.SendCommand(new ApplicationCommandSetLastSelectedAccount { Account = SelectedAccount });
                _sendApplicationCommand = false;
            }
        }
    }

    /// <summary>
    /// Account selection limitation by connection.
    /// </summary>
    [Bindable("connectionId")]
    public string ConnectionId
    {
        get => _connectionId;
        // Only passed to the lookup popup; PopulateValue does not use it.
        set => SetValue(ref _connectionId, value, customPropertyName: "connectionId");
    }

    #endregion

    #region Constructors

    public AccountLookupViewController(IHtmlBindable bindedObject, string elementId = "account_lookup") : base(bindedObject, elementId)
    {
        _connectionCaptionId = ElementId + "_connection_name";
        // Paired with the unsubscription in Dispose, so the application does not keep this
        // controller referenced through the event.
        Application.Instance.PrivacySettings.ParametersChanged += PrivacySettingsOnParametersChanged;
    }

    #endregion

    #region Public methods

    public override void Dispose()
    {
        Application.Instance.PrivacySettings.ParametersChanged -= PrivacySettingsOnParametersChanged;
        base.Dispose();
    }

    #endregion

    #region Protected methods

    protected override void OnPopulate()
    {
        base.OnPopulate();

        PopulateValue();
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        BindedObject.UpdateHtml(comboId, HtmlAction.SetTooltip, loc._("Account"));
    }

    protected override void OnComboClicked(string elementId, object args)
    {
        // A disabled control opens no popup.
        if (!Enabled)
            return;

        // Places the popup 8 to the left of the control at its bottom edge, so bounds with X 100
        // and Bottom 40 give (92, 40).
        var bounds = Bounds;
        var parameters = new PluginParameters()
            .Add("position", new Point(bounds.X - 8, bounds.Bottom))
            .Add("on_close", (Action<Account>)OnSelect)
            .Add("account", SelectedAccount)
            .Add("connectionId", ConnectionId);

        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
        {
            Name = "account_lookup",
            Parameters = parameters
        });
    }

    #endregion

    #region Private methods

    private void PrivacySettingsOnParametersChanged()
    {
        PopulateValue();
    }

    /// <summary>
    /// A null account, or an account whose connection is not found, leaves empty strings, which
    /// clears the elements.
    /// </summary>
    private void PopulateValue()
    {
        var value = string.Empty;
        var connectionName = string.Empty;
        var account = SelectedAccount;
        if (account != null)
        {
            value = account.Name;
            var connection = Core.Instance.Connections[account.ConnectionId];

            if (connection != null)
                connectionName = connection.Name;
        }

        // With account names hidden, the name is replaced by the processed form and the connection
        // caption is blanked, since it could identify the account.
        if (Application.Instance.PrivacySettings.HideAccountName)
        {
            value = Application.Instance.PrivacySettings.ProcessAccountName(value);
            connectionName = string.Empty;
        }

        BindedObject.UpdateHtml(ValueId, HtmlAction.SetValueString, value);
        BindedObject.UpdateHtml(valueTextId, HtmlAction.SetInnerHtml, value);
        BindedObject.UpdateHtml(_connectionCaptionId, HtmlAction.SetInnerHtml, connectionName);
    }

    /// <summary>
    /// The flag must be set before the assignment, because the setter reads it.
    /// </summary>
    private void OnSelect(Account account)
    {
        _sendApplicationCommand = true;
        SelectedAccount = account;
    }

    #endregion
}
