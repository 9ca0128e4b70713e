// Stand-in for the app framework's shell (Ifs.Uma.Framework, .Framework.Parameters, .Profiles,
// .Security, .Services.Comm.TouchApps, .Services.Sync, Ifs.Cloud.Client), written from the
// project's calls: sessions as child containers, the try-me and activation starts, the app
// parameters and a sync service that uploads the queued transitions to the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ifs.Cloud.Client;
using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;
using Ifs.Uma.Database;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.Services.Comm.TouchApps;
using Ifs.Uma.Services.Sync;
using Ifs.Uma.UI.Services;
using Ifs.Uma.Framework.UI;
using Ifs.Uma.Utility;
using Prism.Events;

namespace Ifs.Uma.Framework
{
    public interface IDataContextProvider
    {
        IMetaModel GetMetaModel();
    }

    public interface IResolver
    {
        bool TryResolve<T>(out T instance);
    }

    public interface ITouchApp : IFailedTransitionHandler
    {
    }

    /// <summary>One session of the app: a child container of the container the app was given.</summary>
    public class TouchAppSession : IResolver
    {
        internal TouchAppSession(IUnityContainer container)
        {
            Container = container;
        }

        internal IUnityContainer Container { get; }

        public bool TryResolve<T>(out T instance)
        {
            if (Container.IsRegistered<T>())
            {
                instance = Container.Resolve<T>();
                return true;
            }
            instance = default(T);
            return false;
        }

        public T Resolve<T>() => Container.Resolve<T>();
    }

    /// <summary>Resolves from the current session, else from the container the app was given.</summary>
    public static class Resolver
    {
        internal static IUnityContainer Root { get; set; }

        internal static TouchAppSession Session { get; set; }

        public static T Resolve<T>()
        {
            if (TryResolve(out T instance)) return instance;
            throw new InvalidOperationException("Nothing is registered for " + typeof(T).Name);
        }

        public static bool TryResolve<T>(out T instance)
        {
            if (Session != null && Session.TryResolve(out instance)) return true;
            if (Root != null && Root.IsRegistered<T>())
            {
                instance = Root.Resolve<T>();
                return true;
            }
            instance = default(T);
            return false;
        }
    }

    public abstract class TouchApp
    {
        private readonly IUnityContainer _container;
        private readonly DatabaseController _db;
        private readonly ILogger _logger;
        private readonly ISettings _settings;

        protected TouchApp(IUnityContainer container, IDataContextProvider db, ILogger logger, ISettings appSettings)
        {
            _container = container;
            _db = (DatabaseController)db;
            _logger = logger;
            _settings = appSettings;
            Resolver.Root = container;
            if (appSettings != null) container.RegisterInstance<ISettings>(appSettings);
            _db.DataChanged += OnDataChanged;
        }

        public TouchAppsCommsBase Comms { get; private set; }

        public TouchAppSession CurrentSession { get; private set; }

        public virtual bool DisablePinCode => false;

        public virtual string RedirectUri => null;

        public bool TryResolve<T>(out T instance)
        {
            if (CurrentSession != null) return CurrentSession.TryResolve(out instance);
            instance = default(T);
            return false;
        }

        protected abstract TouchAppsCommsBase CreateTouchAppsComms(bool? devScaffold);

        protected virtual Task<string> GetDemoData() => Task.FromResult<string>(null);

        protected virtual void OnRegisterSessionDependencies(IUnityContainer sessionContainer)
        {
        }

        protected virtual void OnRegisterInitializedDependencies(IUnityContainer initializedContainer)
        {
        }

        protected virtual void OnSyncBeginsFailing(SyncService syncService)
        {
        }

        protected virtual void OnSyncEvent(SyncService syncService, SyncEventArgs e)
        {
        }

        internal void SyncBeginsFailing(SyncService syncService) => OnSyncBeginsFailing(syncService);

        internal void SyncEvent(SyncService syncService, SyncEventArgs e) => OnSyncEvent(syncService, e);

        /// <summary>Asks the session's sync service to sync now; nothing to do without one.</summary>
        public void RequestSync()
        {
            if (CurrentSession != null && CurrentSession.TryResolve(out SyncService syncService))
                syncService.RequestSync();
        }

        /// <summary>Try-me start: the database is filled with the demo data, without comms.</summary>
        public async Task StartTryMeAsync()
        {
            var data = await GetDemoData();
            Comms = null;
            _db.Initialize(XDocument.Parse(data));
            StartSession();
        }

