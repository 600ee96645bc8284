/*
 * Holds report rows for a transport type, one AxisLine per axis up to WorkViewModel.AxisCount. It
 * fills them from weighing points, where each axis has a left and a right scale position and
 * missing numbers or results become 0.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scales.Entity;
using Scales.Manager;

namespace Scales.ViewModel
{
    public class WeightReportViewModel : DataBaseViewModel
    {
        public WeightReportViewModel(string transportType)
        {
            TransportType = transportType;
            AxisLine =
                new ObservableCollection<AxisLine>(Enumerable.Range(0, WorkViewModel.AxisCount).Select((a, i) => new AxisLine(i)).ToArray());
        }

        public string TransportType { get; set; }

        public ObservableCollection<AxisLine> AxisLine { get; set; }


        public void SetData(WeighingPoint semiPoint,int startPosition)
        {
            // Two positions per axis, counted from startPosition*2; even positions fill the left
            // side, odd ones the right. Example: startPosition 3 and position 7 give (7-6)/2 = 0,
            // the right side of the first row. An index outside the rows throws and is only
            // written to the console.
            int realPosition = (semiPoint.Position - (startPosition*2)) / 2;
            try
            {
                var line = AxisLine[realPosition];

                if (semiPoint.Position % 2 == 0)
                {
                    line.ILeftWNumber = semiPoint.WorkNumber ?? 0;
                    line.FLeftWResult = semiPoint.Result ?? 0;
                    line.LScalePosition = semiPoint.Position;
                }
                else
                {
                    line.IRightWNumber = semiPoint.WorkNumber ?? 0;
                    line.FRightWResult = semiPoint.Result ?? 0;
                    line.RScalePosition = semiPoint.Position;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public void SetData(List<WeighingPoint> points, int startPosition)
        {
            foreach (var point in points)
            {
                SetData(point, startPosition);
            }
        }
    }
}
