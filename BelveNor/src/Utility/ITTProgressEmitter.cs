/*
 * Exposes the progress event that handlers subscribe to for item counts.
 */
namespace BelveNor.Utility
{
	public interface ITTProgressEmitter
	{
		event ProgressEventHandler ProgressChanged;
	}
}
