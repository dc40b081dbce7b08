using System;
using System.Security.Permissions;
using System.Runtime.Remoting.Lifetime;

namespace RemotingProxies
{
    /// <summary>
    /// This class is a remote lease sponsor: It must be registered with a remote MarshalByRefObject's lease. When the sponsoring time period expires, the remote object gets cleard up by the .NET remoting GC.
    /// This process is started by calling this object's <see cref="ReleaseOwner()"/> method.
    /// </summary>
    /// <seealso cref="System.MarshalByRefObject" />
    /// <seealso cref="System.Runtime.Remoting.Lifetime.ISponsor" />
    /// <remarks>
    /// This class needs a reference to the sponsored remote object in order to be able to re-register with it being requested to do so (see <see cref="Renewal(ILease)"/>.)
    /// However: The reference is a <em>weak</em> reference, so that it does not prevent the remote object from being garbage collected. Otherwise things were a mess with <see cref="ReleaseOwner()"/> never being called i.e. never clearing up the sponsored object.
    /// Therefore: A sponsored object MUST ensure it is not garbage collected on its own, typically by establishing a reference to it from some other object.
    /// </remarks>
    public class LeaseSponsor : MarshalByRefObject, ISponsor
    {
        private WeakReference owner;
        private Action<LeaseSponsor> expired;
        private readonly TimeSpan renewalTime = TimeSpan.FromSeconds(30.0d);

        public LeaseSponsor(MarshalByRefObject remoteObject, object ownerObject)
        {
            // Only a weak reference is held, so this sponsor never keeps the owner alive; the
            // owner must be referenced elsewhere.
            this.owner = new WeakReference(ownerObject);
            ILease lease = (ILease)remoteObject.GetLifetimeService();
            // A lease may not exist yet, in which case the object's lifetime service is set up
            // here before registering.
            if (lease == null)
            {
                lease = (ILease)remoteObject.InitializeLifetimeService();
            }
            lease.Register(this);
            // Gives the sponsored object an initial 30 seconds, after which the lease asks Renewal
            // whether to extend it.
            lease.Renew(renewalTime);
            lease = (ILease)this.GetLifetimeService();
            if (lease == null)
            {
                lease = (ILease)this.InitializeLifetimeService();
            }
            // The sponsor itself gets a very long lease so it stays reachable while it keeps
            // answering renewal requests for the remote object.
            lease.Renew(TimeSpan.FromDays(10000));
        }

        public event Action<LeaseSponsor> Expired
        {
            add
            {
                Action<LeaseSponsor> previous;
                Action<LeaseSponsor> current = this.expired;
                // Lock-free add: the combined delegate is stored only if no other thread changed
                // the field meanwhile; otherwise the loop retries with the newer value.
                do
                {
                    previous = current;
                    Action<LeaseSponsor> combined = (Action<LeaseSponsor>)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.expired, combined, previous);
                } while (current != previous);
            }
            remove
            {
                Action<LeaseSponsor> previous;
                Action<LeaseSponsor> current = this.expired;
                // Same compare-and-swap retry as in add, using Delegate.Remove instead.
                do
                {
                    previous = current;
                    Action<LeaseSponsor> combined = (Action<LeaseSponsor>)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.expired, combined, previous);
                } while (current != previous);
            }
        }

        public void ReleaseOwner()
        {
            // Dropping the target makes the next Renewal call see no owner, which ends sponsorship
            // and raises Expired.
            this.owner = new WeakReference(null);
        }

        /// <summary>
        /// Renewals the specified lease.
        /// </summary>
        /// <param name="lease">The lease.</param>
        /// <returns>
        /// The amount of <see cref="TimeSpan"/> by which to extend <paramref name="lease"/>.
        /// </returns>
        [SecurityPermission(SecurityAction.LinkDemand, Infrastructure = true)]
        public TimeSpan Renewal(ILease lease)
        {
            // if we're dead, nuke the lease.
            if (this.owner.Target == null)
            {
                try
                {
                    // Failures while unregistering are ignored, so Expired is still raised and the
                    // lease still ends.
                    lease.Unregister(this);
                }
                catch { }
                ILease ownLease = (ILease)GetLifetimeService();
                if (ownLease != null)
                {
                    // Extends this sponsor's own lease by 30 seconds so it stays reachable while
                    // the Expired handlers run.
                    ownLease.Renew(renewalTime);
                }
                this.OnExpired();
                // Zero means no extension, so the sponsored lease is allowed to expire.
                return TimeSpan.Zero;
            }
            else
            {
                // otherwise, just return the default lease
                return this.renewalTime;
            }

        }

        private void OnExpired()
        {
            // The delegate is copied to a local first so an unsubscribe on another thread between
            // the check and the call cannot cause a null call.
            Action<LeaseSponsor> handler = this.expired;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}
