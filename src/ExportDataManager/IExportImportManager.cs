/*
 * Generic file export and import of typed data, chosen by path and data kind.
 */
namespace Scales.ExportDataManager
{
	public interface IExportImportManager
	{
		void Export<T>(string path, ExportImportDataType type, T data );

		T Import<T>(string path, ExportImportDataType type);
	}
}
