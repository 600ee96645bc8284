using Newtonsoft.Json;
using System.IO;

namespace Scales.ExportDataManager
{
    public class ExportImportManager : IExportImportManager
    {
        public void Export<T>(string path, ExportImportDataType type,T o)
        {
            var key = ExportImportModel<T>.GetKeyForVersion(1);
            var exportImportStruct = new ExportImportModel<T>(1, ExportImportDataType.Weighing, o);


            var text = JsonConvert.SerializeObject(exportImportStruct);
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


        public T Import<T>(string path,ExportImportDataType type)
        {
            var text =File.ReadAllText(path);
            
            try
            {
                var exportImportStruct = JsonConvert.DeserializeObject<ExportImportModel<T>>(text);
                if (exportImportStruct.IsValid(text))
                {
                    return exportImportStruct.Data;

                }
            }
            catch(System.Exception ex)
            {

            }
            return default(T);
        }
    }
}
