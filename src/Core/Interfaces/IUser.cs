/*
 * User identity plus two install markers that UserExtension.InitUser reads.
 */
namespace TimeTracker.Core.Interfaces
{
	public interface IUser
    {
		string PersonId { get; }
		string InstalledPrjrep { get; }
		string InstalledWo { get; }

		void ReloadUserInfo();
    }
}
