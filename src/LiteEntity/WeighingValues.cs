/*
 * Entity row for one reading: value, success flag and position, linked to its scale by ScaleId and
 * to its progress step by ProcessId.
 */
namespace Scales.LiteEntity
{
    public partial class WeighingValues
    {
        public long Id { get; set; }
        public decimal WeighingValue { get; set; }
        public bool Sucess { get; set; }
        public short Position { get; set; }
        public long ScaleId { get; set; }
        public long ProcessId { get; set; }
    
        public virtual Scales Scales { get; set; }
        public virtual WeighingProgress WeighingProgress { get; set; }
    }
}
