/*
 * Declares an empty summary type, marked with the Summary attribute, that adds no members or
 * layouts of its own.
 */
using TimeTracker;
using TimeTracker.Data;
using Ifs.Uma.Data;
using Ifs.Uma.UI.Forms;
using Ifs.Uma.UI.Summaries;
using Ifs.Uma.Utility;

namespace TimeTracker.Core.Forms
{
    [Summary]
    public class CraftIdSummary : SummaryBase<CraftIdSummary>
    {
        #region Constructor

        public CraftIdSummary()
        {
        }

        #endregion // Constructor
    }
}
