/*
 * Works out permissible loads for each axis, each axle group and the whole vehicle, then grades
 * measured weights against them. MathWeightingResult hands off to MathWeightingLimits, which
 * splits the numbered axes at borderIndex into a left and a right run of options.AxisOptions and
 * sends each run through MathVehicleLimits. There single axes are found first, and the runs
 * between them go to the double, triple or contiguous limit methods by length. MathWeightingLimits
 * then makes passes over the axes for masses, group totals, group checks and per-axis excess, and
 * ends by choosing the vehicle's ViolationType. Every result is written back into the passed
 * WeighingOptions and its AxisOptions, which are matched to the numbered view models by position.
 */
using Scales.DataBase;
using Scales.Manager;
using Scales.Models;
using Scales.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scales.ScalesMath
{
    public class ScalesMath: IScalesMath
    {
        private IDataBase dataBase;
        public ScalesMath(IDataBase dataBase)
        {
            this.dataBase = dataBase;
        }
        /// <summary>
        /// Builds an AxisDataContainer from the same inputs, then leaves all limit and weight
        /// results to MathWeightingLimits, which writes them into options.
        /// </summary>
        public void MathWeightingResult(List<AxisViewModel> asixContexts, int borderIndex, List<WeighingPoint> points, WeighingOptions options)
        {
            var container = new AxisDataContainer(asixContexts, options, borderIndex);
            MathWeightingLimits(asixContexts, borderIndex, options);
        }

        /// <summary>
        /// Permitted measuring error for one reading, a step function with inclusive upper bounds:
        /// 500 gives 10, 501 gives 20, 6000 gives 60 and anything above 6000 gives 100. Zero and
        /// negative readings fall in the first step, so an absent reading still costs 10.
        /// </summary>
        private int GetErrorOfWeight(int weight)
        {
            if (weight <= 500) return 10;
            if (weight <= 2000) return 20;
            if (weight <= 3000) return 30;
            if (weight <= 4000) return 40;
            if (weight <= 6000) return 60;
            return 100;
        }

        /// <summary>
        /// Sets every axis's single-axis norm and returns the indexes of axes that stand alone.
        /// Axis i is single when axes[i-1].DistanceType and its own DistanceType are both DT25; the
        /// first axis checks only its own value, the last only the one before it, and a one-axis
        /// list is always single. Example with DistanceTypes DT25, DT1_13, DT25, DT_1: axes 0 and 3
        /// are single, and axes 1 and 2 are left for a group. An empty list returns no indexes.
        /// </summary>
        private List<int> MathSingleAxesLimits(List<AxisOption> axes, WeighingOptions options)
        {
            List<int> singleAxesIndexes = new List<int>();
            for (int i = 0; i < axes.Count; i++)
            {
                //расчет нормы для одиночной оси
                int limit = 0;
                // A road type not listed here leaves the norm at 0.
                switch (options.RoadType)
                {
                    case RoadTypes.RoadType6:
                        if (axes[i].IsBiaxial) limit = 6000;
                        else limit = 5500;
                        break;
                    case RoadTypes.RoadType10:
                        if (axes[i].IsBiaxial) limit = 10000;
                        else limit = 9000;
                        break;
                    case RoadTypes.RoadType115:
                        if (axes[i].IsBiaxial) limit = 11500;
                        else limit = 10500;
                        break;
                }
                axes[i].SinglePermissibleStandart = limit;
                // Clearing GroupFirstAxis on every axis first means only the group methods, which
                // run after this, can set it, so a flag from an earlier call does not linger.
                axes[i].GroupFirstAxis = false;

                //определение одиночных осей
                if (axes.Count == 1
                    || (i == 0 && axes[i].DistanceType == AxesDistanceType.DT25)
                    || (i != 0 && i != axes.Count - 1 && axes[i - 1].DistanceType == AxesDistanceType.DT25 && axes[i].DistanceType == AxesDistanceType.DT25)
                    || (i == axes.Count - 1 && axes[i - 1].DistanceType == AxesDistanceType.DT25))
                    {
                        // Single axes get GroupType 1, no group limit, and their own norm as
                        // PermissibleStandard; the other axes keep their group fields until a
                        // group method sets them.
                        singleAxesIndexes.Add(i);
                        axes[i].GroupType = 1;
                        axes[i].GroupPermissibleStandart = 0;
                        axes[i].PermissibleStandard = limit;
                    }

            }
            // Indexes come out ascending because i only grows, and the slicing in
            // MathVehicleLimits relies on that order.
            return singleAxesIndexes;
        }

        /// <summary>
        /// Limit for a two-axis group, chosen by axes[0].DistanceType and the road type; the higher
        /// figure applies only when both axes are biaxial. The group limit is split evenly:
        /// RoadType10 with DT1_13 and both axes biaxial gives 14000 for the group and 7000 per
        /// axis. A DistanceType not listed leaves the limit 0.
        /// </summary>
        private void MathDoubleAxesLimits(List<AxisOption> axes, WeighingOptions options)
        {
            bool isBiaxialGroup = axes[0].IsBiaxial && axes[1].IsBiaxial;
            int groupSum = 0;
            switch (axes[0].DistanceType)
            {
                case AxesDistanceType.DT_1:
                    switch (options.RoadType)
                    {
                        case RoadTypes.RoadType6:
                            groupSum = isBiaxialGroup ? 9000 : 8000;
                            break;
                        case RoadTypes.RoadType10:
                            groupSum = isBiaxialGroup ? 11000 : 10000;
                            break;
                        case RoadTypes.RoadType115:
                            groupSum = isBiaxialGroup ? 12500 : 11500;
                            break;
                    }
                    break;
                case AxesDistanceType.DT1_13:
                    switch (options.RoadType)
                    {
                        case RoadTypes.RoadType6:
                            groupSum = isBiaxialGroup ? 10000 : 9000;
                            break;
                        case RoadTypes.RoadType10:
                            groupSum = isBiaxialGroup ? 14000 : 13000;
                            break;
                        case RoadTypes.RoadType115:
                            groupSum = isBiaxialGroup ? 16000 : 14000;
                            break;
                    }
                    break;
                case AxesDistanceType.DT13_18:
                    switch (options.RoadType)
                    {
                        case RoadTypes.RoadType6:
                            groupSum = isBiaxialGroup ? 11000 : 10000;
                            break;
                        case RoadTypes.RoadType10:
                            groupSum = isBiaxialGroup ? 16000 : 15000;
                            break;
                        case RoadTypes.RoadType115:
                            groupSum = isBiaxialGroup ? 18000 : 17000;
                            break;
                    }
                    break;
                case AxesDistanceType.DT18_25:
                    switch (options.RoadType)
                    {
                        case RoadTypes.RoadType6:
                            groupSum = isBiaxialGroup ? 12000 : 11000;
                            break;
                        case RoadTypes.RoadType10:
                            groupSum = isBiaxialGroup ? 18000 : 17000;
                            break;
                        case RoadTypes.RoadType115:
                            groupSum = isBiaxialGroup ? 20000 : 18000;
                            break;
                    }
                    break;
            }
            // Only the first axis is marked, so the later passes that walk a group from its first
            // axis handle each group once.
            axes[0].GroupFirstAxis = true;
            axes[0].GroupType = axes[1].GroupType = 2;
            axes[0].GroupPermissibleStandart = axes[1].GroupPermissibleStandart = groupSum;
            axes[0].PermissibleStandard = axes[1].PermissibleStandard = groupSum / 2;

        }

        /// <summary>
        /// Limit for a three-axis group. The row is chosen by whichever of axes[0].DistanceType and
        /// axes[1].DistanceType has the larger underlying enum value; axes[2].DistanceType is not
        /// read.
        /// </summary>
        private void MathTripleAxesLimits(List<AxisOption> axes, WeighingOptions options)
        {
            AxesDistanceType distanceType = axes[0].DistanceType;
            if (Convert.ToInt32(axes[1].DistanceType) > Convert.ToInt32(distanceType))
                distanceType = axes[1].DistanceType;

            bool isBiaxialGroup;
            // At DT13_18 the higher figure also applies when all three axes are IsPneumatics; at
            // any other DistanceType all three must be biaxial.
            if (distanceType == AxesDistanceType.DT13_18)
                isBiaxialGroup = (axes[0].IsBiaxial && axes[1].IsBiaxial && axes[2].IsBiaxial)||(axes[0].IsPneumatics && axes[1].IsPneumatics && axes[2].IsPneumatics);
            else
                isBiaxialGroup = axes[0].IsBiaxial && axes[1].IsBiaxial && axes[2].IsBiaxial;
            int groupSum = 0;
            switch (distanceType)
            {
                case AxesDistanceType.DT_1:
                    switch (options.RoadType)
                    {
                        case RoadTypes.RoadType6:
                            groupSum = isBiaxialGroup ? 12000 : 11000;
                            break;
                        case RoadTypes.RoadType10:
                            groupSum = isBiaxialGroup ? 16500 : 15000;
                            break;
                        case RoadTypes.RoadType115:
                            groupSum = isBiaxialGroup ? 18000 : 17000;
                            break;
                    }
                    break;
                case AxesDistanceType.DT1_13:
                    switch (options.RoadType)
                    {
                        case RoadTypes.RoadType6:
                            groupSum = isBiaxialGroup ? 13000 : 12000;
                            break;
                        case RoadTypes.RoadType10:
                            groupSum = isBiaxialGroup ? 19500 : 18000;
                            break;
                        case RoadTypes.RoadType115:
                            groupSum = isBiaxialGroup ? 21000 : 20000;
                            break;
                    }
                    break;
                case AxesDistanceType.DT13_18:
                    switch (options.RoadType)
                    {
                        case RoadTypes.RoadType6:
                            groupSum = isBiaxialGroup ? 15000 : 13500;
                            break;
                        case RoadTypes.RoadType10:
                            groupSum = isBiaxialGroup ? 22500 : 21000;
                            break;
                        case RoadTypes.RoadType115:
                            groupSum = isBiaxialGroup ? 24000 : 23500;
                            break;
                    }
                    break;
                case AxesDistanceType.DT18_25:
                    switch (options.RoadType)
                    {
                        case RoadTypes.RoadType6:
                            groupSum = isBiaxialGroup ?16000 : 15000;
                            break;
                        case RoadTypes.RoadType10:
                            groupSum = isBiaxialGroup ? 23000 : 22000;
                            break;
                        case RoadTypes.RoadType115:
                            groupSum = isBiaxialGroup ? 26000 : 25000;
                            break;
                    }
                    break;
            }
            axes[0].GroupFirstAxis = true;
            axes[0].GroupType = axes[1].GroupType = axes[2].GroupType = 3;
            axes[0].GroupPermissibleStandart = axes[1].GroupPermissibleStandart = axes[2].GroupPermissibleStandart = groupSum;
            // Integer division truncates the share: RoadType115 at DT13_18 without the higher
            // figure gives 23500 for the group and 7833 per axis, which totals 1 less than the
            // group.
            axes[0].PermissibleStandard = axes[1].PermissibleStandard = axes[2].PermissibleStandard = groupSum / 3;
        }

        /// <summary>
        /// Limits for a run of more than three axes. Unlike the double and triple cases, no group
        /// total is set: each axis gets GroupType 4 and its own PermissibleStandard from the table.
        /// GroupFirstAxis stays false from the single-axis pass, so the group-total passes in
        /// MathWeightingLimits skip these axes.
        /// </summary>
        private void MathContiguousAxesLimits(List<AxisOption> axes, WeighingOptions options)
        {
            AxesDistanceType distanceType = axes[0].DistanceType;
            // Stopping before the last axis leaves its DistanceType out, so the row is chosen by
            // the largest underlying enum value among the others.
            for (int i = 0; i < axes.Count - 1; i++)
            {
                if(Convert.ToInt32(axes[i].DistanceType) > Convert.ToInt32(distanceType))
                    distanceType = axes[i].DistanceType;
            }
            // One non-biaxial axis drops the whole run to the lower figures.
            bool isBiaxialGroup = true;
            foreach (var a in axes) isBiaxialGroup = isBiaxialGroup && a.IsBiaxial;
            foreach (var a in axes)
            {
                a.GroupType = 4;
                switch (distanceType)
                {
                    case AxesDistanceType.DT_1:
                        switch (options.RoadType)
                        {
                            case RoadTypes.RoadType6:
                                if (isBiaxialGroup) a.PermissibleStandard = 4000;
                                else a.PermissibleStandard = 3500;
                                break;
                            case RoadTypes.RoadType10:
                                if (isBiaxialGroup) a.PermissibleStandard = 5500;
                                else a.PermissibleStandard = 5000;
                                break;
                            case RoadTypes.RoadType115:
                                if (isBiaxialGroup) a.PermissibleStandard = 6000;
                                else a.PermissibleStandard = 5500;
                                break;
                        }
                        break;
                    case AxesDistanceType.DT1_13:
                        switch (options.RoadType)
                        {
                            case RoadTypes.RoadType6:
                                if (isBiaxialGroup) a.PermissibleStandard = 4500;
                                else a.PermissibleStandard = 4000;
                                break;
                            case RoadTypes.RoadType10:
                                if (isBiaxialGroup) a.PermissibleStandard = 6500;
                                else a.PermissibleStandard = 6000;
                                break;
                            case RoadTypes.RoadType115:
                                if (isBiaxialGroup) a.PermissibleStandard = 7000;
                                else a.PermissibleStandard = 6500;
                                break;
                        }
                        break;
                    case AxesDistanceType.DT13_18:
                        switch (options.RoadType)
                        {
                            case RoadTypes.RoadType6:
                                if (isBiaxialGroup) a.PermissibleStandard = 5000;
                                else a.PermissibleStandard = 4500;
                                break;
                            case RoadTypes.RoadType10:
                                if (isBiaxialGroup) a.PermissibleStandard = 7000;
                                else a.PermissibleStandard = 6500;
                                break;
                            case RoadTypes.RoadType115:
                                if (isBiaxialGroup) a.PermissibleStandard = 8000;
                                else a.PermissibleStandard = 7500;
                                break;
                        }
                        break;
                    case AxesDistanceType.DT18_25:
                        switch (options.RoadType)
                        {
                            case RoadTypes.RoadType6:
                                if (isBiaxialGroup) a.PermissibleStandard = 5500;
                                else a.PermissibleStandard = 5000;
                                break;
                            case RoadTypes.RoadType10:
                                if (isBiaxialGroup) a.PermissibleStandard = 7500;
                                else a.PermissibleStandard = 7000;
                                break;
                            case RoadTypes.RoadType115:
                                if (isBiaxialGroup) a.PermissibleStandard = 9000;
                                else a.PermissibleStandard = 8500;
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs of zero or one axis set nothing. Empty runs arise when two single axes are adjacent
        /// or one sits at an end of the list.
        /// </summary>
        private void MathGroupAxesLimits(List<AxisOption> axes, WeighingOptions options)
        {
            if (axes.Count==2) MathDoubleAxesLimits(axes, options);
            else if (axes.Count == 3) MathTripleAxesLimits(axes, options);
            else if (axes.Count > 3) MathContiguousAxesLimits(axes, options);
        }

        /// <summary>
        /// Splits one side of the vehicle into single axes and the runs between them, then sets the
        /// limits of each run. Example: singles at indexes 0 and 3 of four axes give the runs [],
        /// [1, 2] and the tail [], so only axes 1 and 2 are set, as a double group.
        /// </summary>
        private void MathVehicleLimits(List<AxisOption> axes, WeighingOptions options)
        {
            List<int> singleAxesIndexes = MathSingleAxesLimits(axes, options);
            List<List<AxisOption>> groups = new List<List<AxisOption>>();
            //формируем группы осей между одиночными осями
            for (int i = 0; i < singleAxesIndexes.Count; i++)
            {
                var group = new List<AxisOption>();
                // Each run holds the axes strictly between the previous single index (or the list
                // start) and this one.
                int start = i == 0 ? 0 : singleAxesIndexes[i - 1] + 1;
                int end = singleAxesIndexes[i];
                for (int j = start; j < end; j++) group.Add(axes[j]);
                groups.Add(group);
            }
            //формирование последней группы
            var lastGroup = new List<AxisOption>();
            // With no single axes the whole side becomes one run, so a side of four axes with no
            // DT25 values is graded as a contiguous group.
            if (singleAxesIndexes.Count > 0)
            {
                for (int i = singleAxesIndexes[singleAxesIndexes.Count - 1] + 1; i < axes.Count; i++)
                    lastGroup.Add(axes[i]);
            } 
            else lastGroup.AddRange(axes);
            // The tail after the last single axis is always added, even when empty.
            groups.Add(lastGroup);
            //выполнеие расчетов для каждой группы
            foreach (var group in groups) MathGroupAxesLimits(group, options);
            
        }

        /// <summary>
        /// Fills in every limit and result field for the vehicle. Axes are the view models with
        /// WithNumbers set, and those with AxisNumber below borderIndex count as the left side.
        /// Results in options.AxisOptions[i] belong to the i-th numbered view model, so
        /// options.AxisOptions needs at least as many entries as there are numbered axes.
        /// </summary>
        public void MathWeightingLimits(List<AxisViewModel> asixContexts, int borderIndex, WeighingOptions options)
        {
            var axesWithNumbers = asixContexts.Where(axisContext => axisContext.WithNumbers).ToList();
            int leftGroupCount = asixContexts.Count(axisContext => axisContext.WithNumbers && axisContext.AxisNumber < borderIndex);
            int rightGroupCount = asixContexts.Count(axisContext => axisContext.WithNumbers && axisContext.AxisNumber >= borderIndex);
            int totalAxisCount = axesWithNumbers.Count;

            #region Формирование левой и правой групп осей
            List<AxisOption> leftGroup = new List<AxisOption>();
            List<AxisOption> rightGroup = new List<AxisOption>();
            // The split uses only the counts: the first leftGroupCount options form the left side
            // and the rest, up to totalAxisCount, the right, whatever the AxisNumber order of the
            // view models.
            for (int i = 0; i < leftGroupCount; i++) leftGroup.Add(options.AxisOptions[i]);
            for (int i = leftGroupCount; i < totalAxisCount; i++) rightGroup.Add(options.AxisOptions[i]);
            #endregion
            #region Определение лимта общей группы осей
            // Vehicle limit by axis count. With no right side, 2 to 5 axes give 18000, 25000,
            // 32000 or 35000, and any other count gives 25000. With a right side, 3 to 6 axes give
            // 28000 to 44000, and any other count gives 44000. Example: 2 left and 3 right axes
            // give 40000.
            if (rightGroupCount==0) switch (totalAxisCount)
                {
                    case 2: options.PermissibleStandard = 18000; break;
                    case 3: options.PermissibleStandard = 25000; break;
                    case 4: options.PermissibleStandard = 32000; break;
                    case 5: options.PermissibleStandard = 35000; break;
                    default: options.PermissibleStandard = 25000; break;
                }
            else switch (totalAxisCount)
            {
                case 3: options.PermissibleStandard = 28000; break;
                case 4: options.PermissibleStandard = 36000; break;
                case 5: options.PermissibleStandard = 40000; break;
                case 6: options.PermissibleStandard = 44000; break;
                default: options.PermissibleStandard = 44000; break;
            }
            #endregion
            //выполнение расчетов левой и правой групп
            MathVehicleLimits(leftGroup, options);
            // Each side is split into singles and groups on its own, so no group spans the border
            // between left and right.
            MathVehicleLimits(rightGroup, options);
            //очистка результов расчета по ТС
            options.ErrorMeasurement = 0;
            // Zeroing the vehicle totals matters because the mass pass below adds into
            // ErrorMeasurement, Weight and ActualMassWithError; without it, a repeated call would
            // add on top of the previous results.
            options.Excess = 0;
            options.ExcessPersent = 0;
            options.SpecialExcess = 0;
            options.SpecialOverload = false;
            options.Overweight = false;
            options.Weight = 0;
            options.ActualMassWithError = 0;
            //определение распространяемого норматива для ТС
            if (options.IsSpecialResolutionEnable || options.IsManualLimits)
            {
                // With a special resolution or manual limits, ApplicableStandard is the larger of
                // the calculated limit and the permit value, and a null permit value falls back to
                // the calculated limit. Example: a calculated 40000 with a permit of 44000 gives
                // 44000, and a permit of 38000 gives 40000. Without either flag the calculated
                // limit applies.
                if (options.PermissibleStandard > options.PermissibleStandardAvailabilityPermits && options.PermissibleStandardAvailabilityPermits != null)
                    options.ApplicableStandard = options.PermissibleStandard;
                else options.ApplicableStandard = options.PermissibleStandardAvailabilityPermits==null? options.PermissibleStandard : (int)options.PermissibleStandardAvailabilityPermits;
            }
            else options.ApplicableStandard = options.PermissibleStandard;

            #region Расчет весовых характеристик ТС
            // Becomes true on the first axis found overweight and then stays true; it feeds the
            // violation type at the end.
            bool IsAxisOverweight = false;
            //последовательная обработка осей ТС с начала
            for (int i = 0; i < axesWithNumbers.Count; i++)
            {
                // Pass one gives each axis a tolerance, a mass and a mass less tolerance, and sums
                // them into the vehicle totals. A null reading counts as 0 mass but still adds 10
                // tolerance. Example: readings 3200 and 3100 give tolerance 40 + 40 = 80, mass
                // 6300 and 6220 with error.
                var axisOption = options.AxisOptions[i];
                //определение предельной допустимой по гсэ ошибки
                axisOption.ErrorMeasurement = GetErrorOfWeight((int)(axesWithNumbers[i].TopWeighingPoint.Result ?? 0))
                    + GetErrorOfWeight((int)(axesWithNumbers[i].BottomWeighingPoint.Result ?? 0));
                options.ErrorMeasurement += axisOption.ErrorMeasurement;
                //определение факической массы оси
                axisOption.ActualMass = (int)((axesWithNumbers[i].TopWeighingPoint.Result ?? 0) + (axesWithNumbers[i].BottomWeighingPoint.Result ?? 0));
                // Weight sums the raw masses, while the vehicle excess checks at the end use only
                // ActualMassWithError.
                options.Weight += axisOption.ActualMass;
                //определение фактической массы с учетом ошибки
                axisOption.ActualMassWithError = axisOption.ActualMass - axisOption.ErrorMeasurement;
                options.ActualMassWithError += axisOption.ActualMassWithError;
            }
            for (int i = 0; i < axesWithNumbers.Count; i++)
            {
                // In pass two, the first axis of a double or triple group sums mass, tolerance and
                // mass less tolerance over the next GroupType options. These are consecutive
                // because groups are built from consecutive slices. Axes that are not the first of
                // such a group have the sums cleared.
                var axisOption = options.AxisOptions[i];
                //для групповых осей - взятие фактической массы всей группы
                if ((axisOption.GroupType == 2 || axisOption.GroupType == 3) && axisOption.GroupFirstAxis)
                {
                    int axisGroupActualMass = 0;
                    int axisGroupError = 0;
                    int axisGroupActualMassWithError = 0;
                    for (int j = 0; j < axisOption.GroupType; j++)
                    {
                        axisGroupActualMass += options.AxisOptions[i + j].ActualMass;
                        axisGroupError += options.AxisOptions[i + j].ErrorMeasurement;
                        axisGroupActualMassWithError += options.AxisOptions[i + j].ActualMassWithError;
                    }
                    for (int j = 0; j < axisOption.GroupType; j++)
                    {
                        options.AxisOptions[i + j].GroupActualMass = axisGroupActualMass;
                        options.AxisOptions[i + j].GroupError = axisGroupError;
                        options.AxisOptions[i + j].GroupActualMassWithError = axisGroupActualMassWithError;
                    }
                }
                else
                {
                    axisOption.GroupActualMass = 0;
                    axisOption.GroupError = 0;
                    axisOption.GroupActualMassWithError = 0;
                }
            }
            //обработка агрегированных характеристик групп осей
            for (int i = 0; i < axesWithNumbers.Count; i++)
            {
                // Pass three grades each double or triple group from its first axis.
                var axisOption = options.AxisOptions[i];
                if ((axisOption.GroupType == 2 || axisOption.GroupType == 3) && axisOption.GroupFirstAxis)
                {
                    bool allowUnevenLoad = true;

                    // Excess over the group limit is floored at 0, and the group counts as
                    // overweight only above 2%. Example: a limit of 14000 with 14400 with error
                    // gives 400, about 2.86%, so the group is overweight; 14280 gives exactly 2%,
                    // which is not.
                    int groupExcess = axisOption.GroupActualMassWithError - axisOption.GroupPermissibleStandart;
                    if (groupExcess < 0) groupExcess = 0;
                    double groupExcessPercent;
                    if (axisOption.GroupPermissibleStandart == 0) groupExcessPercent = 0;
                    else groupExcessPercent = 1d * groupExcess / axisOption.GroupPermissibleStandart * 100;
                    bool groupOverweight = groupExcessPercent > 2;

                    for (int j = 0; j < axisOption.GroupType; j++)
                    {
                        options.AxisOptions[i + j].GroupExcess = groupExcess;
                        options.AxisOptions[i + j].GroupExcessPercent = groupExcessPercent;
                        options.AxisOptions[i + j].GroupOverweight = groupOverweight;
                    }
                    // A group within its limit may still carry its load unevenly. The heaviest
                    // axis (the first one on ties, as the comparison is strict) is checked against
                    // the single-axis norm for the road type and its own biaxial flag. Uneven load
                    // is allowed unless that axis is over by more than 2%, and an overweight group
                    // never allows it.
                    if (!groupOverweight)
                    {
                        int groupAxisMaxActualMassWithError = axisOption.ActualMassWithError;
                        var groupAxisMaxOption = axisOption;
                        for (int j = 1; j < axisOption.GroupType; j++)
                            if (options.AxisOptions[i + j].ActualMassWithError > groupAxisMaxActualMassWithError)
                            {
                                groupAxisMaxOption = options.AxisOptions[i + j];
                                groupAxisMaxActualMassWithError = groupAxisMaxOption.ActualMassWithError;
                            }
                        // A road type not listed leaves the norm at 0, which gives 0% and so
                        // allows uneven load.
                        int groupAxisMaxNorm = 0;
                        switch (options.RoadType)
                        {
                            case RoadTypes.RoadType6:
                                groupAxisMaxNorm = (groupAxisMaxOption.IsBiaxial) ? 6000 : 5500;
                                break;
                            case RoadTypes.RoadType10:
                                groupAxisMaxNorm = (groupAxisMaxOption.IsBiaxial) ? 10000 : 9000;
                                break;
                            case RoadTypes.RoadType115:
                                groupAxisMaxNorm = (groupAxisMaxOption.IsBiaxial) ? 11500 : 10500;
                                break;
                        }
                        int groupAxisMaxExcess = groupAxisMaxOption.ActualMassWithError - groupAxisMaxNorm;
                        if (groupAxisMaxExcess < 0) groupAxisMaxExcess = 0;
                        double groupAxisMaxExcessPercent = 0;
                        if (groupAxisMaxNorm != 0)  groupAxisMaxExcessPercent = 1d * groupAxisMaxExcess / groupAxisMaxNorm * 100;
                        var groupAxisMaxOverWeight = groupAxisMaxExcessPercent > 2;

                        allowUnevenLoad = !groupAxisMaxOverWeight;
                    }
                    else allowUnevenLoad = false;

                        // Every axis of the group gets the same AllowUnevenLoad, which pass four
                        // uses to excuse an axis that is over its share of the group limit.
                        for (int j = 0; j < axisOption.GroupType; j++)
                        options.AxisOptions[i + j].AllowUnevenLoad = allowUnevenLoad;

                }
                else
                {
                    axisOption.GroupExcess = 0;
                    axisOption.GroupExcessPercent = 0;
                    axisOption.GroupOverweight = false;
                }
            }

            //расчет индивидуального превышения по осям
            for (int i = 0; i < axesWithNumbers.Count; i++)
            {
                // Pass four sets each axis's limit, excess figures and overweight flag.
                var axisOption = options.AxisOptions[i];
                // With a special resolution, ApplicableStandard is the larger of the calculated
                // norm and the axis permit value; with manual limits alone, the permit value is
                // used as is. A GroupType 4 axis is compared using its table PermissibleStandard,
                // and every other axis using its single-axis norm.
                if (options.IsSpecialResolutionEnable || options.IsManualLimits)
                {
                    if (axisOption.GroupType == 4) {
                        if (options.IsSpecialResolutionEnable)
                        {
                            if (axisOption.PermissibleStandard > axisOption.PermissibleStandardAvailabilityPermits)
                                axisOption.ApplicableStandard = axisOption.PermissibleStandard;
                            else axisOption.ApplicableStandard = axisOption.PermissibleStandardAvailabilityPermits;
                        }
                        else
                        {
                            axisOption.ApplicableStandard = axisOption.PermissibleStandardAvailabilityPermits;
                        }
                    }
                    else
                    {
                        if (options.IsSpecialResolutionEnable)
                        {
                            if (axisOption.SinglePermissibleStandart > axisOption.PermissibleStandardAvailabilityPermits)
                                axisOption.ApplicableStandard = axisOption.SinglePermissibleStandart;
                            else axisOption.ApplicableStandard = axisOption.PermissibleStandardAvailabilityPermits;
                        }
                        else
                        {
                            axisOption.ApplicableStandard = axisOption.PermissibleStandardAvailabilityPermits;
                        }
                    }
                }
                else
                {
                    // Without either flag the calculated norm applies: the table value for
                    // GroupType 4 and the single-axis norm otherwise.
                    if (axisOption.GroupType == 4) axisOption.ApplicableStandard = axisOption.PermissibleStandard;
                    else axisOption.ApplicableStandard = axisOption.SinglePermissibleStandart;
                }


                if (options.IsSpecialResolutionEnable || options.IsManualLimits)
                {

                    // Excess over the axis permit value, floored at 0; a zero permit value gives
                    // 0%. These fields are cleared when neither flag is on.
                    axisOption.SpecialExcess = axisOption.ActualMassWithError - axisOption.PermissibleStandardAvailabilityPermits;
                    if (axisOption.SpecialExcess < 0) axisOption.SpecialExcess = 0;
                    if (axisOption.PermissibleStandardAvailabilityPermits == 0) axisOption.SpecialExcessPercent = 0;
                    else axisOption.SpecialExcessPercent = 1d * axisOption.SpecialExcess / axisOption.PermissibleStandardAvailabilityPermits * 100;
                    axisOption.SpecialOverload = axisOption.SpecialExcessPercent > 2;
                }
                else
                {
                    axisOption.SpecialExcess = 0;
                    axisOption.SpecialExcessPercent = 0;
                    axisOption.SpecialOverload = false;
                }

                // Double and triple group axes measure Excess against their share of the group
                // limit, and other axes against ApplicableStandard. Example: in a RoadType10
                // double group with a share of 7000, an axis at 7600 with error gives 600, about
                // 8.57%.
                if (axisOption.GroupType == 2 || axisOption.GroupType == 3)
                {
                    axisOption.Excess = axisOption.ActualMassWithError - axisOption.PermissibleStandard;
                }
                else
                {
                    axisOption.Excess = axisOption.ActualMassWithError - axisOption.ApplicableStandard;
                }
                if (axisOption.Excess < 0) axisOption.Excess = 0;

                if(axisOption.GroupType == 2 || axisOption.GroupType == 3)
                {
                    if (axisOption.PermissibleStandard == 0) axisOption.ExcessPercent = 0;
                    else axisOption.ExcessPercent = 1d * axisOption.Excess / axisOption.PermissibleStandard * 100;
                } else
                {
                    if (axisOption.ApplicableStandard == 0) axisOption.ExcessPercent = 0;
                    else axisOption.ExcessPercent = 1d * axisOption.Excess / axisOption.ApplicableStandard * 100;
                }

                // SingleExcess always uses ApplicableStandard, so for double and triple group axes
                // it can differ from Excess.
                axisOption.SingleExcess = axisOption.ActualMassWithError - axisOption.ApplicableStandard;
                if (axisOption.SingleExcess < 0) axisOption.SingleExcess = 0;
                if (axisOption.ApplicableStandard == 0) axisOption.SingleExcessPercent = 0;
                else axisOption.SingleExcessPercent = 1d * axisOption.SingleExcess / axisOption.ApplicableStandard * 100;

                // Over 2% makes an axis overweight, except for a double or triple group axis whose
                // group allows uneven load. Example: the 7600 axis above is not overweight if its
                // group total is within 2% and, not being biaxial, it is not more than 2% over the
                // norm of 9000.
                axisOption.Overweight = axisOption.ExcessPercent>2 && (!(axisOption.GroupType == 2||axisOption.GroupType == 3) || !axisOption.AllowUnevenLoad);
                if (axisOption.Overweight && !IsAxisOverweight && (!(axisOption.GroupType == 2 || axisOption.GroupType == 3) || !axisOption.AllowUnevenLoad))
                    IsAxisOverweight = true;
            }

            //рассчет весовых характеристик ТС по общей массе
            options.SpecialExcess = options.ActualMassWithError - options.PermissibleStandardAvailabilityPermits ?? 0;
            // In the subtraction above, - binds before ??, so a null permit value gives 0 special
            // excess. Unlike the per-axis figures, this is computed whether or not a special
            // resolution or manual limits are on.
            if (options.SpecialExcess < 0) options.SpecialExcess = 0;
            // A null or zero permit value gives 0%, so SpecialOverload is then false.
            if (options.PermissibleStandardAvailabilityPermits == 0 || options.PermissibleStandardAvailabilityPermits ==null) options.SpecialExcessPercent = 0;
            else options.SpecialExcessPercent =1d* options.SpecialExcess / (options.PermissibleStandardAvailabilityPermits ?? 1)*100;
            options.SpecialOverload = options.SpecialExcessPercent > 2;


            // Vehicle excess is measured against ApplicableStandard and counts as overweight above
            // 2%. Example: 41000 with error against 40000 gives 1000, which is 2.5%, so the
            // vehicle is overweight.
            options.Excess = options.ActualMassWithError - options.ApplicableStandard;
            if (options.Excess < 0) options.Excess = 0;
            if (options.ApplicableStandard == 0) options.ExcessPersent = 0;
            else options.ExcessPersent = 1d * options.Excess / options.ApplicableStandard * 100;
            options.Overweight = options.ExcessPersent > 2;

            // The violation type combines the axis flag and the vehicle flag; the SpecialOverload
            // results do not enter this choice. Each case also sets ViolationTypeName to its own
            // display text.
            if (IsAxisOverweight && options.Overweight)
            {
                options.ViolationTypeName = "Перегруз по общей массе и превышение нагрузки на ось";
                options.ViolationType = ViolationType.FullAndAxis;
            }
            else if (IsAxisOverweight)
            {
                options.ViolationTypeName = "Превышение нагрузки на ось";
                options.ViolationType = ViolationType.Axis;
            }
            else if (options.Overweight)
            {
                options.ViolationTypeName = "Перегруз по общей массе";
                options.ViolationType = ViolationType.Full;
            }
            else
            {
                options.ViolationTypeName = "Нет нарушений";
                options.ViolationType = ViolationType.None;
            }
            #endregion
        }
    }
}
