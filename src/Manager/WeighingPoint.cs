/*
 * One weighing position: its work number, the scale it belongs to and the result a weighing tool
 * writes. Result reads ResultModel's weight and is null without one.
 */
using Scales.Models;

namespace Scales.Manager
{
    public class WeighingPoint
    {
        public int Position { get; set; }
        public int? WorkNumber { get; set; }

        public bool Sucess { get; set; }
        /// <summary>
        /// Результат взвешивания кг
        /// </summary>
        public long? Result { get => ResultModel?.Weight; }
        /// <summary>
        /// Модель результата взвешивания
        /// </summary>
        public PainoTieto ResultModel{ get;set; }
        
        public ScaleModel Scales { get; set; }
    }
}
