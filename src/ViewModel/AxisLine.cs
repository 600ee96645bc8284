/*
 * Holds one grid row of readings: a zero-based LineIndex shown as a one-based AxisNumber, plus
 * left and right number and result values. The numeric properties store the values and raise
 * change notification for the string properties the view shows. Those string properties turn zero
 * into empty text, so an unset reading displays blank.
 */
using GalaSoft.MvvmLight;
using Scales.DataBase;

namespace Scales.ViewModel
{
    public class AxisLine: ViewModelBase
    {
        /// <summary>
        /// Has no change notification, and AxisNumber is derived from it, so both should be set
        /// before the row is displayed.
        /// </summary>
        public int LineIndex { get; set; }

        public AxisLine(int lineIndex) { this.LineIndex = lineIndex; }

        public int AxisNumber
        {
            // Turns the zero-based index into a one-based label, so LineIndex 0 shows as 1.
            get { return this.LineIndex + 1; }
        }

        /// <summary>
        /// Zero counts as unset and shows as "", while 5 shows as "5"; the result properties below
        /// do the same with long values such as 1250.
        /// </summary>
        public string LeftWNumber { get { return this._leftWNumber == 0 ? "" : this._leftWNumber.ToString(); } }
        public string RightWNumber { get { return this._rightWNumber == 0 ? "" : this._rightWNumber.ToString(); } }
        public string LeftWResult { get { return this._leftWResult == 0 ? "" : this._leftWResult.ToString(); } }
        public string RightWResult { get { return this._rightWResult == 0 ? "" : this._rightWResult.ToString(); } }
        
        private int _leftWNumber;
        private long _leftWResult;
        private int _rightWNumber;
        private long _rightWResult;

        public int ILeftWNumber {
            get
            {
                return this._leftWNumber;
            }
            set
            {
                this._leftWNumber = value;
                // Only the display name is raised, so a binding to ILeftWNumber itself is not told
                // of the change.
                RaisePropertyChanged("LeftWNumber");
            }
        }

        public long FLeftWResult
        {
            get
            {
                return this._leftWResult;
            }
            set
            {
                this._leftWResult = value;
                // Notifies LeftWResult so its empty-or-number text is read again.
                RaisePropertyChanged("LeftWResult");
            }
        }
        public int IRightWNumber
        {
            get
            {
                return this._rightWNumber;
            }
            set
            {
                this._rightWNumber = value;
                RaisePropertyChanged("RightWNumber");
            }
        }

        public long FRightWResult
        {
            get
            {
                return this._rightWResult;
            }
            set
            {
                this._rightWResult = value;
                RaisePropertyChanged("RightWResult");
            }
        }

        /// <summary>
        /// Plain auto-properties with no notification, so later changes do not reach bindings on
        /// their own.
        /// </summary>
        public int LScalePosition { get; set; }
        public int RScalePosition { get; set; }
    }
}
