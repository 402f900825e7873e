/*
 * Identifies a subscription by a random Guid and runs an unsubscribe callback when disposed.
 * Equality and hashing use only the Guid, so tokens can serve as dictionary keys. Dispose clears
 * the callback after it runs, so later Dispose calls do nothing.
 */
using System;

namespace GallaNix.Events
{
    public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid _token;
        /// <summary>
        /// Not readonly, so Dispose can clear it after use.
        /// </summary>
        private Action<SubscriptionToken> _unsubscribeAction;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
        {
            _unsubscribeAction = unsubscribeAction;
            _token = Guid.NewGuid();
        }

        public bool Equals(SubscriptionToken other)
        {
            if (other == null)
            {
                return false;
            }

            // object.Equals boxes both Guids and compares their values.
            return object.Equals(_token, other._token);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // A non-token object becomes null through "as" and compares unequal.
            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return _token.GetHashCode();
        }

        public virtual void Dispose()
        {
            if (_unsubscribeAction != null)
            {
                // The callback receives this token. If the callback throws, the field stays set
                // and a later Dispose calls it again.
                _unsubscribeAction(this);
                _unsubscribeAction = null;
            }

            GC.SuppressFinalize(this);
        }
    }
}
