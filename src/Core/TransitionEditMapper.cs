/*
 * Keeps static, process-wide state: one calendar view model and a registry from table type to
 * Command. GetTransitionRecord and GetDayVm read VM, so Initialize must run before them.
 * Initialize also replaces the registry, dropping any earlier registrations. RegisterAction keeps
 * the first command per type and silently ignores later ones, and GetCommand returns null for
 * unknown types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TimeTracker.Data;
using Ifs.Uma.Data;
using Ifs.Uma.UI;
using TimeTracker.Core;
using Ifs.Uma.Utility;
using Ifs.Uma.Framework.Data;
namespace TimeTracker.Core
{
  // Maps table types to related Command objects
  public static class TransitionEditMapper
  {
    public static void Initialize(TimeTrackerCalendarVM vm)
    {
      VM = vm;
      Commands = new Dictionary<Type, Command>();
    }

    public static void RegisterAction(Type tableType, Command command)
    {
      if (IsRegistered(tableType) == false)
        Commands.Add(tableType, command);
    }

    public static bool IsRegistered(Type tableType)
    {
      return Commands.Any(i => i.Key == tableType);
    }

    public static Command GetCommand(Type tableType)
    {
      if (IsRegistered(tableType) == false)
        return null;
      return Commands.Single(i => i.Key == tableType).Value;
    }

    public static TimeTrackerCalendarVM VM { get; private set; }
    static Dictionary<Type, Command> Commands { get; set; } = new Dictionary<Type, Command>();

    public static T GetTransitionRecord<T>(TransitionData transition) where T : RowBase, IEditableData
    {
      return VM.Data.GetTransitionRecord<T>(transition);
    }

    public static DayVM GetDayVm(DateTime day)
    {
      return new DayVM()
      {
        Day = VM.Calendar.AllDays.Single(i => (DateTime)i == day),
        Parent = VM
      };
    }

  }
}
