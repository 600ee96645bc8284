/*
 * Holds the display state for one weighing axis, which has a top and a bottom weighing point. The
 * constructor gives each point a position from the axis number. Setting TopPoint, BottomPoint or
 * ShowAxis reruns OnBottomPointOrTopPointChange, which sets WithNumbers and the background
 * highlight. Once a point has a result, SetTopSemiPoint or SetBottomSemiPoint copies it into a
 * display string, and CenterWeight becomes the sum as soon as both points have succeeded. The
 * Clean methods reset a point and recompute the center weight, and most setters raise
 * OnPropertyChanged so bound views refresh.
 */
using System;
using System.Data.Entity;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Scales.Manager;
using Scales.Models;
using Scales.View;
using Scales.WPFControl;

namespace Scales.ViewModel
{
    public class AxisViewModel : DataBaseViewModel
    {
        private bool _showAxis;
        private bool _checkBoxEnable;
        private string _name;
        private Visibility _visibility;
        private string _topWeight;
        private string _bottomWeight;
        private SolidColorBrush _bottomLabelColor;
        private SolidColorBrush _topLabelColor;
        private WeighingPoint _topWeighingPoint;
        private WeighingPoint _bottomWeighingPoint;
        
        public bool ShowAxis
        {
            get { return _showAxis; }
            set
            {
                _showAxis = value;
                // Hidden keeps the axis's layout space in WPF. The background is recomputed here
                // because a hidden axis is never highlighted.
                Visibility = value ? Visibility.Visible : Visibility.Hidden;
                OnBottomPointOrTopPointChange();
                OnPropertyChanged();
            }
        }

        public bool CheckBoxEnable
        {
            get { return _checkBoxEnable; }
            set
            {
                _checkBoxEnable = value;
                OnPropertyChanged();
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged();
            }
        }

        public int AxisDisplayNumber
        {
            get
            {
                // The display number counts from one, so AxisNumber 0 shows as 1. Setting
                // AxisNumber raises no change notification for this property.
                return AxisNumber + 1;
            }
        }

        public int AxisNumber { get; set; }


        public AxisViewModel(int number)
        {
            AxisNumber = number;
            // The name uses the same one-based number, so axis 0 is named with the Settings.Asix
            // prefix followed by 1.
            Name = Settings.Asix + " " + (number + 1);
            CheckBoxEnable = true;
            // The backing fields are set directly, so no notifications fire and no background is
            // computed here. BackgroundColor stays null until the first point or ShowAxis change.
            _showAxis = false;
            _visibility = Visibility.Hidden;
            _topLabelColor = new SolidColorBrush(StringExtensions.ToMediaColor(System.Drawing.Color.Black));
            _bottomLabelColor = new SolidColorBrush(StringExtensions.ToMediaColor(System.Drawing.Color.Black));
            _bottomPointEnable = true;
            _topPointEnable= true;
            // Axis n gets bottom position 2n and top position 2n+1. For example, axis 2 gets
            // bottom 4 and top 5, so positions on different axes never collide.
            _topWeighingPoint = new WeighingPoint()
            {
                WorkNumber = null,
                Position = AxisNumber*2 + 1
            };
            _bottomWeighingPoint = new WeighingPoint()
            {
                WorkNumber = null,
                Position = AxisNumber * 2
            };
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                OnPropertyChanged();
            }
        }

        public string TopWeight
        {
            get { return _topWeight; }
            set
            {
                _topWeight = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Both success flags are read from the points each time and are not cached, so they
        /// reflect whatever the points currently hold.
        /// </summary>
        public bool TopPointSucess => _topWeighingPoint.Sucess;
        public bool BottomPointSucess => _bottomWeighingPoint.Sucess;

        public string BottomWeight
        {
            get { return _bottomWeight; }
            set
            {
                _bottomWeight = value;
                OnPropertyChanged();
            }
        }

        public string TopPoint
        {
            // A point with no work number shows as an empty string.
            get { return _topWeighingPoint.WorkNumber?.ToString() ?? ""; }
            set
            {
                // Null or empty text clears the work number. Any other text goes through
                // Convert.ToInt32, which throws on non-numeric input before the point, the
                // background or any notification changes.
                _topWeighingPoint.WorkNumber = !string.IsNullOrEmpty(value)
                    ? Convert.ToInt32(value)
                    : (int?) null;
                OnBottomPointOrTopPointChange();
                OnPropertyChanged();
            }
        }

        private SolidColorBrush _backgroundColor;

        public SolidColorBrush BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
                OnPropertyChanged();
            }
        }

        public string BottomPoint
        {
            get { return _bottomWeighingPoint.WorkNumber?.ToString() ?? ""; }
            set
            {
                _bottomWeighingPoint.WorkNumber = !string.IsNullOrEmpty(value) ? Convert.ToInt32(value) : (int?)null;
                OnBottomPointOrTopPointChange();
                OnPropertyChanged();
            }
        }

