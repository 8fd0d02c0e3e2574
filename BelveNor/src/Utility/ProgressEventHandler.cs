/*
 * Receives a stage message together with its processed and total item counts.
 */
namespace BelveNor.Utility
{
	public delegate void ProgressEventHandler(string message, uint itemsProcessed, uint totalItems);
}
