// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Core.Instance.CustomSessions: the session sets to choose from, by id.</summary>
    public class CustomSessionsManager : IEnumerable<CustomSessionsContainer>
    {
        private readonly List<CustomSessionsContainer> containers = new List<CustomSessionsContainer> { DefaultSessionsContainer.Instance };

        public CustomSessionsContainer this[string id] => this.containers.FirstOrDefault(c => c.Id == id);

        /// <summary>Raised when a session set is added, changed or removed.</summary>
        public event EventHandler<CustomSessionEventArgs> Updated;

        /// <summary>Which session set each symbol uses.</summary>
        public CustomSessionAssignments Assignments { get; } = new CustomSessionAssignments();

        public IEnumerator<CustomSessionsContainer> GetEnumerator() => this.containers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public class CustomSessionAssignments
    {
        /// <summary>Raised when a symbol is given another session set.</summary>
        public event EventHandler<CustomSessionEventArgs> Updated;
    }
}
