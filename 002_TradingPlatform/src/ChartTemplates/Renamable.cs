using System.Collections.Generic;

namespace ChartTemplates
{
    /// <summary>
    /// What the rename dialog edits: the name, whether it may be left empty, and the names it may
    /// not take (those of the other templates).
    /// </summary>
    public class Renamable : IRenamable
    {
        public string Name { get; set; }

        public bool AllowEmptyName { get; set; }

        public IList<string> ExcludeNames { get; set; } = new List<string>();

        /// <summary>
        /// Whether the name can be taken: not empty (unless allowed) and not one of the excluded.
        /// </summary>
        public bool IsValid(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return this.AllowEmptyName;
            foreach (var excluded in this.ExcludeNames)
            {
                if (string.Equals(excluded, name.Trim(), System.StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }
    }
}
