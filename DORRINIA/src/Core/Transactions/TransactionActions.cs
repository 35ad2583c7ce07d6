/*
 * Names the two transaction actions; with no explicit values, Commit is 0 and Rollback is 1.
 */
namespace DORRINIA.Core.Transactions
{
	public enum TransactionActions
	{ Commit, Rollback }
}
