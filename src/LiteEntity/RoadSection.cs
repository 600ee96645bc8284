/*
 * Entity row of a road section with numeric length and type code.
 */
namespace Scales.LiteEntity
{
    public partial class RoadSection
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long Length { get; set; }
        public long RoadType { get; set; }
    }
}
