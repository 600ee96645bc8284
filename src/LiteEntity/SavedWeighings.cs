/*
 * Entity row linking a saved entry to its Weighings record.
 */
namespace Scales.LiteEntity
{
    public partial class SavedWeighings
    {
        public long Id { get; set; }
        public long WeighingId { get; set; }
    
        public virtual Weighings Weighings { get; set; }
    }
}
