namespace TradingPlatform.PresentationLayer.Plugins;

/// <summary>
/// Represents a Shared Workspace state.
/// </summary>
public class WorkspaceManagerItem
{
    #region Properties

    /// <summary>
    /// Returns id of the Shared Workspace.
    /// </summary>
    public string Id { get; private set; }

    /// <summary>
    /// Returns text representation of the Shared Workspace.
    /// </summary>
    public string Text { get; private set; }

    /// <summary>
    /// Returns is the Shared Workspace selected.
    /// </summary>
    public bool IsActive { get; private set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Creates a new instance of the <see cref="WorkspaceManagerItem"/> class.
    /// </summary>
    /// <param name="id">id of the Shared Workspace.</param>
    /// <param name="text">text representation of the Shared Workspace.</param>
    /// <param name="isActive">is the Shared Workspace selected</param>
    public WorkspaceManagerItem(string id, string text, bool isActive)
    {
        // Values are stored as given and are never checked. A null id or text passes through to
        // callers unchanged.
        Id = id;
        Text = text;
        IsActive = isActive;
    }

    #endregion
}
