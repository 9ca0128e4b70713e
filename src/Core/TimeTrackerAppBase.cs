/*
 * Provides the shared base for the app: fixed mode switches and names, the redirect URI, and
 * dependency wiring for the session stage and initialized stage of the touch-app lifecycle.
 * Session registration adds the local profile and the sync data handler, plus an enabled sync
 * service when comms exist. Initialized registration builds the user, app parameters, profiles, UI
 * meta model and handlers, then pushes parameter values into comms and into that sync service.
 * Embedded XML resources supply the meta model and the try-me demo data, and
 * NotifyApplicationFocused turns focus into a sync request.
 */
using System.Threading.Tasks;
using Ifs.Cloud.Client;
using Ifs.Uma.Comm.TouchApps;
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.Framework;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.Framework.Parameters;
using Ifs.Uma.Framework.Profiles;
using Ifs.Uma.Framework.Security;
using Ifs.Uma.Services.Comm.TouchApps;
using Ifs.Uma.Services.Sync;
using Ifs.Uma.UI.Model;
using Ifs.Uma.Utility;
using Microsoft.Practices.Unity;
using Prism.Events;
using System;
using System.Reflection;
using System.IO;
using TimeTracker.Core.Data;
using TimeTracker.Core.Interfaces;
using TimeTracker.Core.Services;
using TimeTracker.Data;
using TimeTracker.Interfaces;
using TimeTracker.Services;


namespace TimeTracker.Core
{
    public abstract class TimeTrackerAppBase : TouchApp, ITimeTrackerApp
    {
        #region App Default Config

        /// <summary>
        /// These switches are compile-time constants, so changing one needs a rebuild. The trailing
        /// note requires DevScaffold to agree with the DevMode site choice.
        /// </summary>
        public const bool DevMode = false;                     // when True specifies DevSite
        private const bool ForceReactivateOnStart = false;     // when True invokes full reactivation at start-up
        private const bool ForceOffline = false;               // when True invokes offline mode at start-up
        public const bool DevScaffold = false;                 // must match DevSite!

        #endregion

        #region Public Constants

        /// <summary>
        /// AppName and PackageName hold the same value.
        /// </summary>
        public const string                                    AppName = "TimeTracker10";

        public const string                                    PackageName = "TimeTracker10";

        #endregion


        private readonly ILogger                               _logger;
        private readonly IAppDatabaseController                _db;

        #region Constructors

        public TimeTrackerAppBase(IUnityContainer container, IAppDatabaseController db, ILogger logger,
                                  ISettings appSettings) :
            base(container, db, logger, appSettings)
        {
            _logger = logger;
            _db = db;
        }

        #endregion

        #region Public Properties

        public override string RedirectUri
        {
            get
            {
                return @"ifs-app.com.weltatro.timetracker10://app";
            }
        }

        public override bool DisablePinCode
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Registration
        /// <summary>
        /// The SyncService registered here is the one that OnRegisterInitializedDependencies later
        /// tries to resolve from CurrentSession, in order to apply the upload type and sync
        /// interval.
        /// </summary>
        protected override void OnRegisterSessionDependencies(IUnityContainer sessionContainer)
        {
            base.OnRegisterSessionDependencies(sessionContainer);

            // Register the local profile as an instance to be resolved for TouchAppComms
            var localProfile = new LocalProfile(_db);

            // Registered as an instance, so every resolution of ILocalProfile in this session
            // returns this same object.
            sessionContainer.RegisterInstance<ILocalProfile>(localProfile);

            // Register sync data handler
            sessionContainer.RegisterType<ISyncDataHandler, SyncDataHandler>(new ContainerControlledLifetimeManager());

            // When Comms is null, no sync service is created at all. Later TryResolve lookups then
            // find nothing and skip the sync settings.
            if (Comms != null)
            {
                // Register sync service
                var dataHandler = sessionContainer.Resolve<ISyncDataHandler>();

                // The data handler is resolved first, so the service receives the
                // container-controlled single instance rather than a new one.
                var commsProvider = new SyncCommsProvider(Comms, _logger);

                var syncService = new SyncService(_logger, dataHandler, commsProvider);
                sessionContainer.RegisterInstance(syncService);
                // Sync is switched on only after the service has been registered in the session
                // container.
                syncService.IsSyncEnabled = true;
            }
        }

