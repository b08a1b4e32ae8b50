/*
 * Creates a separate AppDomain whose private probing folder is picked from a version number, then
 * hands back service objects created inside it. The constructor builds the domain and fills a map
 * from each service interface to a "Type,Assembly" string. GetService looks the interface up,
 * splits that string with TypeName and creates the type in the child domain. The manager can also
 * sponsor the lease of one remoted object, renewing it until disposal. Dispose removes the
 * sponsorship and unloads the domain, and every object created there goes with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using ConfigurationManager.Business.Cymevia.Common.Services;

namespace ConfigurationManager.Business.Cymevia.Common.DependencyManagement
{
    public class DependencyManager : IDisposable, ISponsor
    {
        #region Constructors
        public DependencyManager(Version version)
        {
            // SetupAppDomain runs before the dictionary exists and needs only _lockObject, which
            // its field initializer creates before the constructor body runs.
            _appDomain = SetupAppDomain(version);
            _serviceDictionary = new Dictionary<Type, string>();
            // The set of services is fixed here; Dictionary.Add throws ArgumentException if the
            // same interface is registered twice.
            RegisterServices();
        }

        ~DependencyManager()
        {
            // The finalizer path only marks the instance disposed; the lease and the domain are
            // touched only by an explicit Dispose().
            Dispose(false);
        }
        #endregion Constructors

        #region IDisposable Implementation
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Implementation

        #region ISponsor Implementation
        public TimeSpan Renewal(ILease lease)
        {
            // The lifetime service calls this when the sponsored lease is about to expire;
            // RenewOnCallTime extends it, and TimeSpan.Zero after disposal lets it lapse.
            if (_disposed)
                return TimeSpan.Zero;
            else
                return LifetimeServices.RenewOnCallTime;
        }
        #endregion ISponsor Implementation

        #region Public Methods
        public T GetService<T>()
        {
            lock (_lockObject)
            {
                // An interface that RegisterServices did not add throws KeyNotFoundException here.
                var typeName = new TypeName(_serviceDictionary[typeof(T)]);
                // Each call creates a new instance in the child domain; for a MarshalByRefObject
                // type the caller receives a proxy, so the work runs in that domain and resolves
                // assemblies from its probing path.
                return (T)_appDomain.CreateInstanceAndUnwrap(typeName.AssemblyName.FullName, typeName.Name);
            }
        }

        public void Sponsor(MarshalByRefObject sponsorObject)
        {
            // Only one object is remembered, so a second call replaces the first and Dispose
            // unregisters only from the last one's lease.
            _sponsoredObject = sponsorObject;
            var lease = RemotingServices.GetLifetimeService(sponsorObject) as ILease;
            // An object without an ILease lease is stored but nothing is registered.
            if (lease != null)
                lease.Register(this);
        }
        #endregion Public Methods

        #region Private Methods
        private void RegisterServices()
        {
            // Each value is a "Type,Assembly" pair that TypeName splits at its last comma.
            _serviceDictionary.Add(typeof(IDatabaseAccess), "ConfigurationManager.Business.Cymevia.Services.DatabaseAccess,ConfigurationManager.Business.Cymevia");
            _serviceDictionary.Add(typeof(IInstallerAccess), "ConfigurationManager.Business.Cymevia.Services.InstallerAccess,ConfigurationManager.Business.Cymevia");
            _serviceDictionary.Add(typeof(IProductInfoAccess), "ConfigurationManager.Business.Cymevia.Services.ProductInfoAccess,ConfigurationManager.Business.Cymevia");
            _serviceDictionary.Add(typeof(ISchedulerAccess), 
                "ConfigurationManager.Business.Cymevia.Services.SchedulerAccess,ConfigurationManager.Business.Cymevia");
            _serviceDictionary.Add(typeof(IUserAccess),
                "ConfigurationManager.Business.Cymevia.Services.UserAccess,ConfigurationManager.Business.Cymevia");
        }

        private AppDomain SetupAppDomain(Version version)
        {
            lock (_lockObject)
            {
                AppDomain parentDomain = AppDomain.CurrentDomain;
                string currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // GetDirectoryName can return null, for example for a root path, and the
                // Path.Combine calls below would then throw.
                if (currentDirectory == null) throw new ApplicationException("Could not determine execution location");

                // The version folders sit under this assembly's own directory, which can differ
                // from the parent's BaseDirectory used as ApplicationBase.
                var childDomainSetup = new AppDomainSetup
                {
                    ApplicationBase = parentDomain.BaseDirectory,
                    PrivateBinPath = Path.Combine(currentDirectory, "CYMEVIA.v8.2")
                };

                // Matching is exact on every component: "8.1.0" does not equal "8.1". Anything
                // unmatched, including null, uses CYMEVIA.v8.2.
                if (version != null && version.CompareTo(Version.Parse("8.1")) == 0)
                    childDomainSetup.PrivateBinPath = Path.Combine(currentDirectory, "CYMEVIA.v8.1");

                // At most one of these tests can match a given version, so their order does not
                // matter; for example 6.0.1 maps to CYMEVIA.v7.2.2.
                if (version != null && (version.CompareTo(Version.Parse("6.0.1")) == 0 || version.CompareTo(Version.Parse("7.2.2")) == 0))
                    childDomainSetup.PrivateBinPath = Path.Combine(currentDirectory, "CYMEVIA.v7.2.2");

                return AppDomain.CreateDomain("RuntimeDomain", null, childDomainSetup);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                // Unregistering before the unload stops the lease from calling Renewal on a
                // disposed sponsor.
                if (_sponsoredObject != null)
                {
                    var lease = RemotingServices.GetLifetimeService(_sponsoredObject) as ILease;
                    if (lease != null)
                        lease.Unregister(this);
                }
                // Unloading ends every object in the domain, so proxies from GetService stop
                // working.
                AppDomain.Unload(_appDomain);
            }
            // The flag is also set on the finalizer path, so any later call returns at the first
            // check.
            _disposed = true;
        }
        #endregion Private Methods

        #region Private Fields
        private bool _disposed;
        private readonly object _lockObject = new object();
        private MarshalByRefObject _sponsoredObject;
        private readonly AppDomain _appDomain;
        private readonly Dictionary<Type,string> _serviceDictionary;
        #endregion Private Fields
    }
}
