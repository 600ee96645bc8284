/*
 * Describes the JSON update manifest read by UpdateManager. The update_map entries lead from one
 * build number to another, and the versions entries describe each build's file, description and
 * list of updates.
 */
using Newtonsoft.Json;

namespace Scales.UpdateManager
{
    public class AppUpdateData
    {
        [JsonProperty("update_map")]
        public UpdateMap[] UpdateMap { get; set; }

        [JsonProperty("versions")]
        public AppVersion[] Versions { get; set; }
    }
    public class UpdateMap
    {
        /// <summary>
        /// Compared with the running assembly's build number to find an upgrade path.
        /// </summary>
        [JsonProperty("from")]
        public int FromVersion { get; set; }
        [JsonProperty("to")]
        public int ToVersion { get; set; }
    }

    public class AppVersion
    {
        /// <summary>
        /// Matched against the ToVersion of the chosen map entry.
        /// </summary>
        [JsonProperty("version")]
        public int Version { get; set; }

        [JsonProperty("file_name")]
        public string FileName { get; set; }

        [JsonProperty("descriptions")]
        public string Descriptions { get; set; }

        [JsonProperty("updates")]
        public string[] Updates { get; set; }
    }
}
