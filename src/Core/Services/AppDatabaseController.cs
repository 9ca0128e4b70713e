/*
 * Adapts the framework's generic database controller to this app's AppsDataContext by supplying
 * the app and schema version strings, the enum override type and a factory that wraps the internal
 * database handle in an AppsDataContext. The explicit interface method lets callers that hold only
 * an IAppsDataContextProvider get contexts from the base class's CreateDataContext.
 */
using System;
using Ifs.Cloud.Client;
using Ifs.Uma.Database;
using Ifs.Uma.Framework;
using Ifs.Uma.Utility;
using TimeTracker.Core.Interfaces;
using TimeTracker.Data;

namespace TimeTracker.Core.Services
{
   public partial class AppDatabaseController : DatabaseController<AppsDataContext>, IAppDatabaseController
{

	public AppDatabaseController(ILogger logger, ISettings appSettings, IModelDisplayNameProvider modelDisplayNameProvider) : base(logger, modelDisplayNameProvider)
{

}

protected override string GetAppVersion()
{
	return Ifs.Uma.Utility.ApplicationInfo.Version;
}

protected override string GetSchemaVersion()
{
	// The schema version is reported separately from the app version.
	return "1.0.1";
}

/// <summary>
/// As an explicit interface implementation, this is callable only through an
/// IAppsDataContextProvider reference, and it forwards to the base class's factory.
/// </summary>
AppsDataContext IAppsDataContextProvider.CreateDataContext()
{
	return base.CreateDataContext();
}

protected override AppsDataContext OnCreateDataContext(DbInternal dbInternal)
{
	return new AppsDataContext(dbInternal);
}

protected override Type GetEnumAttributeClassType()
{
	return typeof(AppsEnumOverrides);
}
}
}