        /// <summary>Activation against a server: the comms identify the client, the data the server
        /// sends (if any) is loaded as the try-me start loads the demo data, then the session starts with sync.</summary>
        public Task ActivateAsync(CloudServer server)
        {
            Comms = CreateTouchAppsComms(null);
            Comms.Server = server;
            Comms.Activate();
            _db.Initialize(server.ActivationData);
            StartSession();
            return Task.CompletedTask;
        }

        private void StartSession()
        {
            var session = new TouchAppSession(_container.CreateChildContainer());
            var c = session.Container;
            c.RegisterInstance<IEventAggregator>(new EventAggregator());
            c.RegisterInstance<IDataContextProvider>(_db);
            c.RegisterInstance<IUiController>(new UiController());
            c.RegisterInstance<IDialogService>(new DialogService());
            c.RegisterInstance<ILookupService>(new LookupService());
            c.RegisterInstance<ILogger>(_logger);
            c.RegisterInstance<IPerfLogger>(_logger as IPerfLogger ?? new ConsoleLogger());
            if (_settings != null) c.RegisterInstance<ISettings>(_settings);
            CurrentSession = session;
            Resolver.Session = session;

            OnRegisterSessionDependencies(c);
            if (session.TryResolve(out SyncService syncService)) syncService.App = this;
            OnRegisterInitializedDependencies(c);
        }

        private void OnDataChanged(ChangeSet changeSet, string cause)
        {
            if (CurrentSession != null && CurrentSession.TryResolve(out IEventAggregator events))
                events.GetEvent<DataChangedEvent>().Publish(new DataChangedEventArgs(changeSet, cause));
        }
    }
}

namespace Ifs.Uma.Framework.Parameters
{
    using Ifs.Uma.Framework;
    using Ifs.Uma.Services.Sync;

    public class AppParameter : RowBase
    {
        [Column(Mandatory = true)]
        public string Name { get; set; }

        [Column]
        public string Value { get; set; }
    }

    public interface IAppParameters
    {
        IParameters Parameters { get; }
    }

    /// <summary>The server's app parameters, read from the app parameter rows.</summary>
    public class AppParameters : IAppParameters, IParameters
    {
        private readonly Dictionary<string, string> _values;

        public AppParameters(IDataContextProvider db)
        {
            _values = ((DatabaseController)db).Db.Select(typeof(AppParameter)).Cast<AppParameter>()
                .GroupBy(i => i.Name).ToDictionary(i => i.Key, i => i.Last().Value);
        }

        public IParameters Parameters => this;

        public string Get(string name) => _values.TryGetValue(name, out var v) ? v : null;

        public int GetMaxDataChunkSizeKb() => int.TryParse(Get("MAX_DATA_CHUNK_SIZE_KB"), out var v) ? v : 1024;

        public SyncUploadType GetSyncUploadType() => Enum.TryParse<SyncUploadType>(Get("SYNC_UPLOAD_TYPE"), true, out var v) ? v : SyncUploadType.Immediate;

        /// <summary>Seconds between syncs.</summary>
        public int SyncInterval => int.TryParse(Get("SYNC_INTERVAL"), out var v) ? v : 300;
    }
}

namespace Ifs.Uma.Framework.Profiles
{
    using Ifs.Uma.Framework;

    public class LocalProfileValue : RowBase
    {
        [Column(Mandatory = true)]
        public string Name { get; set; }

        [Column]
        public string Value { get; set; }
    }

    public class RoamingProfileValue : RowBase
    {
        [Column(Mandatory = true)]
        public string Name { get; set; }

        [Column]
        public string Value { get; set; }
    }

    public interface ILocalProfile
    {
    }

    public interface IRoamingProfile
    {
    }

    public class LocalProfile : ILocalProfile
    {
        public LocalProfile(IDataContextProvider db)
        {
        }
    }

    public class RoamingProfile : IRoamingProfile
    {
        public RoamingProfile(IDataContextProvider db, object userProfile)
        {
        }
    }
}

namespace Ifs.Uma.Framework.Security
{
    public class ClientSecurity : RowBase
    {
        [Column(Mandatory = true)]
        public string Name { get; set; }

        [Column]
        public bool Granted { get; set; }
    }

    public interface IPermissions
    {
    }

    public class Permissions : IPermissions
    {
    }
}

namespace Ifs.Uma.Services.Comm.TouchApps
{
    public abstract class TouchAppsCommsBase
    {
        protected TouchAppsCommsBase(ILogger logger)
        {
        }

