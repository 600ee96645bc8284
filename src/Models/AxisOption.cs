using System;

namespace Scales.Models
{
    /// <summary>
    /// Measured mass, tolerance and permissible-load figures for one axle, along with its
    /// axle-group figures.
    /// </summary>
    public class AxisOption
    {
        private int Index;
        public bool InReport { get; set; }
        public AxisOption(int index)
        {
            Index = index;
        }
        /// <summary>
        /// Признак пневмоподвески
        /// </summary>
        public bool IsPneumatics { get; set; }
        /// <summary>
        /// Признак сдвоенности
        /// </summary>
        public bool IsBiaxial { get; set; }
        /// <summary>
        /// Расстояние между осями
        /// </summary>
        public int Distance { get; set; }
        /// <summary>
        /// Фактическая масса ТС, приходящаяся на данную ось
        /// </summary>
        public int ActualMass { get; set; }
        /// <summary>
        /// Фактическая масса ТС, приходящаяся на данную ось (от погрешности)
        /// </summary>
        public int ActualMassWithError { get; set; }
        /// <summary>
        /// Абсолютная погрешность
        /// </summary>
        public int ErrorMeasurement { get; set; }
        /// <summary>
        /// Величина превышения по специальному разрешению (кг)
        /// </summary>
        public int SpecialExcess { get; set; }
        /// <summary>
        /// Величина превышения по специальному разрешению (%)
        /// </summary>
        public double SpecialExcessPercent { get; set; }
        /// <summary>
        /// Признак перегрузки по специальному разрешению
        /// </summary>
        public bool SpecialOverload { get; set; }
        /// <summary>
        /// Величина превышения (кг)
        /// </summary>
        public int Excess { get; set; }
        /// <summary>
        /// Величина превышения (%)
        /// </summary>
        public double ExcessPercent { get; set; }
        /// <summary>
        /// Величина перегрузки на одиночную ось
        /// </summary>
        public int SingleExcess { get; set; }
        /// <summary>
        /// Percent counterpart of SingleExcess.
        /// </summary>
        public double SingleExcessPercent { get; set; }
        /// <summary>
        /// Признак перегрузки
        /// </summary>
        public bool Overweight { get; set; }
        /// <summary>
        /// Допустимоя нагрузка для двухколёсных с издержками
        /// </summary>
        public int PermissibleStandardAvailabilityPermits { get; set; }

        /// <summary>
        /// Допустимоя нагрузка для двухколёсных
        /// </summary>
        public int PermissibleStandard { get; set; }

        /// <summary>
        /// допустимоя Нагрузка для ТС по осям
        /// </summary>
        public int ApplicableStandard { get; set; }

        /// <summary>
        /// допустимоя Нагрузка одиночной оси
        /// </summary>
        public int SinglePermissibleStandart { get; set; }

        /// <summary>
        /// Тип группы осей
        /// </summary>
        public int GroupType { get; set; }

        /// <summary>
        /// Первая ли это ось в группе
        /// </summary>
        public bool GroupFirstAxis { get; set; }

        /// <summary>
        /// Фактическая масса приходящая на группу осей
        /// </summary>
        public int GroupActualMass { get; set; }

        /// <summary>
        /// Фактическая масса приходящая на группу осей (от погрешности)
        /// </summary>
        public int GroupActualMassWithError { get; set; }

        /// <summary>
        /// Уровень погрешности группы осей
        /// </summary>
        public int GroupError { get; set; }

        /// <summary>
        /// Допустимая масса группы осей
        /// </summary>
        public int GroupPermissibleStandart { get; set; }

        /// <summary>
        /// Величина перегрузки для группы осей (кг)
        /// </summary>
        public int GroupExcess { get; set; }

        /// <summary>
        /// Величина перегрузки для группы осей (%)
        /// </summary>
        public double GroupExcessPercent { get; set; }

        /// <summary>
        /// Перегурзка для группы осей
        /// </summary>
        public bool GroupOverweight { get; set; }

        /// <summary>
        /// Признак неравномерной нагрузки
        /// </summary>
        public bool AllowUnevenLoad { get; set; }

        /// <summary>
        /// Индикатор использоваия оси (для интерфейса)
        /// </summary>
        public bool UsedAxis { get; set; }


        /// <summary>
        /// Upper bounds are inclusive: 1000 gives DT_1, 1001 to 1300 gives DT1_13, and 2501 or more
        /// gives DT25. Zero or negative distances also fall into DT_1.
        /// </summary>
        public AxesDistanceType DistanceType
        {
            get
            {
                if(Distance <= 1000)
                return AxesDistanceType.DT_1;
                if(Distance <= 1300)
                return AxesDistanceType.DT1_13;
                if(Distance <= 1800)
                return AxesDistanceType.DT13_18;
                if(Distance <= 2500)
                return AxesDistanceType.DT18_25;
                else
                return AxesDistanceType.DT25;
            }
        }

        /// <summary>
        /// True when the axle has air suspension, is twin, or both.
        /// </summary>
        public bool PneumoOrGable
        {
            get { return IsPneumatics || IsBiaxial; }
        }

        /// <summary>
        /// A zero PermissibleStandard reads as "not calculated", so a computed standard of 0 is
        /// indistinguishable from no calculation.
        /// </summary>
        public bool IsCalculated
        {
            get { return PermissibleStandard != 0; } 
        }
    }
}
