/*
 * Envelope for exported data: version, data type code, payload and a Key field. Key holds the
 * version key before export and the content hash after it.
 */
namespace Scales.ExportDataManager
{
    public class ExportImportModel<T>
    {

        public ExportImportModel(int version, ExportImportDataType dataType, T data)
        {
            Version = version;
            DataType = (int)dataType;
            Data = data;
            Key = GetKeyForVersion(version);
        }

        public static string GetKeyForVersion(int version)
        {
            switch (version)
            {
                case 1:
                    return new string("--EXPORT_KEY_PLACEHOLDER_V1--".ToCharArray());
               default:
                    return null;
            }
        }

        public int Version { get; set; }
        public T Data { get; set; }

        public int DataType { get; set; }

        public string Key { get; set; }


        public bool IsValid(string text)
        {
            
            // Swaps the stored hash back for the version 1 key and hashes the trimmed result. A
            // match means the text equals what Export hashed.
            return text.Trim().Replace(Key, GetKeyForVersion(1)).Md5Hash() == Key;
        }
    }
}
