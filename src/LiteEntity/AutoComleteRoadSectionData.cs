/*
 * Entity row of saved road section entries, with length and load capacity kept as text.
 */
namespace Scales.LiteEntity
{
    public partial class AutoComleteRoadSectionData
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Length { get; set; }
        public string LoadBearingCapacity { get; set; }
    }
}
