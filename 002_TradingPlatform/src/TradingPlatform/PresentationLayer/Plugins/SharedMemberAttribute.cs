/*
 * Tags a property or method for SharedMembersContainer, stored under Key or, when Key is null,
 * under the member's own name.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins;
public class SharedMemberAttribute : Attribute
{
    public string Key { get; private set; }

    public SharedMemberAttribute() : this(null) { }

    public SharedMemberAttribute(string key)
    {
        Key = key;
    }


}
