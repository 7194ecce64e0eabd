/*
 * Describes a plugin entry: names, group, title and localized title, a favorite flag, a sort index
 * and optional custom properties. Entries compare to one another through IComparable.
 */
using System;
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Plugins;

public interface IPluginInfoBase : IComparable<IPluginInfoBase>
{
    string Name { get; set; }

    PluginGroup Group { get; set; }

    string ShortName { get; set; }

    string Title { get; set; }

    bool IsFavorite { get; set; }

    int SortIndex { get; set; }

    string LocalizedTitle { get; }

    Dictionary<string, object>? CustomProperties { get; set; }
}