        /// <summary>
        /// The user and the parameters are both loaded from the database before they are
        /// registered, so consumers resolve ready objects. The parameters must be loaded before
        /// their chunk size, upload type and interval are read at the end of this method.
        /// </summary>
        protected override void OnRegisterInitializedDependencies(IUnityContainer initializedContainer)
        {
            base.OnRegisterInitializedDependencies(initializedContainer);

            // Register the user
            var user = new TimeTracker.Core.Services.User(_db);
            user.InitUser();
            initializedContainer.RegisterInstance<IUser>(user);

            // Make app params available to container
            var appParams = new AppParameters(_db);
            appParams.InitAppParameters();
            initializedContainer.RegisterInstance<IAppParameters>(appParams);

            // Register permissions for use by the container
            initializedContainer.RegisterType<IPermissions, Permissions>(new ContainerControlledLifetimeManager());

            var roamingProfile = new RoamingProfile(_db, null);
            initializedContainer.RegisterInstance<IRoamingProfile>(roamingProfile);

            // The database controller itself is registered as the data-context provider.
            initializedContainer.RegisterInstance<IAppsDataContextProvider>(_db);

            // Create the ui meta model and register it
            initializedContainer.RegisterInstance<IUiMetaModel>(CreateUiMetaModel(_db.GetMetaModel()));

            // Register the failed transition handler
            initializedContainer.RegisterInstance<IFailedTransitionHandler>(this);

            // Register the data handler
            initializedContainer.RegisterType<IDataHandler, DataHandler>(new ContainerControlledLifetimeManager());

            // Register the update handler
            initializedContainer.RegisterType<IUpdateHandler, UpdateHandler>(new TransientLifetimeManager());

            // Update the comms max request size
            if (Comms != null)
            {
                // Comms is checked again here because it can be null, in which case the chunk size
                // is left unset.
                Comms.MaxDataChunkSizeKb = appParams.GetMaxDataChunkSizeKb();
            }

            SyncService syncService;
            // This succeeds only if the session stage registered a SyncService, which means Comms
            // was non-null at that point.
            if (CurrentSession.TryResolve(out syncService))
            {
                syncService.UploadType = appParams.GetSyncUploadType();

                syncService.SyncInterval = appParams.SyncInterval;
            }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// A null devScaffold falls back to non-dev mode.
        /// </summary>
        protected override TouchAppsCommsBase CreateTouchAppsComms(bool? devScaffold)
        {
            // Try to connect to back end
            return new TouchAppsComms(_logger) { DevMode = devScaffold ?? false };
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Each concrete subclass supplies its own export.
        /// </summary>
        public abstract Task ExportDatabase();

        #endregion

        /// <summary>
        /// After the base handling, publishes a parameterless SyncIsFailingEvent. If the session
        /// has no event aggregator, nothing is published.
        /// </summary>
        protected override void OnSyncBeginsFailing(SyncService syncService)
        {
            base.OnSyncBeginsFailing(syncService);
            IEventAggregator eventAggregator;

            if (CurrentSession.TryResolve(out eventAggregator))
            {
                eventAggregator.GetEvent<SyncIsFailingEvent>().Publish();
            }
        }

        protected override void OnSyncEvent(SyncService syncService, SyncEventArgs e)
        {
            base.OnSyncEvent(syncService, e);
        }

        /// <summary>
        /// The resource name is the assembly name followed by .Data.UiMetaModelData.xml.
        /// GetManifestResourceStream returns null when no such resource is embedded, and that null
        /// is passed straight to FromStream.
        /// </summary>
        private IUiMetaModel CreateUiMetaModel(IMetaModel metaModel)
        {
            // Gets the current assembly.
            Assembly assembly = typeof(TimeTrackerAppBase).GetTypeInfo().Assembly;

            // Resource stream
            Stream resourceStream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Data.UiMetaModelData.xml");

            // Return the IUiMetaModel; no logger is given to the meta model parser.
            return UiMetaModel.FromStream(resourceStream, metaModel, null);
        }

        /// <summary>
        /// Reading the embedded try-me XML runs on the thread pool. The try-me flag is set only
        /// after the read finishes; a missing resource makes the StreamReader constructor throw
        /// ArgumentNullException, so the flag stays unset.
        /// </summary>
        protected override async Task<string> GetDemoData()
        {
            string demodata = null;

            await Task.Run(() => {
        
                Assembly assembly = typeof(TimeTrackerAppBase).GetTypeInfo().Assembly;
                using (var sr = new StreamReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".Data.TryMeModeData.xml")))
                {
                    demodata = sr.ReadToEnd();
                   
                }
            });
            ApplicationData.Instance.InTryMeMode = true;
            return demodata;
        }

        /// <summary>
        /// Returns true whenever a session exists and can resolve IAppParameters. No parameter
        /// value is actually consulted.
        /// </summary>
        public bool AreAdminEditsAllowed()
        {
            // Cannot have admin edits allowed without a session
            if (CurrentSession == null)
            {
                return false;
            }

            IAppParameters appParams;

            // No admin edits without app params
            if (!CurrentSession.TryResolve(out appParams))
            {
                return false;
            }

            return true;
        }

        public void NotifyApplicationFocused()
        {
            OnApplicationFocused();
        }

        /// <summary>
        /// Overridable. The default response to gaining focus is a sync request.
        /// </summary>
        protected virtual void OnApplicationFocused()
        {
            this.RequestSync();
        }

        /// <summary>
        /// By default, reports the transition as not handled through an already-completed false
        /// task. HandleFailedTransition only forwards here, which is how this instance serves as
        /// the IFailedTransitionHandler registered during initialization.
        /// </summary>
        protected virtual Task<bool> OnHandleFailedTransition(TransitionData transition)
        {
            return Task.FromResult(false);
        }

        public Task<bool> HandleFailedTransition(TransitionData transition)
        {
            return OnHandleFailedTransition(transition);
        }
    }
}
