namespace TimeTracker.Core
{
    /// <summary>
    /// It would make more sense to put this enum in the Uma.Database
    /// assembly.  However, for consistency with all the other
    /// enums that are defined for the TimeTracker, this enum is here.
    /// </summary>
    public enum SynchronizationState
    {
        /// <summary>
        /// When the record has been synchronized with the server.
        /// </summary>
        OK = 0,

        /// <summary>
        /// When the record has been synchronized with the server, so there will be a local entry in the OutBound transitions Table,
		/// but the server is yet to reply with any result.
        /// </summary>
        PendingResults = 10,

        /// <summary>
        /// When the record has been created or amended locally but has not yet been synchronized with the server.
        /// </summary>
        Pending = 20,

        /// <summary>
        /// When there has been a problem synchronizing the local state with the server.
        /// The user can view the problem and optionally cancel a local change.
        /// </summary>
        Errored = 30
    }
}
