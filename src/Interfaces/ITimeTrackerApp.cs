/*
 * App contract adding database export and a check for whether admin edits are allowed.
 */
using System.Threading.Tasks;
using Ifs.Uma.Framework;

namespace TimeTracker.Interfaces
{
	public interface ITimeTrackerApp : ITouchApp, IResolver
	{
		Task ExportDatabase();
		bool AreAdminEditsAllowed();
	}
}
