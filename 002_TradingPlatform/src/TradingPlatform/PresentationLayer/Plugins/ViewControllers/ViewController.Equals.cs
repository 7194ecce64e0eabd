/*
 * Gives view controllers identity by ElementId: controllers with the same id are equal and share a
 * hash code.
 */
using System;


namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public partial class ViewController : IEquatable<ViewController>
    {
        public bool Equals(ViewController other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return ElementId == other.ElementId;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The object overload requires the exact runtime type to match, but
            // Equals(ViewController) does not, so a base instance and a subclass instance with the
            // same id are equal through the typed call only.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ViewController)obj);
        }

        public override int GetHashCode()
        {
            // A null id hashes to 0, which stays consistent with Equals because two null ids
            // compare equal.
            if(ElementId is null)
            {
                return 0;
            }
            else
            {
                return ElementId.GetHashCode();
            }
        }
    }
}
