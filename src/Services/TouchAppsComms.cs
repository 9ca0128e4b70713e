/*
 * Supplies the values TouchAppsCommsBase asks for through its overrides: a ClientInfo built from
 * ApplicationInfo, TimeTrackerAppBase names, a fixed vendor and the data context's protocol
 * version, plus an activation resource with three fields blanked.
 */
using Ifs.Cloud.Client;
using Ifs.Uma.Services.Comm.TouchApps;
using Ifs.Uma.Utility;
using TimeTracker.Core;
using TimeTracker.Data;

namespace TimeTracker.Services
{
   public class TouchAppsComms : TouchAppsCommsBase
    {
        public TouchAppsComms(ILogger logger)
            : base(logger)
        {
        }
        protected override ClientInfo GetClientInfo()
        {
            return new ClientInfo()
            {
                ApplicationId = ApplicationInfo.ApplicationId,
                AppName = TimeTrackerAppBase.AppName,
                PackageName = TimeTrackerAppBase.PackageName,
                AppVersion = ApplicationInfo.Version,
                ClientAppVendor = "IFS",
                ProtocolVersion = AppsDataContext.ProtocolVersion,
            };
        }

        protected override void PrepareActivateResource(ActivateResource resource)
        {
            // Overwrites whatever Carrier, Brand and Model the resource held, so those three
            // always leave this method empty.
            resource.Carrier = string.Empty;
            resource.Brand = string.Empty;
            resource.Model = string.Empty;
        }
    }
}
