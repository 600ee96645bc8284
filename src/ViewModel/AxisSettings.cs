/*
 * Holds one axle's limit, edited as text through Value and backed by one of two integers counted
 * in thousandths. When SpecialResolution or IsManualLimits is set, Value reads and writes
 * PermissibleStandard with up to three decimals; otherwise it uses AutoCalcStandard with one
 * decimal. Both integer setters raise "Value" so the text refreshes. SpecialResolution raises only
 * its own name and IsManualLimits raises nothing, so flipping either one alone does not refresh a
 * bound Value.
 */
using GalaSoft.MvvmLight;
using System.Linq;
using System.Windows;

namespace Scales.ViewModel
{
    public class AxisSettings : ViewModelBase
    {
        bool _isPneumatics;
        bool _isBiaxial;
        bool _specialResolution;
        float _limit;
        int _autoCalcStandard;
        int _permissibleStandard;
        Visibility _visible;

        void OnPropertyChange(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }

        public AxisSettings(int index)
        {
            Index = index;
            // New axles start as Unknow and visible until configured.
            Type = AxisType.Unknow;
            Visible = Visibility.Visible;
        }

        public int Index;
        public AxisType Type;

        public int AutoCalcStandard
        {
            get => _autoCalcStandard;
            set
            {
                // Unlike PermissibleStandard, an equal value is ignored and raises nothing.
                if(_autoCalcStandard != value)
                {
                    _autoCalcStandard = value;
                    OnPropertyChange("Value");
                }
                    
            }
        }

        public int PermissibleStandard
        {
            get => _permissibleStandard;
            set
            {
                _permissibleStandard = value;
                OnPropertyChange("Value");
            }
        }

        public string Value
        {
            get
            {
                if (SpecialResolution || IsManualLimits)
                    return (PermissibleStandard / 1000.0).ToString("##.###");
                else
                {
                    // F1 rounds to one decimal: 12560 shows as "12.6".
                    return AutoCalcStandard == 0 ? "" : (AutoCalcStandard / 1000.0).ToString("F1");
                }
            }
            set
            {
                if (SpecialResolution || IsManualLimits)
                {
                    // Text with two dots keeps only its first two parts: "11.5.0" becomes "11.5".
                    if (value.Count(a => a == '.') == 2)
                    {
                        value = string.Join(".", value.Split('.').Take(2));
                    }
                    value = value.Replace("..", ".");
                    var val = value.ToDouble();
                    // "11.5" stores 11500; the cast truncates anything past the thousandths.
                    PermissibleStandard = string.IsNullOrEmpty(value) ? 0 : (int)(val * 1000.0);
                }
                else
                {
                    // This branch does not strip extra dots before parsing.
                    AutoCalcStandard = string.IsNullOrEmpty(value) ? 0 : (int)(value.ToDouble() * 1000.0);
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no notification.
        /// </summary>
        public bool Enable { get; set; }
        public bool IsPneumatics
        {
            get => _isPneumatics;
            set
            {
                _isPneumatics = value;
                RaisePropertyChanged("IsPneumatics");
            }
        }

        public bool IsBiaxial
        {
            get => _isBiaxial;
            set
            {
                _isBiaxial = value;
                RaisePropertyChanged("IsBiaxial");
            }
        }

        /// <summary>
        /// Спеиальное разрешение
        /// </summary> 
        public bool SpecialResolution
        {
            get => _specialResolution;
            set
            {
                _specialResolution = value;
                OnPropertyChange("SpecialResolution");
            }
        }

        public Visibility Visible
        {
            get { return _visible; }
            set { _visible = value;
                OnPropertyChange("Visible");
            }
        }

        /// <summary>
        /// Selects the PermissibleStandard branch of Value, but raises no notification when
        /// changed.
        /// </summary>
        public bool IsManualLimits { get; set; }
    }
}
