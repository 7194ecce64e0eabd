namespace 걼
{
    /// <summary>
    /// State of one unit (day, month, hour...) of a date/time mask: holding a valid value, cleared,
    /// or holding a value that is not a valid date or time. Member names are as the view
    /// controllers write them.
    /// </summary>
    internal enum 걼겠
    {
        /// <summary>Holds a valid value (the state a unit starts in).</summary>
        게겭 = 0,
        /// <summary>Cleared by the user.</summary>
        Enpty = 1,
        /// <summary>Holds a value that is not valid.</summary>
        Uncorrect = 2
    }
}
