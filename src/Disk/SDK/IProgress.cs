/*
 * Receives progress as current and total counts, both unsigned 64-bit values.
 */
namespace Disk.SDK
{
	public interface IProgress
	{
		void UpdateProgress(ulong current, ulong total);
	}
}
