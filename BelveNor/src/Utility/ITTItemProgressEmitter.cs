namespace BelveNor.Utility
{
	public interface ITTItemProgressEmitter
	{
		/// <summary>
		/// Starts a stage: sets its message and total and resets the processed count.
		/// </summary>
		void EmitStatus(string message, uint itemsProcessed, uint totalItems);

		/// <summary>
		/// Adds to the processed count of the current stage.
		/// </summary>
		void EmitStatus(uint itemsProcessed = 1);
	}
}
