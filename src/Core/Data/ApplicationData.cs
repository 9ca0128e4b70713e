/*
 * Holds one process-wide instance, built by the static constructor, that carries the try-me mode
 * flag, the signed-in user name and calendar bounds read from settings.
 */
using System;
using Ifs.Uma.Comm.TouchApps;
using Ifs.Uma.Framework;
using Ifs.Uma.Utility;
using TimeTracker.Core.Helpers;
using Ifs.Uma.Utility.Extensions;

namespace TimeTracker.Core.Data
{
    public class ApplicationData
    {
		ISettings _settings;

		static ApplicationData() 
		{
			Instance = new ApplicationData();
		}

		private ApplicationData() 
		{
			// ISettings is resolved only here, on first use of the class. If it stays null, every
			// GetSetting call returns its default value.
			Resolver.TryResolve<ISettings>(out _settings);
		}

		public static ApplicationData Instance { get; private set; }
		
		public bool InTryMeMode { get; set; }

		public DateTime TryMeDateNow { get { return new DateTime(2018, 11, 14); } }

		/// <summary>
		/// Unlike AppParameterExtensions.CalendarStartDate, this ignores try-me mode and reads its
		/// month counts from the "TimePeriod" settings group, defaulting to 6 in each direction.
		/// </summary>
		public DateTime CalendarStartDate { get { return DateTime.Now.AddMonths(-GetSetting<int>("TimePeriod", "NoOfMonthsBefore", 6)); } }
		public DateTime CalendarEndDate { get { return DateTime.Now.AddMonths(GetSetting<int>("TimePeriod", "NoOfMonthsAfter", 6)); } }

		public DayOfWeek CalendarStartDayOfWeek { get { return DayOfWeek.Monday; } } // Dates will always start with a Monday
		
		public String LoggedInUserName { get; set; }


		T GetSetting<T>(string subGroup, string name)
		{
			return GetSetting<T>(subGroup, name, default(T));
		}

		T GetSetting<T>(string subGroup, string name, T defaultValue)
		{
			if (_settings != null)
			{
				return _settings.GetSubGroup(subGroup).Get(name, defaultValue);
			}
			return defaultValue;
		}
	}
}
