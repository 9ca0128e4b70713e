/*
 * Presents one holiday request row as a summary card. The row sits in one field, filled by the
 * constructor or replaced through the primary property, whose setter notifies listeners. The text
 * properties and AbsenceStatus read that row on every get, so they follow whichever row is
 * current. The two static layout methods choose which of these paths appear: one per row in the
 * narrow form, paired in the "Wide" variant. Labels come from the localised Resources strings.
 */
using Ifs.Uma.Controls;
using Ifs.Uma.Controls.CalendarControl;
using Ifs.Uma.UI.Summaries;
using Ifs.Uma.Utility;
using TimeTracker.Data;
using Ifs.Uma.UI.Controls;
using Prism.Events;
using System.Linq.Expressions;
using Ifs.Uma.UI;
using TimeTracker.Localisation;


namespace TimeTracker.Core.Summaries
{
    [SummaryAttribute] 
    public class AbsenceRequestSummary : SummaryBase<AbsenceRequestSummary>
    {
        private HolidayRequestRow _holidayRequestTransaction;

         public AbsenceRequestSummary(HolidayRequestRow holidayRequestTransaction)
        {   
            _holidayRequestTransaction = holidayRequestTransaction;
        }

        [SummaryRowItemAttribute(IsPrimary = true)]
        public HolidayRequestRow HolidayRequestTransaction
        {
            get { return _holidayRequestTransaction; }
            set 
            { 
                if (_holidayRequestTransaction != value)
                {
                    _holidayRequestTransaction = value; 
                    // Assigning the same row again raises no event. Only this property is
                    // announced; the Concatenated properties and AbsenceStatus derive from it and
                    // get no notification of their own.
                    OnPropertyChanged(() => HolidayRequestTransaction);
                }
            }
        }

        [SummaryItem(NameResourceType = typeof(LocalisedStrings), NameResourceKey = "Reason")]
        public string ConcatenatedDescription
        {
            // Returns an empty string when there is no row. Otherwise it puts the localised label
            // in front of the description, giving "Reason: Annual leave" with an English label. A
            // null or empty description is returned as it is, null included, without the label.
            get
            { if (HolidayRequestTransaction == null) return string.Empty;
                var reason = HolidayRequestTransaction.AbsenceDescription;
                if (!string.IsNullOrEmpty(reason))
                    reason = Resources.Reason + ": " + reason;
                return reason;
            }

        }

        [SummaryItem(NameResourceType = typeof(LocalisedStrings), NameResourceKey = "From")]
        public string ConcatenatedFromDate
        {
            // Formats DateFrom with its plain ToString and puts the localised From label in front.
            // The label is added only when that text is non-empty, and a missing row yields an
            // empty string.
            get
            { if (HolidayRequestTransaction == null) return string.Empty;
                var fromdate = HolidayRequestTransaction.DateFrom.ToString();
                if (!string.IsNullOrEmpty(fromdate))
                    fromdate = Resources.From + ": " + fromdate;
                return fromdate;

            }
        }

        [SummaryItem(NameResourceType = typeof(LocalisedStrings), NameResourceKey = "To")]
        public string ConcatenatedToDate
        {
            // Uses the same pattern as the From text, with DateTo and the To label.
            get
            { if (HolidayRequestTransaction == null) return string.Empty;
                var todate = HolidayRequestTransaction.DateTo.ToString();
                if (!string.IsNullOrEmpty(todate))
                    todate = Resources.To + ": " + todate;
                return todate;
            }
        }

