// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        internal ConnectionStateChangedEventArgs(ConnectionState previousState, ConnectionState newState)
        {
            this.PreviousState = previousState;
            this.NewState = newState;
        }

        public ConnectionState PreviousState { get; }

        public ConnectionState NewState { get; }
    }
}
