/*
 * Caches two install flags from the user in static fields. Only the exact string "1" sets a flag,
 * and both stay false until InitUser runs.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Framework;
using TimeTracker.Core.Interfaces;

namespace TimeTracker.Core.Data
{
    public static class UserExtension
    {
        static bool _isInstalledPRJREP;
        static bool _isInstalledWO;

        public static bool IsInstalledPRJREP
        {
            get { return _isInstalledPRJREP; }
        }
		
		public static bool IsInstalledWO
		{
			get { return _isInstalledWO; }
		}
		
		public static void InitUser(this IUser user)
        {
            _isInstalledPRJREP = "1".Equals(user.InstalledPrjrep);
			_isInstalledWO = "1".Equals(user.InstalledWo);
		}
    }
}
