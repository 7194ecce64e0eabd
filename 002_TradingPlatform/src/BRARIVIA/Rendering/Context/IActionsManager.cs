namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// Trading actions a group column starts from the ladder.
    /// </summary>
    internal interface IActionsManager
    {
        /// <summary>
        /// Closes what the user holds at the price (a right click on a row).
        /// </summary>
        void Close(double price);
    }
}
