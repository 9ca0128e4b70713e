/*
 * Nine task transaction types, declared without ServerValue attributes.
 */
namespace TimeTracker.Data
{
	public enum JtTaskTransactionType
	{
		Personnel,
		Tools,
        External,
        Expenses,
		RePosting,
		WorkTaskInventory,
		WorkTaskHR,
		WorkTaskPurchase,
		WorkTaskRental
	}
}
