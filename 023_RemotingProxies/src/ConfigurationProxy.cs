/*
 * Forwards every IConfiguration call and the GllConfigurationChanged event to a wrapped instance.
 * It also gives the proxy itself a remoting lease whose initial time, renew-on-call time and
 * sponsorship timeout are all 30 seconds. The constructor creates and configures that lease before
 * the object is marshaled, because lease settings can only be changed while a lease is still in
 * its initial state. InitializeLifetimeService then hands out that same lease. Event subscribers
 * are held in a delegate field updated by compare-and-swap.
 */
using System.Runtime.Remoting.Lifetime;
using System.Collections.Generic;
using System.Threading;
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace RemotingProxies;

public class ConfigurationProxy : System.MarshalByRefObject,
    IConfiguration
{
    private readonly IConfiguration configuration;

    private GllConfigurationChangedEvent gllConfigurationChanged;

    /// <summary>
    /// One value drives all three lease settings; for example, a call arriving with 5 seconds of
    /// lease left pushes the remaining time back up to 30 seconds.
    /// </summary>
    private readonly System.TimeSpan leaseTime =
            System.TimeSpan.FromSeconds(30);

    private readonly ILease lease;

    public ConfigurationProxy(IConfiguration reference)
    {
        this.lease =
            (ILease)GetLifetimeService();

        // If no lease is available yet, one is created. The field is still null at this point, so
        // the override below falls through to the base implementation and returns a fresh lease.
        if (lease == null)
            lease = (ILease)InitializeLifetimeService();

        lease.RenewOnCallTime =
            this.leaseTime;

        lease.SponsorshipTimeout =
            this.leaseTime;

        lease.InitialLeaseTime =
            this.leaseTime;

        this.configuration = reference;

        // The configuration reference is stored and subscribed only after the lease is set up; a
        // null reference makes this line throw, so the proxy is never built.
        this.configuration.GllConfigurationChanged +=
            new GllConfigurationChangedEvent(this.OnGllConfigurationChanged);
    }

    /// <summary>
    /// Marshaling takes the lease from here, so the proxy crosses with the one set up in the
    /// constructor instead of a fresh default one.
    /// </summary>
    public override object InitializeLifetimeService()
    {
        return this.lease ?? base.InitializeLifetimeService();
    }

    private
    void OnGllConfigurationChanged(object sender, GllConfigurationChangedEventArgs e)
    {
        // Sender and arguments from the wrapped event are passed on unchanged.
        GllConfigurationChangedEvent handler = this.gllConfigurationChanged;

        if (handler != null)
            handler(sender, e);
    }

    public List<TableRow> CreateReportTable()
    {
        return this.configuration.CreateReportTable();
    }

    public byte[] GetConfiguration()
    {
        return this.configuration.GetConfiguration();
    }

    public bool GetGllConfiguration(out byte[] data, out int number)
    {
        // Both out values come straight from the wrapped call; the proxy neither checks nor alters
        // them.
        return this.configuration.GetGllConfiguration(out data, out number);
    }

    public
    bool GetGllConfigurationChanged(bool flag)
    {
        return this.configuration.GetGllConfigurationChanged(flag);
    }

    public string GetGllFileName()
    {
        return this.configuration.GetGllFileName();
    }

    public event GllConfigurationChangedEvent GllConfigurationChanged
    {
        add
        {
            GllConfigurationChangedEvent current =
                this.gllConfigurationChanged;

            GllConfigurationChangedEvent previous;

            do
            {
                previous = current;

                GllConfigurationChangedEvent combined =
                    (GllConfigurationChangedEvent)
                    System.Delegate.Combine(previous, value);

                // If another subscriber was added or removed between the read and this exchange,
                // the values differ and the combine is retried on the newer list.
                current = System.Threading.Interlocked.CompareExchange(
                    ref this.gllConfigurationChanged,
                    combined,
                    previous);
            } while (current != previous);
        }

        remove
        {
            GllConfigurationChangedEvent current =
                this.gllConfigurationChanged;

            GllConfigurationChangedEvent previous;

            do
            {
                previous = current;

                GllConfigurationChangedEvent reduced =
                    (GllConfigurationChangedEvent)
                    System.Delegate.Remove(previous, value);

                current = System.Threading.Interlocked.CompareExchange(
                    ref this.gllConfigurationChanged,
                    reduced,
                    previous);
            } while (current != previous);
        }
    }

    public void SetAirProperties(
        double value1,
        double value2,
        double value3,
        double value4)
    {
        this.configuration.SetAirProperties(
            value1,
            value2,
            value3,
            value4);
    }

    public void SetConfiguration(byte[] configurationData)
    {
        this.configuration.SetConfiguration(
            configurationData);
    }

    public void SetUnitOfLength(double factor, string unitName)
    {
        this.configuration.SetUnitOfLength(
            factor,
            unitName);
    }
}
