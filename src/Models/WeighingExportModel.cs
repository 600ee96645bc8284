using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Scales.Models
{
    /// <summary>
    /// Root of an export file. The JsonProperty strings define the file format, so changing them
    /// breaks reading of existing exports, while renaming the C# properties does not.
    /// </summary>
    public class WeighingsExportModel
    {
        /// <summary>
        /// Опции экспорта
        /// </summary>
        [JsonProperty("export_options")]
        public WeighingExportOptionModel ExportOptions { get; set; }

        /// <summary>
        /// Инсталляция
        /// </summary>
        [JsonProperty("installation")]
        public InstanceModel Installation { get; set; }

        /// <summary>
        /// Взвешивания
        /// </summary>
        [JsonProperty("weighings")]
        public List<WeighingExportModel> Weighings { get; set; }
    }

    /// <summary>
    /// One weighing record. Keys are snake_case through JsonProperty. DateTime values use the
    /// Json.NET default ISO 8601 form.
    /// </summary>
    public class WeighingExportModel
    {
        /// <summary>
        /// Идентификатор записи в БД
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Сохранено
        /// </summary>
        [JsonProperty("saved")]
        public bool Saved { get; set; }

        /// <summary>
        ///Дата начала взвешивания
        /// </summary>
        [JsonProperty("weighings_date")]
        public DateTime WeighingsDate { get; set; }

        /// <summary>
        /// Параметры взвешивания в строке (в формате json)
        /// </summary>
        [JsonProperty("weighing_options")]
        public string WeighingOptions { get; set; }

        /// <summary>
        /// Напечетано
        /// </summary>
        [JsonProperty("printed")]
        public bool Printed { get; set; }

        /// <summary>
        /// Количество печатей
        /// </summary>
        [JsonProperty("printed_count")]
        public int PrintedCount { get; set; }

        /// <summary>
        /// Дата сохранения взвешивания
        /// </summary>
        [JsonProperty("save_date")]
        public DateTime SaveDate { get; set; }

        /// <summary>
        /// Выполняется условие перегрузки 
        /// </summary>
        [JsonProperty("overweight")]
        public bool Overweight { get; set; }

        /// <summary>
        /// Выполняется условие перегрузки на ось в группе
        /// </summary>
        [JsonProperty("axis_overweight")]
        public bool AxisOverweight { get; set; }

        /// <summary>
        /// Stored as a string rather than a typed value.
        /// </summary>
        [JsonProperty("work_space_id")] 
        public string WorkSpaceId { get; set; }
    }
}
