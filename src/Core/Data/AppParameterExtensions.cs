/*
 * Reads feature switches and calendar range sizes from the app parameters into static fields once,
 * then exposes them as read-only properties for the whole process. InitAppParameters must run
 * before the properties mean anything. Until then every flag is false and both month counts are 0,
 * so the calendar range collapses to the current moment. The project and work-order switches also
 * depend on the install flags cached by UserExtension.InitUser, so both initializers are needed to
 * turn those two on. The calendar dates are rebuilt from the clock on every read.
 */
using System;
using Ifs.Uma.Framework.Parameters;

namespace TimeTracker.Core.Data
{
    public static class AppParameterExtensions
    {
        const string PARAM_ENABLE_PROJECT_TIME_REPORTING = "ENABLE_PROJECT_TIME_REPORTING";
        static bool _isProjectReportingEnabled;
		const string PARAM_ENABLE_WO_TIME_REPORTING = "ENABLE_WO_TIME_REPORTING";
		static bool _isWorkOrderReportingEnabled;

		const string PARAM_ENABLE_TIME_BALANCES = "ENABLE_TIME_BALANCES";
        static bool _isTimeBalancesEnabled;		
        const string PARAM_ENABLE_ABSENCE_LIMITS = "ENABLE_ABSENCE_LIMITS";
        static bool _isAbsenceLimitsEnabled;
        const string PARAM_ENABLE_ABSENCE_REQUEST = "ENABLE_ABSENCE_REQUEST";
        static bool _isAbsenceRequestsEnabled;
        const string PARAM_NO_OF_MONTHS_FORWARD = "NO_OF_MONTHS_FORWARD";
        static int _noOfMonthsForward;
        const string PARAM_NO_OF_MONTHS_BACKWARD = "NO_OF_MONTHS_BACKWARD";
        static int _noOfMonthsBackward;

		/// <summary>
		/// True only when the user has the component installed and the parameter is exactly "Y";
		/// either one alone leaves it false.
		/// </summary>
		public static bool IsProjectReportingEnabled
        {
            get { return UserExtension.IsInstalledPRJREP && _isProjectReportingEnabled; }
        }

		public static bool IsWorkOrderReportingEnabled
		{
			get { return UserExtension.IsInstalledWO && _isWorkOrderReportingEnabled; }
		}

		public static bool IsTimeBalancesEnabled
        {
            get { return _isTimeBalancesEnabled; }
        }

        public static bool IsAbsenceLimitsEnabled
        {
            get { return _isAbsenceLimitsEnabled; }
        }

        public static bool IsAbsenceRequestsEnabled
        {
            get { return _isAbsenceRequestsEnabled; }
        }

        public static int NoOfMonthsForward
        {
            get { return _noOfMonthsForward; }
        }

        public static int NoOfMonthsBackward
        {
            get { return _noOfMonthsBackward; }
        }

        /// <summary>
        /// In try-me mode the fixed ApplicationData.TryMeDateNow replaces the clock, so with
        /// NoOfMonthsBackward of 6 the range starts six months before that fixed day. Otherwise the
        /// time of day from DateTime.Now is kept.
        /// </summary>
        public static DateTime CalendarStartDate
        {
            get { return ApplicationData.Instance.InTryMeMode ? ApplicationData.Instance.TryMeDateNow.AddMonths(-NoOfMonthsBackward) : DateTime.Now.AddMonths(-NoOfMonthsBackward); }
        }

        public static DateTime CalendarEndDate
        {
            get { return ApplicationData.Instance.InTryMeMode ? ApplicationData.Instance.TryMeDateNow.AddMonths(NoOfMonthsForward) : DateTime.Now.AddMonths(NoOfMonthsForward); }
        }

        public static DayOfWeek CalendarStartDayOfWeek
        {
			get { return DayOfWeek.Monday; } // Dates will always start with a Monday
        }

        public static void InitAppParameters(this IAppParameters appParams)
        {
            if (appParams == null)
            {
                throw new ArgumentNullException("appParams");
            }

            var param = appParams.Parameters.Get(PARAM_ENABLE_PROJECT_TIME_REPORTING);
            // The comparison is exact and case-sensitive, so "y", "N" or a missing parameter all
            // give false.
            _isProjectReportingEnabled = param == null ? false : "Y".Equals(param);

			param = appParams.Parameters.Get(PARAM_ENABLE_WO_TIME_REPORTING);
			_isWorkOrderReportingEnabled = param == null ? false : "Y".Equals(param);

			param = appParams.Parameters.Get(PARAM_ENABLE_TIME_BALANCES);
            _isTimeBalancesEnabled = param == null ? false : "Y".Equals(param);

            param = appParams.Parameters.Get(PARAM_ENABLE_ABSENCE_LIMITS);
            _isAbsenceLimitsEnabled = param == null ? false : "Y".Equals(param);

            param = appParams.Parameters.Get(PARAM_ENABLE_ABSENCE_REQUEST);
            _isAbsenceRequestsEnabled = param == null ? false : "Y".Equals(param);

            // A missing parameter gets the default of 6, but a present non-numeric value makes
            // TryParse write 0. For example, "abc" makes the range end at the current moment.
            param = appParams.Parameters.Get(PARAM_NO_OF_MONTHS_FORWARD);
            if (param == null)
                _noOfMonthsForward = 6;
            else
                Int32.TryParse(param, out _noOfMonthsForward);

            param = appParams.Parameters.Get(PARAM_NO_OF_MONTHS_BACKWARD);
            if (param == null)
                _noOfMonthsBackward = 6;
            else
                Int32.TryParse(param, out _noOfMonthsBackward);
        }
    }
}
