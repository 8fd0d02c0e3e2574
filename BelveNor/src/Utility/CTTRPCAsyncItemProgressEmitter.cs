namespace BelveNor.Utility
{
	/// <summary>
	/// Counts processed items of one stage at a time; safe to call from concurrent tasks. The event
	/// is raised under the lock, so handlers see the counts in order.
	/// </summary>
	public class CTTRPCAsyncItemProgressEmitter : ITTItemProgressEmitter
	{
		readonly object progressLock = new object();
		string stageMessage = string.Empty;
		uint processedItems;
		uint totalItems;

		public event ProgressEventHandler ProgressChanged;

		public uint ProcessedItemCount
		{
			get { lock (progressLock) { return processedItems; } }
		}

		public void EmitStatus(string message, uint itemsProcessed, uint totalItems)
		{
			lock (progressLock)
			{
				stageMessage = message;
				processedItems = itemsProcessed;
				this.totalItems = totalItems;
				ProgressChanged?.Invoke(stageMessage, processedItems, this.totalItems);
			}
		}

		public void EmitStatus(uint itemsProcessed = 1)
		{
			lock (progressLock)
			{
				processedItems += itemsProcessed;
				ProgressChanged?.Invoke(stageMessage, processedItems, totalItems);
			}
		}
	}
}
