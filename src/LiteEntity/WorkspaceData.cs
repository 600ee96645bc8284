/*
 * Entity row storing one workspace value under a string key.
 */
namespace Scales.LiteEntity
{
    public partial class WorkspaceData
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
