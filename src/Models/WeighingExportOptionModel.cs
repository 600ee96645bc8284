using System;
using Newtonsoft.Json;

namespace Scales.Models
{
    /// <summary>
    /// No JsonProperty here, so the keys are written as FromDate and ToDate.
    /// </summary>
    public class WeighingExportOptionModel
    {
        /// <summary>
        /// С какой даты
        /// </summary>
        public DateTime FromDate { get; set; }

        /// <summary>
        /// По какую дату
        /// </summary>
        public DateTime ToDate { get; set; }
    }
}
