/*
 * Caches the current user's record from the app database. The constructor loads the first
 * UserInfos row, and ReloadUserInfo repeats that load. The three properties return null while
 * nothing is cached.
 */
using TimeTracker.Core.Interfaces;
using TimeTracker.Data;
using System.Linq;

namespace TimeTracker.Core.Services
{
   public class User : IUser
   {
      readonly IAppsDataContextProvider _db;
      AppUserInfo _appUserInfo = null;
      public User(IAppsDataContextProvider db)
      {
         _db = db;
         LoadUserInfo();
      }

      void LoadUserInfo()
      {
         var ctx = _db.CreateDataContext();
         // UserInfos is read only when DatabaseInfos has a row. Otherwise _appUserInfo is not
         // reset, so a reload keeps any user cached earlier.
         if (ctx.DatabaseInfos.FirstOrDefault() != null)
         {
            // FirstOrDefault gives null on an empty UserInfos table, which makes all three
            // properties return null.
            _appUserInfo=ctx.UserInfos.FirstOrDefault();
         }
      }

      public void ReloadUserInfo()
      {
         LoadUserInfo();
      }

      public string PersonId
      {
         get
         {
            return _appUserInfo != null ? _appUserInfo.PersonId : null;
         }
      }

      public string InstalledPrjrep
      {
         get
         {
            return _appUserInfo != null ? _appUserInfo.InstalledPrjrep : null;
         }
      }

      public string InstalledWo
      {
         get
         {
            return _appUserInfo != null ? _appUserInfo.InstalledWo : null;
         }
      }
   }
}