        private void OnBottomPointOrTopPointChange()
        {
            // WithNumbers is true only when the axis is shown and both points have work numbers.
            if (!_topWeighingPoint.WorkNumber.HasValue || !_bottomWeighingPoint.WorkNumber.HasValue || !ShowAxis)
            {
                WithNumbers = false;
            }
            else
            {
                WithNumbers = true;
            }

            // The axis is highlighted only while it is shown but still missing a number. For
            // example, a shown axis with top 12 and an empty bottom turns DeepSkyBlue, and filling
            // in the bottom makes it transparent again.
            if (WithNumbers || !ShowAxis)
            {
                BackgroundColor = new SolidColorBrush(StringExtensions.ToMediaColor(System.Drawing.Color.Transparent));
            }
            else
            {
                BackgroundColor = new SolidColorBrush(StringExtensions.ToMediaColor(System.Drawing.Color.DeepSkyBlue));
            }
        }

        public SolidColorBrush BottomLabelColor
        {
            get { return _bottomLabelColor; }
            set
            {
                _bottomLabelColor = value;
                OnPropertyChanged();
            }
        }

        public SolidColorBrush TopLabelColor
        {
            get { return _topLabelColor; }
            set
            {
                _topLabelColor = value;
                OnPropertyChanged();
            }
        }

        public WeighingPoint TopWeighingPoint => _topWeighingPoint;
        public void SetTopSemiPoint()
        {
            // A point without a result shows as empty text. The center weight is then retried,
            // because it needs both sides.
            TopWeight = _topWeighingPoint.Result?.ToString() ?? string.Empty;
            TrySetCenterWeight();
        }

        public void SetBottomSemiPoint()
        {
            BottomWeight = _bottomWeighingPoint.Result?.ToString() ?? string.Empty;
            TrySetCenterWeight();
        }

        public void Clear()
        {
            // Each Clean call runs TrySetCenterWeight. Since Sucess is false after cleaning,
            // CenterWeight ends up empty.
            CleanBottomSemiPoint();
            CleanTopSemiPoint();
        }

        public void CleanTopSemiPoint()
        {
            // The label colour goes back to black, which is its starting value from the
            // constructor.
            TopLabelColor = new SolidColorBrush(StringExtensions.ToMediaColor(System.Drawing.Color.Black));
            _topWeighingPoint.ResultModel = null;
            // Clearing the success flag excludes this point from AxisResultValid, and
            // GetNotSucessPoints returns it again.
            _topWeighingPoint.Sucess = false;
            TopWeight = string.Empty;
            TrySetCenterWeight();
        }

        public void CleanBottomSemiPoint()
        {
            BottomLabelColor = new SolidColorBrush(StringExtensions.ToMediaColor(System.Drawing.Color.Black));
            _bottomWeighingPoint.ResultModel = null;
            _bottomWeighingPoint.Sucess = false;
            BottomWeight = string.Empty;
            TrySetCenterWeight();
        }

        public WeighingPoint BottomWeighingPoint => _bottomWeighingPoint;
        private void TrySetCenterWeight()
        {

            if (TopWeighingPoint != null && BottomWeighingPoint != null &&
                        TopWeighingPoint.Sucess && BottomWeighingPoint.Sucess)
            {
                // The two side results are added and written with the invariant culture. For
                // example, 1200 and 1350 give "2550".
                var totalWeight = (TopWeighingPoint.Result + BottomWeighingPoint.Result).Value;
                CenterWeight = totalWeight.ToString(CultureInfo.InvariantCulture);
                // The background is refreshed after a successful sum, so it matches the current
                // numbers and visibility.
                OnBottomPointOrTopPointChange();
            }
            else
            {
                // If either point has not succeeded, the center weight is blanked rather than left
                // at an old total.
                CenterWeight = string.Empty;
            }
        }

        private string _centerWeight;

        /// <summary>
        /// True only when both points have succeeded. This is the same condition TrySetCenterWeight
        /// checks before summing.
        /// </summary>
        public bool AxisResultValid => _topWeighingPoint.Sucess && _bottomWeighingPoint.Sucess;

        public string CenterWeight
        {
            get { return _centerWeight; }
            set
            {
                _centerWeight = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This plain auto-property raises no change notification. OnBottomPointOrTopPointChange is
        /// where this class writes it.
        /// </summary>
        public bool WithNumbers { get; set; }

        private bool _topPointEnable;

        public bool TopPointEnable
        {
            get { return _topPointEnable; }
            set
            {
                _topPointEnable = value;
                OnPropertyChanged();
            }
        }

        private bool _bottomPointEnable;
        private bool _axisPointsValid;

        public bool BottomPointEnable
        {
            get { return _bottomPointEnable; }
            set
            {
                _bottomPointEnable = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Returns the points that have not yet succeeded, the top point first.
        /// </summary>
        public WeighingPoint[] GetNotSucessPoints()
        {
            return Array.FindAll(new[] {_topWeighingPoint, _bottomWeighingPoint}, point => !point.Sucess);
        }

        public WeighingPoint[] GetAllWeighingPoints()
        {
            // A new array is built on each call, with the top point first. The points inside it
            // are this axis's own objects, so changes made through the array affect this axis.
            return new[] { _topWeighingPoint, _bottomWeighingPoint };
        }
    }
}
