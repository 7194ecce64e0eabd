/*
 * Shows one favorite connection as an HTML entry and keeps its CSS state classes, name and ping
 * text in step with the core connection list. OnInitialize subscribes to five
 * Core.Instance.Connections events, and Dispose unsubscribes the same five. OnPopulate finds the
 * live Connection by ConnectionInfo.ConnectionId and paints the name and state; the state update
 * also refreshes the ping text. Clicks and context-menu picks never act on the connection here;
 * they raise ConnectionClicked, ConnectionRequested or FavoriteStatusUpdated for the owner to
 * handle. The one exception is a flag set from the menu, which makes this controller remove the
 * connection from the core list on its next Disconnected state.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    using System.Text;
    using TradingPlatform.BusinessLayer;

    /// <summary>
    /// Provides controller that displays, manages and updates information about favorite connection
    /// </summary>
    public class FavoriteConnectionViewController : TemplateViewController
    {
        #region Constants

        /// <summary>
        /// Passed to the base constructor as its template key; the per-entry element ids are all
        /// built from ElementId instead.
        /// </summary>
        private const string _ConnectionKey = "connection";

        private const string _NameKey = "name";
        private const string _PingContainerKey = "ping_container";
        private const string _PingValueKey = "ping_value";

        /// <summary>
        /// CSS class names for the state element. Each state update first strips all five, then
        /// adds the ones for the current state, so a stale class never survives a change.
        /// </summary>
        private const string _DisconnectedKey = "disconnected";
        private const string _ActiveKey = "active";
        private const string _WarningKey = "warning";
        private const string _ConnectingKey = "connecting";
        private const string _ErrorKey = "error";

        #endregion Constants

        #region Private Properties

        /// <summary>
        /// Set in OnPopulate and by ConnectionAdded, and cleared by ConnectionRemoved. Every reader
        /// uses ?. so a null value simply means no live connection.
        /// </summary>
        private Connection _connection;
        /// <summary>
        /// Last text written to the ping container. OnPingUpdated compares against it, so repeated
        /// pings that yield the same text cause no HTML write.
        /// </summary>
        private string _latestPingString;

        #endregion Private Properties

        #region Public Properties

        public ConnectionInfo ConnectionInfo { get; private set; }

        #endregion Public Properties

        #region Public Events

        public event Action<ConnectionInfo> ConnectionClicked;
        public event Action<ConnectionInfo> ConnectionRequested;
        public event Action FavoriteStatusUpdated;

        #endregion Public Events

        #region Private Fields

        /// <summary>
        /// Set by the menu action when the state is Connecting or Connected. The state-change
        /// handler consumes it on the next Disconnected state: it removes the connection once and
        /// then resets the flag.
        /// </summary>
        private bool _mustRemoveConnectionOnError = false;

        #endregion Private Fields

        #region Private Fields

        /// <summary>
        /// The element that carries the state classes, as opposed to ElementId; for example,
        /// ElementId "c1" gives "c1_element".
        /// </summary>
        private readonly string _connectionElementId;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Only stores the info here; the live Connection is resolved later in OnPopulate.
        /// </summary>
        public FavoriteConnectionViewController(IHtmlBindable bindedObject, ConnectionInfo connectionInfo)
            : base(bindedObject, _ConnectionKey)
        {
            ConnectionInfo = connectionInfo;
            _connectionElementId = ElementId + "_element";
        }

        #endregion Constructors

        #region Protected Methods

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // events
            Core.Instance.Connections.ConnectionAdded += LocalConnections_ConnectionAdded;
            // These handlers receive events for every connection, not just this one, and the core
            // keeps a reference to this controller until Dispose detaches them.
            Core.Instance.Connections.ConnectionRemoved += LocalConnections_ConnectionRemoved;
            Core.Instance.Connections.ConnectionStateChanged += LocalConnections_ConnectionStateChanged;
            Core.Instance.Connections.PingUpdated += LocalConnections_PingUpdated;
            Core.Instance.Connections.ConnectionInfoRenamed += LocalConnections_ConnectionInfoRenamed;
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // Clears "disconnected" from the outer element; from here on the state classes go on
            // _connectionElementId.
            BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveClass, _DisconnectedKey);

            _connection = Core.Instance.Connections[ConnectionInfo.ConnectionId];

            // The name is painted first. The state update then also sets the ping text, so both
            // are filled at populate time.
            OnNameUpdated();
            OnConnectionStateUpdated();
        }

        protected override void SubscribeEvents()
        {
            BindedObject.AddEventHandler(ElementId, HtmlEvent.Contextmenu, ConnectionContextMenu_Clicked, true);
            BindedObject.AddEventHandler(ElementId, HtmlEvent.Click, Connection_Clicked, true);
        }

        #endregion Protected Methods

        #region Private Methods

        private void OpenConnectionContextmenu()
        {
            // The label follows the state: "Disconnect" is offered while connected or
            // connecting, "Connect" otherwise. Whatever the label, the item only raises
            // ConnectionRequested.
            string actionText = (ConnectionInfo.ConnectionState == ConnectionState.Connected || ConnectionInfo.ConnectionState == ConnectionState.Connecting)
                ? loc._("Disconnect")
                : loc._("Connect");

            // Two items: a connect/disconnect action and "Unset as favorite". The menu's own
            // Position is passed as the plugin position parameter.
            var contextMenu = new NativeContextMenu()
            {
                MenuType = ContextMenuType.Text,
                Items = new()
                {
                    new NativeMenuItem()
                    {
                        Text = actionText,
                        Action = ContextMenuConnect_Clicked
                    }
                }
            };
            contextMenu.Items.Add(new NativeMenuItem()
            {
                Text = loc._("Unset as favorite"),
                Action = ContextMenuUnsetFavorite_Clicked,
            });

            // open context menu
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = PluginKeys.NativeContextMenuView,
                Parameters = new PluginParameters(
                    PluginParameterKeys.NativeContextmenu, contextMenu)
                    .Add(ApplicationCommandOpenPlugin.ParameterKeyPosition, contextMenu.Position)
            });
        }

        /// <summary>
        /// The state is checked after ConnectionRequested has run. Example: a connected entry whose
        /// handler starts disconnecting still reads Connecting or Connected here, so the flag is
        /// set and the later Disconnected event removes the connection.
        /// </summary>
        private void ContextMenuConnect_Clicked(NativeMenuItem item)
        {
            ConnectionRequested?.Invoke(ConnectionInfo);

            if (ConnectionInfo.ConnectionState == ConnectionState.Connecting || ConnectionInfo.ConnectionState == ConnectionState.Connected)
            {
                _mustRemoveConnectionOnError = true;
            }
        }

        /// <summary>
        /// Changes the shared ConnectionInfo and tells the owner. This controller does not remove
        /// its own element; Remove exists for the caller to use.
        /// </summary>
        private void ContextMenuUnsetFavorite_Clicked(NativeMenuItem item)
        {
            ConnectionInfo.IsFavourite = false;
            FavoriteStatusUpdated?.Invoke();
        }

        /// <summary>
        /// Must mirror SubscribeEvents with the same element ids and callbacks, or the handlers
        /// stay attached.
        /// </summary>
        protected override void UnsubscribeEvents()
        {
            BindedObject.RemoveEventHandler(ElementId, HtmlEvent.Contextmenu, ConnectionContextMenu_Clicked);
            BindedObject.RemoveEventHandler(ElementId, HtmlEvent.Click, Connection_Clicked);
        }

        #endregion Private Methods

        #region Event Handlers

        private void ConnectionContextMenu_Clicked(string elementId, object val)
        {
            OpenConnectionContextmenu();
        }

        private void Connection_Clicked(string elementId, object val)
        {
            ConnectionClicked?.Invoke(ConnectionInfo);
        }

        /// <summary>
        /// Builds the status text from ConnectionInfo state. Example: ping 42.7 ms and RTT 80.2 ms
        /// give "Ping: 42 ms / RTT: 80 ms " (the int cast truncates, and there is a trailing
        /// space).
        /// </summary>
        private void OnPingUpdated(ConnectionStateChangedEventArgs args = default)
        {
            string pingString;
            switch (ConnectionInfo.ConnectionState)
            {
                case ConnectionState.Connected:
                    var pingTime = _connection?.PingTime;
                    var roundTripTime = _connection?.RoundTripTime;
                    object displaySetting = Application.Instance.Settings.GetSettingValue(SettingKeys.OnlyDisplayNetworkTimeout);
                    // A true OnlyDisplayNetworkTimeout setting, or having neither timing, shows
                    // plain "Connected". A missing or non-bool setting counts as false.
                    if ((displaySetting is bool boolean && boolean) || (!pingTime.HasValue && !roundTripTime.HasValue))
                    {
                        pingString = loc._("Connected");
                    }
                    else
                    {
                        var str = new StringBuilder();
                        if (pingTime.HasValue)
                            str.Append($"Ping: {(int)pingTime.Value.TotalMilliseconds} {loc._("ms")}");

                        if (pingTime.HasValue &&
                            roundTripTime.HasValue)
                            str.Append(" / ");

                        if (roundTripTime.HasValue)
                            str.Append($"RTT: {(int)roundTripTime.Value.TotalMilliseconds} {loc._("ms")} ");

                        pingString = str.ToString();
                    }
                    break;
                case ConnectionState.Connecting:
                    pingString = loc._("Connecting");
                    break;
                default:
                    // Covers every state that is not Connected or Connecting. If the connection's
                    // last result was Error, it reads "Closed with error"; with no live
                    // connection, it reads "Disconnected".
                    bool wasNotSuccessfullyClosed = _connection?.LastConnectionResult?.State == ConnectionState.Error;
                    pingString = wasNotSuccessfullyClosed ? loc._("Closed with error") : loc._("Disconnected");
                    break;
            }

            // Skips the DOM write when the text is unchanged, which matters because PingUpdated
            // fires for all entries.
            if (pingString != _latestPingString)
            {
                _latestPingString = pingString;
                BindedObject.UpdateHtml(ElementId + "_ping_state_container", HtmlAction.SetInnerHtml, pingString);
            }
        }

        private void LocalConnections_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs args)
        {
            // Filters the shared event down to this entry's connection id.
            if (sender is Connection connection && connection.Id == ConnectionInfo.ConnectionId)
            {
                // skip switching from "Error" to "Disconnected"
                if (args.NewState == ConnectionState.Disconnected &&
                    args.PreviousState == ConnectionState.Error)
                {
                    // Returning early keeps the error class and "Closed with error" text on
                    // screen. It also skips the removal check for this transition, so a pending
                    // flag waits for a later Disconnected event.
                    return;
                }

                OnConnectionStateUpdated(args);

                // Reads the connection's current State, not args.NewState.
                if (_mustRemoveConnectionOnError && connection.State == ConnectionState.Disconnected)
                {
                    // remove connection
                    Core.Instance.Connections.RemoveConnection(connection);
                    // Reset so that removal happens only once per menu request.
                    _mustRemoveConnectionOnError = false;
                }
            }
        }

        /// <summary>
        /// Strips all five state classes, then adds the ones matching
        /// ConnectionInfo.ConnectionState and refreshes the ping text. If ConnectionInfo is null,
        /// it returns after stripping, leaving no state class and no ping update.
        /// </summary>
        private void OnConnectionStateUpdated(ConnectionStateChangedEventArgs args = default)
        {
            BindedObject.UpdateHtml(_connectionElementId, HtmlAction.RemoveClass, _DisconnectedKey);
            BindedObject.UpdateHtml(_connectionElementId, HtmlAction.RemoveClass, _ActiveKey);
            BindedObject.UpdateHtml(_connectionElementId, HtmlAction.RemoveClass, _ConnectingKey);
            BindedObject.UpdateHtml(_connectionElementId, HtmlAction.RemoveClass, _WarningKey);
            BindedObject.UpdateHtml(_connectionElementId, HtmlAction.RemoveClass, _ErrorKey);

            if (ConnectionInfo is null) return;

            switch (ConnectionInfo.ConnectionState)
            {
                case ConnectionState.Connected:
                    {
                        // The Connected state gets the "active" class here. The CSS is keyed
                        // to these class names, so renaming one means changing the markup too.
                        BindedObject.UpdateHtml(_connectionElementId, HtmlAction.AddClass, _ActiveKey);
                        // Connected is the only state that removes "connecting" from the "_inner"
                        // element; every other path adds it. The bulk removal above does not touch
                        // "_inner".
                        BindedObject.UpdateHtml(ElementId + "_inner", HtmlAction.RemoveClass, _ConnectingKey);
                        break;
                    }
                case ConnectionState.Connecting:
                    {
                        BindedObject.UpdateHtml(_connectionElementId, HtmlAction.AddClass, _ConnectingKey);
                        // Connecting gets both "connecting" and "warning" on the state element.
                        BindedObject.UpdateHtml(_connectionElementId, HtmlAction.AddClass, _WarningKey);
                        BindedObject.UpdateHtml(ElementId + "_inner", HtmlAction.AddClass, _ConnectingKey);
                        break;
                    }
                case ConnectionState.Disconnecting:
                    {
                        // While disconnecting, the entry keeps "active" but its inner part shows
                        // "connecting".
                        BindedObject.UpdateHtml(_connectionElementId, HtmlAction.AddClass, _ActiveKey);
                        BindedObject.UpdateHtml(ElementId + "_inner", HtmlAction.AddClass, _ConnectingKey);
                        break;
                    }
                case ConnectionState.Error:
                    {
                        OnDisconnectedWithError();
                        break;
                    }
                default:
                    {
                        // When args say the previous state was Error, no class is added, so the
                        // element stays unstyled after the bulk removal. With null args (populate,
                        // removal), the last connection result decides between the error and
                        // disconnected looks.
                        if (args is null || args.PreviousState != ConnectionState.Error)
                        {
                            bool wasNotSuccessfullyClosed =
                            _connection?.LastConnectionResult?.State == ConnectionState.Error;

                            if (wasNotSuccessfullyClosed)
                                OnDisconnectedWithError();
                            else
                            {
                                BindedObject.UpdateHtml(_connectionElementId, HtmlAction.AddClass, _DisconnectedKey);
                                BindedObject.UpdateHtml(ElementId + "_inner", HtmlAction.AddClass, _ConnectingKey);
                            }
                        }
                        break;
                    }

            }
            // Passes the same args through, so the ping text always follows a state repaint.
            OnPingUpdated(args);

        }

        public void Remove()
        {
            // Removes the whole outer element, not just its state classes.
            BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement, string.Empty);
        }

        public override void Dispose()
        {
            // Detaches exactly the five handlers added in OnInitialize, before base disposal.
            Core.Instance.Connections.ConnectionAdded -= LocalConnections_ConnectionAdded;
            Core.Instance.Connections.ConnectionRemoved -= LocalConnections_ConnectionRemoved;
            Core.Instance.Connections.ConnectionStateChanged -= LocalConnections_ConnectionStateChanged;
            Core.Instance.Connections.PingUpdated -= LocalConnections_PingUpdated;
            Core.Instance.Connections.ConnectionInfoRenamed -= LocalConnections_ConnectionInfoRenamed;

            base.Dispose();
        }

        /// <summary>
        /// Rebinds the live connection when one with this id appears, but does not repaint; the
        /// next state or ping event does that.
        /// </summary>
        private void LocalConnections_ConnectionAdded(Connection obj)
        {
            if (ConnectionInfo.ConnectionId == obj.Id)
            {
                _connection = obj;
            }
        }

        private void LocalConnections_ConnectionRemoved(Connection obj)
        {
            if (ConnectionInfo.ConnectionId == obj.Id)
            {
                // Clears the connection, then repaints. With _connection null, the
                // LastConnectionResult checks read false, so the default state shows the plain
                // disconnected look.
                _connection = null;
                OnConnectionStateUpdated();
            }
        }

        /// <summary>
        /// This event carries no connection id, so every entry recomputes its text; the cache check
        /// in OnPingUpdated absorbs the unchanged ones.
        /// </summary>
        private void LocalConnections_PingUpdated()
        {
            OnPingUpdated();
        }

        private void LocalConnections_ConnectionInfoRenamed(ConnectionInfo obj)
        {
            // Repaints on any rename; the renamed info is not compared with this entry's
            // ConnectionInfo.
            OnNameUpdated();
        }

        private void OnNameUpdated()
        {
            BindedObject.UpdateHtml(ElementId + "_name", HtmlAction.SetInnerHtml, ConnectionInfo.Name);
        }

        /// <summary>
        /// Used both by the Error state and by a non-connected state whose last result was Error,
        /// so both look the same.
        /// </summary>
        private void OnDisconnectedWithError()
        {
            BindedObject.UpdateHtml(_connectionElementId, HtmlAction.AddClass, _ErrorKey);
            BindedObject.UpdateHtml(ElementId + "_inner", HtmlAction.AddClass, _ConnectingKey);
        }

        #endregion Event Handlers
    }
}
