/*
 * Data model for a weighing act and what is built from it. WeighingOptions carries everything an
 * act records (vehicle, axes, road sections, limits and results) and is stored as JSON.
 * WeightLabels deserializes that JSON into a flat row for lists, and RoadSectionModel derives load
 * capacity from its road type. A test constructor fills WeighingOptions with fixed values.
 */
using Newtonsoft.Json;
using Scales.Manager;
using Scales.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scales.Models
{
    /// <summary>
    /// Stored act record; the act details sit in WeighingOptions.
    /// </summary>
    public class WeighingModel
    {
        public int Id { get; set; }
        public bool Saved { get; set; }
        public bool? Overweight { get; set; }
        public WeighingOptions WeighingOptions { get; set; }
        public DateTime WeighingsDate { get; set; }
    }

    public class RoadSectionModel
    {
        /// <summary>
        /// Defaulting to RoadType6 gives a new section a capacity of 6, so only Name and Length
        /// decide IsValid.
        /// </summary>
        public RoadSectionModel()
        {
            RoadType = RoadTypes.RoadType6;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public int Length { get; set; }
        public double LoadBearingCapacity { get => GetLoadBearingCapacity(); }
        /// <summary>
        /// Known road types map to 6, 10 and 11.5; any other value gives 0, which makes IsValid
        /// fail.
        /// </summary>
        private double GetLoadBearingCapacity()
        {
            switch (RoadType)
            {
                case RoadTypes.RoadType6:
                    return 6d;

                case RoadTypes.RoadType10:
                    return 10d;

                case RoadTypes.RoadType115:
                    return 11.5;

                default:
                    return 0d;
            }
        }

        public RoadTypes RoadType { get; set; }

        /// <summary>
        /// For example, a named section 3 long with RoadType10 is valid. An empty or null name, a
        /// length of 0 or below, or an unmapped road type is not.
        /// </summary>
        public bool IsValid()
        {
            return Name != null &&
                Name.Length > 0 &&
                Length > 0 &&
                LoadBearingCapacity > 0.0;
        }
        /// <summary>
        /// Joins length, name and road type name with no separator, so length 3, name "K-02" and
        /// RoadType6 give "3K-02RoadType6".
        /// </summary>
        public string Hash()
        {
            return $"{Length}{Name}{RoadType}";
        }
    }

    /// <summary>
    /// Json.NET writes its public properties and its two public fields; properties marked
    /// JsonIgnore are left out.
    /// </summary>
    public class WeighingOptions
    {
        public string RouletteNumber;
        public SpecialResolutionOptions SpecialResolutionOptions;

        /// <summary>
        /// The backing field is not written itself; the PaymentOptions property carries its value
        /// into JSON.
        /// </summary>
        [JsonIgnore]
        private string _paymentOptions;

        /// <summary>
        /// Json.NET constructs through this one. Lists and nested options stay null until set, and
        /// Scales and DataAxisOptions throw until AxisResults and AxisOptions exist.
        /// </summary>
        public WeighingOptions()
        {
            
        }

        public string PaymentOptions
        {
            // A null value reads as the built-in payment text. Serializing an unset instance
            // therefore stores that text, and it comes back as an explicit value.
            get { 
                return _paymentOptions ?? "Наименование получателя платежа: УФК по Примерному краю (КГКУ \"Дорожное управление\" л/с 00000000000) ИНН: 0000000000 КПП: 000000000 Номер счета получателя платежа: 00000000000000000000 Наименование банка: ОТДЕЛЕНИЕ ОБРАЗЦОВО Г.ОБРАЗЦОВО БИК: 000000000 Наименование платежа: возмещение вреда причиняемого автомобильным дорогам регионального и межмуниципального значения транспортными средствами, осуществляющими перевозки тяжеловесных и (или) крупногабаритных грузов, зачисляемого в бюджеты субъектов Российской Федерации.Код бюджетной классификации: 00000000000000000000 Код ОКТМО: 00000000"; }
            set { _paymentOptions = value; }
        }
        /// <summary>
        /// Fills the act with fixed test values and creates the nested truck, trailer and special
        /// resolution objects, so none of them is null.
        /// </summary>
        public WeighingOptions(bool test)
        {
            Version = 1;
            SpecialResolutionOptions = new SpecialResolutionOptions();
            TrailerOptions = new TrailerOptions();
            TrailerOptions.TrailerBrand = "Test trailer";
            TrailerOptions.TrailerModel = "test";
            TrailerOptions.TrailerRegMark = "P1564 22";
            TruckOptions = new TruckOptions();
            TruckOptions.TruckBrand = "ИСУЗДУ";
            TruckOptions.TruckModel = "b340";
            TruckOptions.TruckRegMark = "P186YY22";
            AxisOptions = Enumerable.Range(0, 14).Select(i => new AxisOption(i)).ToList();
            ActNumber = 683;
            CargoType = CargoTypes.Divisible;
            WeigherPlace = "г.Образцово, Примерный тракт, 1";
            OrganizationName = "КГКУ \"Дорожное управление\"";
            Overweight = true;
            ScalesName = "ВА-20П";
            CargoTypeCaption = "ПРОДУКТЫ ПИТАНИЯ";
            Overweight = true;
            ActualMassWithError = 15000;
            Excess = 5000;
            ErrorMeasurement = 0.5;
            // Only the date part is kept: midnight of the current day.
            WeighingsDate = DateTime.Now.Date;
            WeigherPlaceOwner = "test";
            WeightCount = 4;
            ErrorMeasurement = 20;
            SPVK = 2;
            RouletteNumber = "sdf";
            RouletteVereficationNumber = "094780";
            RouletteVereficationDate = DateTime.Now;
            RouletteVereficationEndDate = DateTime.Now;
            OrganizationAddress = "Г.ОБРАЗЦОВО УЛ.ПРИМЕРНАЯ Д.1 КВ.1";
            CargoVectorCaption = "АЛТ.КР.С.ЧЕРЕМНОЕ-Г.НОВОСИБИРСК";
            RoadSections = new List<RoadSectionModel>();
            RoadSections.Add(new RoadSectionModel() { Length = 3, RoadType = RoadTypes.RoadType6, Name = "H-3105" });
            RoadSections.Add(new RoadSectionModel() { Length = 11, RoadType = RoadTypes.RoadType6, Name = "H-3104" });
            RoadSections.Add(new RoadSectionModel() { Length = 17, RoadType = RoadTypes.RoadType6, Name = "K-02" });
            RoadSections.Add(new RoadSectionModel() { Length = 3, RoadType = RoadTypes.RoadType6, Name = "K-03" });
            // Matches the sum of the section lengths above: 3 + 11 + 17 + 3 = 34.
            FullDistance = 34;
            WeigherName = "test";
            IsSpecialResolutionEnable = false;
            TypeTransportation = "Межрегиональная";
            // Twelve axes numbered 1 to 12; the first four are used and the rest are not, and only
            // the first carries an actual mass.
            AxisOptions = new List<AxisOption>()
            {
                new AxisOption(1)
                {
                    Distance = 1330, ActualMass = 4,
                    UsedAxis = true
                },
                new AxisOption(2)
                {
                    Distance = 3780,
                    UsedAxis = true
                },
                new AxisOption(3)
                {
                    Distance = 2500,
                    UsedAxis = true
                },
                new AxisOption(4)
                {
                    Distance = 2500,
                    UsedAxis = true
                },
                new AxisOption(5)
                {
                    Distance = 2500,
                    UsedAxis = false
                },
                new AxisOption(6)
                {
                    Distance = 2500,
                    UsedAxis = false
                },
                new AxisOption(7)
                {
                    Distance = 2500,
                    UsedAxis = false
                },
                new AxisOption(8)
                {
                    Distance = 2500,
                    UsedAxis = false
                },
                new AxisOption(9)
                {
                    Distance = 2500,
                    UsedAxis = false
                },
                new AxisOption(10)
                {
                    Distance = 2500,
                    UsedAxis = false
                },
                new AxisOption(11)
                {
                    Distance = 2500,
                    UsedAxis = false
                },
                new AxisOption(12)
                {
                    Distance = 2500,
                    UsedAxis = false
                }
            };
            IsSpecialResolutionEnable = false;
            TruckProcessId = 1;
            TruckProcessId = 1;
            TruckProcessId = 10;
            TruckProcessId = 111;
            ApplicableStandard = 12;
            SpecialExcess = 12;
            SpecialExcessPercent = 10;
            SpecialOverload = true;
            ExcessPersent = 12;
            Overload = false;
            ViolationType = ViolationType.FullAndAxis;
            ViolationTypeName = "test";
            // Empty, so Scales on this instance returns an empty list.
            AxisResults = new List<Manager.WeighingPoint>();
            Id = 1;
            RegionSelected = RegionType.Altai;
            SpvkOrPpvk = "test";
        }

        public int FullDistance { get; set; }
        public int? SPVK { get; set; }
        public string RouletteVereficationNumber { get; set; }
        public DateTime RouletteVereficationDate { get; set; }
        public DateTime RouletteVereficationEndDate { get; set; }
        public string OrganizationAddress { get; set; }
        public string TypeTransportation { get; set; }


        [JsonIgnore]
        public List<ScaleModel> Scales { get => AxisResults.Select(a => a.Scales).DistinctBy(a => a.WorkNumber).OrderBy(a => a.WorkNumber).ToList(); }

        public List<RoadSectionModel> RoadSections { get; set; }
        public DateTime WeighingsDate { get; set; }
        public int Version { get; set; }
        public string WeigherName { get; set; }
        public string WeigherPlace { get; set; }
        public string WeigherPlaceOwner { get; set; }
        /// <summary>
        /// Copied into WeightLabels, where it sets the row colour and the yes/no label.
        /// </summary>
        public bool Overweight { get; set; }
        public bool IsSpecialResolutionEnable { get; set; } //Признак наличия разрешения спец.
        public string OrganizationName { get; set; }
        public string ScalesName { get; set; }
        public TrailerOptions TrailerOptions { get; set; }
        public TruckOptions TruckOptions { get; set; }
        public string CargoTypeCaption { get; set; }
        public string CargoVectorCaption { get; set; }
        public CargoTypes CargoType { get; set; }
        /// <summary>
        /// Divisible gives one text; every other cargo type gives the other.
        /// </summary>
        public string CargoTypeText { get => CargoType == CargoTypes.Divisible ? "Делимый" : "Неделимый"; }
        public RoadTypes RoadType { get; set; }
        /// <summary>
        /// Unlike RoadSectionModel's capacity, an unmapped road type reads as "10" here, not 0.
        /// </summary>
        public string RoadTypeText
        {
            get
            {
                switch (RoadType)
                {
                    case RoadTypes.RoadType6:
                        return "6";

                    case RoadTypes.RoadType10:
                        return "10";

                    case RoadTypes.RoadType115:
                        return "11.5";

                    default:
                        return "10";
                }
            }
        }
        public bool SpringRestrictionsEnabled { get; set; }
        public List<AxisOption> AxisOptions { get; set; }

        [JsonIgnore]
        public List<AxisOption> DataAxisOptions { get => AxisOptions.Where(a => a.InReport).ToList(); }
        public int TruckProcessId { get; set; }
        public int TrailerProcessId { get; set; }
        /// <summary>
        /// WeightLabels shows this as the ActualWeight text.
        /// </summary>
        public int Weight { get; set; }
        public int PermissibleStandard { get; set; }
        public int? PermissibleStandardAvailabilityPermits { get; set; }
        public int ApplicableStandard { get; set; }
        public double ErrorMeasurement { get; set; }
        public int ActualMassWithError { get; set; }
        public int SpecialExcess { get; set; }
        public double SpecialExcessPercent { get; set; }
        public bool SpecialOverload { get; set; }
        public int Excess { get; set; }
        public double ExcessPersent { get; set; }
        public bool Overload { get; set; }
        public ViolationType ViolationType { get; set; }
        public string ViolationTypeName { get; set; }
        /// <summary>
        /// Stored point results; Scales is derived from them.
        /// </summary>
        public List<Manager.WeighingPoint> AxisResults { get; set; }
        public long ActNumber { get; set; }
        public long Id { get; set; }
        public RegionType RegionSelected { get; set; }
        public string SpvkOrPpvk { get; set; }
        public int WeightCount { get; set; }
        public int BorderIndex { get; set; }
        public int AxisCount { get; set; }
        public int TrailerAxisCount { get; set; }
        public int TruckAxisCount { get; set; }
        public bool IsManualLimits { get; set; }

        
    }

    /// <summary>
    /// Flat row for an act list, built from one act's JSON.
    /// </summary>
    public class WeightLabels
    {
        public WeighingOptions options;
        public WeightLabels()
        {

        }
        /// <summary>
        /// A null or empty string leaves every property at its default and options null; invalid
        /// JSON throws from JsonConvert.
        /// </summary>
        public WeightLabels(string option)
        {
            if (!string.IsNullOrEmpty(option))
            {
                options = JsonConvert.DeserializeObject<WeighingOptions>(option);
                Place = options.WeigherPlace;
                if (options.IsSpecialResolutionEnable && options.SpecialResolutionOptions != null)
                {
                    SpecialResolutionNumber = options.SpecialResolutionOptions.SpecialResolutionNumber;
                }
                else {
                    SpecialResolutionNumber = Settings.No;
                }
                Violation = options.ViolationTypeName;
                Date = options.WeighingsDate;
                ActualWeight = options.Weight.ToString();
                // Both Id and SavedId take the act number, cast from long to int.
                Id = (int)options.ActNumber;
                // This check sets the final SpecialResolutionNumber. When enabled it gives the
                // resolution number, or an empty string if SpecialResolutionOptions is null; when
                // disabled it gives the literal text.
                if (options.IsSpecialResolutionEnable)
                {
                    SpecialResolutionNumber = options.SpecialResolutionOptions != null ? options.SpecialResolutionOptions.SpecialResolutionNumber : "";
                }
                else
                {
                    SpecialResolutionNumber = "Нет";
                }
                // RegMark falls back to an empty string, and Tractor and Trailer to Settings.No,
                // when the options or the mark are null.
                RegMark = options.TruckOptions?.TruckRegMark ?? "";
                Tractor = options.TruckOptions == null ? Settings.No : (options.TruckOptions.TruckRegMark ?? Settings.No);
                Trailer = options.TrailerOptions == null ? Settings.No : (options.TrailerOptions.TrailerRegMark ?? Settings.No);
                Overweight = options.Overweight;
                SavedId = (int)options.ActNumber;
            }
        }
        public int Id { get; set; }
        public int SavedId { get; set; }
        public DateTime Date { get; set; }

        /// <summary>
        /// Day-month-two-digit-year here; TimeLabel gives 24-hour hours and minutes.
        /// </summary>
        public string DateLabel { get => Date.ToString("dd-MM-yy"); }
        public string TimeLabel { get => Date.ToString("HH:mm"); }
        public string Place { get; set; }
        public string SpecialResolutionNumber { get; set; }
        public string Violation { get; set; }
        public string Tractor { get; set; }
        public string Trailer { get; set; }
        public string RegMark { get; set; }
        public string ActualWeight { get; set; }
        public string OverweightLabel { get => Overweight ? Settings.Yes : Settings.No; }
        public bool Overweight { get; set; }
        /// <summary>
        /// Red when overweight and white otherwise; a new brush is created on every read.
        /// </summary>
        public System.Windows.Media.SolidColorBrush RowColor => Overweight ? new System.Windows.Media.SolidColorBrush(System.Drawing.Color.Red.ToMediaColor()) : new System.Windows.Media.SolidColorBrush(System.Drawing.Color.White.ToMediaColor()); 
    }

    internal class Axis
    {
        public List<int> WeigherNumber { get; set; }
        public List<float> WeightWheel { get; set; }
    }
}
