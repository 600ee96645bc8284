/*
 * Holds a workspace folder, read and written as the JSON key "workspace", and builds file paths
 * inside it.
 */
using Newtonsoft.Json;

namespace Scales.Models
{
    public class WorkSpaceModel
    {
        /// <summary>
        /// Папка
        /// </summary>
        [JsonProperty("workspace")]
        public string Path { get; set; }

        /// <summary>
        /// Joins the folder with the file name, so "scales.db" under folder D:\data gives
        /// D:\data\scales.db.
        /// </summary>
        public string GetDataBasePath(string dbFileName)
        {
            return System.IO.Path.Combine(Path, dbFileName);
        }
    }
}