        public bool DevMode { get; set; }

        public int MaxDataChunkSizeKb { get; set; }

        internal CloudServer Server { get; set; }

        protected abstract ClientInfo GetClientInfo();

        protected virtual void PrepareActivateResource(ActivateResource resource)
        {
        }

        /// <summary>Sends the client info and the activation, with this device's details, to the server.</summary>
        internal void Activate()
        {
            var resource = new ActivateResource
            {
                Carrier = "local",
                Brand = Environment.OSVersion.Platform.ToString(),
                Model = Environment.MachineName
            };
            PrepareActivateResource(resource);
            Server.Activate(GetClientInfo(), resource);
        }

        /// <summary>Uploads one transition; null when accepted, else the server's message.</summary>
        internal string Upload(TransitionRow transition) => Server.Upload(transition);
    }
}

namespace Ifs.Uma.Services.Sync
{
    using Ifs.Uma.Framework;

    public enum SyncUploadType
    {
        Immediate,
        Interval
    }

    public class SyncEventArgs : EventArgs
    {
    }

    public interface ISyncDataHandler
    {
    }

    /// <summary>Applies a sync's outcome to the local database: accepted transitions go, refused ones fail.</summary>
    public class SyncDataHandler : ISyncDataHandler
    {
        public SyncDataHandler(IDataContextProvider db)
        {
            Db = (DatabaseController)db;
        }

        internal DatabaseController Db { get; }

        internal List<TransitionRow> GetTransitions() => Db.Db.Select(typeof(TransitionRow)).Cast<TransitionRow>().ToList();

        internal void Accepted(TransitionRow transition) =>
            Db.Db.Submit(new List<TrackedRow> { new TrackedRow { Row = transition, Delete = true } });

        internal void Failed(TransitionRow transition, string message)
        {
            transition.SyncState = TransitionSyncState.Failed;
            transition.ErrorMessage = message;
            Db.Db.Submit(new List<TrackedRow> { new TrackedRow { Row = transition } });
        }
    }

    public class SyncCommsProvider
    {
        public SyncCommsProvider(TouchAppsCommsBase comms, ILogger logger)
        {
            Comms = comms;
        }

        internal TouchAppsCommsBase Comms { get; }
    }

    public class SyncService
    {
        private readonly SyncDataHandler _dataHandler;
        private readonly SyncCommsProvider _comms;

        public SyncService(ILogger logger, ISyncDataHandler dataHandler, SyncCommsProvider commsProvider)
        {
            _dataHandler = (SyncDataHandler)dataHandler;
            _comms = commsProvider;
        }

        public bool IsSyncEnabled { get; set; }

        public SyncUploadType UploadType { get; set; }

        public int SyncInterval { get; set; }

        internal TouchApp App { get; set; }

        /// <summary>
        /// Uploads the pending transitions in order; the first refusal marks that transition failed
        /// and stops the upload, and a failed transition holds back the rest. Then the
        /// data-changed event is raised with Cause "Sync".
        /// </summary>
        public void RequestSync()
        {
            var changed = new List<Type> { typeof(TransitionRow) };
            var failed = false;
            // A failed transition blocks the queue until it is resent or deleted.
            var transitions = _dataHandler.GetTransitions();
            var blocked = transitions.Any(i => i.SyncState == TransitionSyncState.Failed);
            foreach (var transition in blocked ? new List<TransitionRow>() : transitions.Where(i => i.SyncState == TransitionSyncState.Pending))
            {
                var error = _comms.Comms.Upload(transition);
                if (error == null)
                {
                    _dataHandler.Accepted(transition);
                    var table = (MetaTable)_dataHandler.Db.GetMetaModel().GetTableFromServerName(transition.TableName);
                    if (table != null) changed.Add(table.RowType);
                }
                else
                {
                    _dataHandler.Failed(transition, error);
                    failed = true;
                    break;
                }
            }
            if (failed) App?.SyncBeginsFailing(this);
            App?.SyncEvent(this, new SyncEventArgs());
            _dataHandler.Db.RaiseDataChanged(changed, "Sync");
        }
    }
}

namespace Ifs.Cloud.Client
{
    public class ClientInfo
    {
        public string ApplicationId { get; set; }
        public string AppName { get; set; }
        public string PackageName { get; set; }
        public string AppVersion { get; set; }
        public string ClientAppVendor { get; set; }
        public string ProtocolVersion { get; set; }
    }

    public class ActivateResource
    {
        public string Carrier { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
    }
}
