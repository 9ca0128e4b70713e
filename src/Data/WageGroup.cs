/*
 * Twelve wage groups mapped by ServerValue to single letters, with each letter used once. Balance,
 * BalanceAccrual and BalanceWithdrawal therefore have the distinct codes "B", "A" and "W".
 */
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
    public enum WageGroup
    {
        [ServerValue("N")]
        Normal,
		[ServerValue("O")]
		Overtime,
		[ServerValue("F")]
		Absence,
		[ServerValue("T")]
		Increment,
		[ServerValue("B")]
		Balance,
		[ServerValue("R")]
		Break,
		[ServerValue("L")]
		Lunch,
		[ServerValue("S")]
		Specified,
		[ServerValue("A")]
		BalanceAccrual,
		[ServerValue("W")]
		BalanceWithdrawal,
		[ServerValue("U")]
		Information,
		[ServerValue("M")]
		ExtraTime
	}
}
