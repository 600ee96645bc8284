/*
 * Entity row holding one application setting as a string key and value.
 */
namespace Scales.LiteEntity
{
    public partial class AppSettings
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
