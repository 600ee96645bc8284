using System;

namespace Scales.Models
{
    public class GlobalSettings
    {

        public GlobalSettings()
        {
            // These are the defaults for a new instance. Copy overwrites every one of them,
            // because its initializer runs after this constructor.
            MeasuringMode = "Статический";
            RegionSelected = RegionType.Tatarstan;
            // DateTime.Now is read twice, so the two dates can differ by a few ticks beyond the
            // one month. AddMonths clamps to month end: January 31 gives February 28 or 29.
            RouletteVerificationDate = DateTime.Now;
            RouletteVerificationEndDate = DateTime.Now.AddMonths(1);
            SpvkOrPpvk = 0;
        }

        /// <summary>
        /// Организация эксплуатирующая весы
        /// </summary>
        public string OrganizationName { get; set; }
        /// <summary>
        /// Месторасположение весов
        /// </summary>
        public string OrganizationAddress { get; set; }
        /// <summary>
        /// Наименоание весов
        /// </summary>
        public string ScalesName { get; set; }

        /// <summary>
        /// Серийный номер весов в Системе повеки Весовымерных Комплексов
        /// </summary>
        public int? SPVK { get; set; }

        /// <summary>
        /// Номер рулетки
        /// </summary>
        public string RouletteNumber { get; set; }

        /// <summary>
        /// Дата поверки Рулетки
        /// </summary>
        public DateTime RouletteVerificationDate { get; set; }

        /// <summary>
        /// Режим взвешивания
        /// </summary>
        public string MeasuringMode { get; set; }

        /// <summary>
        /// Дата окончания срока поверки рулетки
        /// </summary>
        public DateTime RouletteVerificationEndDate { get; set; }

        /// <summary>
        /// Регион
        /// </summary>
        public RegionType RegionSelected { get; set; }

        /// <summary>
        /// Номер поверки
        /// </summary>
        public string RouletteVereficationNumber { get; set; }

        /// <summary>
        /// Показывать численную величину перегрузки (иначе только признак перегрузки)
        /// </summary>
        public bool ShowFullOverweight { get; set; }

        /// <summary>
        /// тип выводимого номера
        /// </summary>
        public int SpvkOrPpvk { get; set; }

        /// <summary>
        /// Параметры оплаты (json строка)
        /// </summary>
        public string PaymentOptions { get; set; }


        /// <summary>
        /// Property-by-property copy. A property added to this class must be added here as well, or
        /// Copy drops it and the copy keeps the constructor default. Strings are immutable, so
        /// sharing them does not link the two instances.
        /// </summary>
        public GlobalSettings Copy()
        {
            return new GlobalSettings
            {
                SPVK = SPVK,
                RouletteNumber = RouletteNumber,
                RouletteVerificationDate = RouletteVerificationDate,
                RouletteVerificationEndDate = RouletteVerificationEndDate,
                RegionSelected = RegionSelected,
                RouletteVereficationNumber = RouletteVereficationNumber,
                MeasuringMode = MeasuringMode,
                ShowFullOverweight = ShowFullOverweight,
                PaymentOptions = PaymentOptions,
                SpvkOrPpvk = SpvkOrPpvk,
                OrganizationName = OrganizationName,
                OrganizationAddress = OrganizationAddress,
                ScalesName = ScalesName,
            };
        }
    }
}