        /// <summary>
        /// Maps the row's absence state to an icon key and colour. Most states use the ToString
        /// text of the matching HolidayRequestStates member, paired with a state-specific colour.
        /// Callers need a row set before reading this property.
        /// </summary>
        public StatusIconData AbsenceStatus
        {
            get
            {
                switch (HolidayRequestTransaction.AbsenceState)
                {
                    case AbsenceStates.Approved:
                        {
                            return new StatusIconData { Icon = HolidayRequestStates.Approved.ToString(), Color = Colors.ApprovedColor };
                        }
                    case AbsenceStates.Confirmed:
                        {
                            return new StatusIconData { Icon = HolidayRequestStates.Confirmed.ToString(), Color = Colors.ConfrimedColor };
                        }
                    case AbsenceStates.Pending:
                        {
                            return new StatusIconData { Icon = HolidayRequestStates.Pending.ToString(), Color = Colors.PendingColor };
                        }
                    case AbsenceStates.Submitted:
                        {
                            return new StatusIconData { Icon = HolidayRequestStates.Submitted.ToString(), Color = Colors.SubmittedColor };
                        }
                    case AbsenceStates.Suspended:
                        {
                            return new StatusIconData { Icon = HolidayRequestStates.Suspended.ToString(), Color = Colors.SuspendedColor };
                        }
                    case AbsenceStates.Registered:
                        {
                            return new StatusIconData { Icon = HolidayRequestStates.Registered.ToString(), Color = Colors.RegisteredColr };
                        }
                    case AbsenceStates.SyncRequired:
                        {
                            // SyncRequired has no HolidayRequestStates counterpart here, so it
                            // uses a fixed icon key and a transparent colour.
                            return new StatusIconData { Icon = "SYNC_REQ", Color = Colors.Transparent };
                        }
                    case AbsenceStates.Rejected:
                        {
                            return new StatusIconData { Icon = HolidayRequestStates.Rejected.ToString(), Color = Colors.RejectedColor };
                        }
                    case AbsenceStates.Cancelled:
                        {
                            return new StatusIconData { Icon = HolidayRequestStates.Cancelled.ToString(), Color = Colors.CancelledColr };
                        }
                    // Any other state still yields a value, with an empty icon key and a
                    // transparent colour.
                    default:
                        return new StatusIconData{Icon = "", Color = Colors.Transparent};
                }
            }
        }

        /// <summary>
        /// Holds the icon key and colour pair returned by AbsenceStatus. The internal setters let
        /// only this assembly fill it, and a default instance has a null Icon.
        /// </summary>
        public struct StatusIconData
        {
            public string Icon { get; internal set; }
            public UmaColor Color { get; internal set; }
        }
    
        /// <summary>
        /// Narrow layout with one value per row: type id, type name, the labelled From and To
        /// texts, hours, then the labelled reason.
        /// </summary>
        [SummaryLayoutAttribute]
        public static void DefaultLayout(ISummaryLayoutBuilder builder)
        {

            builder.AddRow(Path(i => i.HolidayRequestTransaction.AbsenceTypeId));
            builder.AddRow(Path(i => i.HolidayRequestTransaction.AbsenceTypeName));

            builder.AddRow(Path(i => i.ConcatenatedFromDate));
            builder.AddRow(Path(i => i.ConcatenatedToDate));

            builder.AddRow(Path(i => i.HolidayRequestTransaction.Hours));
            builder.AddRow(Path(i => i.ConcatenatedDescription));


        }

        /// <summary>
        /// Wide layout pairs the type id with its name and the start date with the end date. It
        /// binds the raw DateFrom, DateTo and AbsenceDescription instead of the prefixed texts.
        /// </summary>
        [SummaryLayout(Variant = "Wide")]
        public static void DefaultLayout_Wide(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path(i => i.HolidayRequestTransaction.AbsenceTypeId),
                             Path(i => i.HolidayRequestTransaction.AbsenceTypeName));

            builder.AddRow(Path(i => i.HolidayRequestTransaction.DateFrom),
                               Path(i => i.HolidayRequestTransaction.DateTo));
          
            builder.AddRow(Path(i => i.HolidayRequestTransaction.Hours));
            builder.AddRow(Path(i => i.HolidayRequestTransaction.AbsenceDescription));
            
           
        }
    }


}
