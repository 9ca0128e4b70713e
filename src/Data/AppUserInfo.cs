/*
 * Adds default company, default contract, person and two installed-value columns to UserInfo,
 * stored in the system table mobile_user_info.
 */
namespace TimeTracker.Data
{
    using Ifs.Uma.Data;
    using Ifs.Uma.Framework.Data;

    /// <summary>
    /// The unique index allows at most one row per DirectoryId value, and AppsDataContext empties
    /// this table when initialization starts.
    /// </summary>
    [Table(Name = "mobile_user_info", System = true)]
    [Index(Name = "ix_mobile_user_info", Columns = "DirectoryId", Unique = true)]
    public class AppUserInfo : UserInfo
    {
        [Column(MaxLength = 20)]
        public string DefaultCompanyId { get; set; }

        [Column(MaxLength = 10)]
        public string DefaultContract { get; set; }

        [Column(MaxLength = 30)]
        public string PersonId { get; set; }

        [Column(MaxLength = 30)]
        public string InstalledPrjrep { get; set; }

        [Column(MaxLength = 30)]
        public string InstalledWo { get; set; }
    }
}
