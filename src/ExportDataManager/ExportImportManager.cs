/*
 * Writes data to a JSON file stamped with a hash and reads it back only if that hash checks out.
 * Export serializes an ExportImportModel carrying the version 1 key, then replaces the key with
 * the hash of the whole text. Import deserializes the file and lets IsValid undo that swap to
 * recheck the hash.
 */
using Newtonsoft.Json;
using System.IO;

namespace Scales.ExportDataManager
{
    public class ExportImportManager : IExportImportManager
    {
        public void Export<T>(string path, ExportImportDataType type,T data)
        {
            var key = ExportImportModel<T>.GetKeyForVersion(1);
            var exportImportModel = new ExportImportModel<T>(1, ExportImportDataType.Weighing, data);


            var text = JsonConvert.SerializeObject(exportImportModel);
            // The hash is taken over text that still contains the key, which is exactly the text
            // IsValid rebuilds before hashing.
            text = text.Replace(key, StringExtensions.Md5Hash(text));
            File.WriteAllText(path, text);
        }

        static byte[] GetBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        static string GetString(byte[] bytes)
        {
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }


        /// <summary>
        /// A parse error or a failed check yields default(T). A missing or unreadable file still
        /// throws, because ReadAllText sits outside the try.
        /// </summary>
        public T Import<T>(string path,ExportImportDataType type)
        {
            var text =File.ReadAllText(path);
            
            try
            {
                var exportImportModel = JsonConvert.DeserializeObject<ExportImportModel<T>>(text);
                if (exportImportModel.IsValid(text))
                {
                    return exportImportModel.Data;

                }
            }
            catch(System.Exception ex)
            {

            }
            return default(T);
        }
    }
}
