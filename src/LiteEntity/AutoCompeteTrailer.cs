/*
 * Entity row of stored trailer details, including owner, registration mark and axle data kept as
 * one string.
 */
namespace Scales.LiteEntity
{
    public partial class AutoCompeteTrailer
    {
        public long Id { get; set; }
        public string TrailerModel { get; set; }
        public string TrailerOwner { get; set; }
        public string TrailerBrand { get; set; }
        public string TrailerRegMark { get; set; }
        public string TrailerOwnerAddress { get; set; }
        public string AxisData { get; set; }
    }
}
