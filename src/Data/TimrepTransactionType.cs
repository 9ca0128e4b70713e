/*
 * Seventeen transaction types mapped by ServerValue to single letters. Three members use the
 * lowercase "i", "u" and "f", whose uppercase forms belong to InNormal, OutNormal and OutAbsence,
 * so the codes differ only by case.
 */
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
	public enum TimrepTransactionType
	{
		[ServerValue("I")]
		InNormal,
		[ServerValue("J")]
		InOvertimeCash,
		[ServerValue("K")]
		InOvertimeComp,
		[ServerValue("L")]
		InSwitch,
		[ServerValue("M")]
		InAbsence,
		[ServerValue("N")]
		InTravel,
		[ServerValue("O")]
		InOrganization,
		[ServerValue("U")]
		OutNormal,
		[ServerValue("V")]
		OutOvertimeCash,
		[ServerValue("W")]
		OutOvertimeComp,
		[ServerValue("X")]
		OutLunch,
		[ServerValue("Y")]
		OutSwitch,
		[ServerValue("F")]
		OutAbsence,
		[ServerValue("G")]
		OutTravel,
		[ServerValue("i")]
		InTeam,
		[ServerValue("u")]
		OutTeam,

		[ServerValue("f")]
		FutureAbsence,
	}
}
