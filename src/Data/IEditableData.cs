/*
 * Locally editable record with a fixed account day, plus a settable sync state and a linked
 * TransitionRow.
 */
using System;
using Ifs.Uma.Data.Transitions;
using TimeTracker.Core;

namespace TimeTracker.Data
{
	public interface IEditableData
	{
		DateTime AccountDay { get; }
		SynchronizationState SyncState { get; set; }
		TransitionRow SyncRow { get; set; }
	}
}
