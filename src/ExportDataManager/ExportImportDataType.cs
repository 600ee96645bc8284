/*
 * Kinds of exportable data; Weighing is 1, so the default zero names no member.
 */
namespace Scales.ExportDataManager
{
	public enum ExportImportDataType
	{
		Weighing = 1,
	}
}
