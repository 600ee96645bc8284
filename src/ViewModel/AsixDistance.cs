/*
 * Holds one axle distance as an integer and exposes it to the UI as text whose form depends on
 * DistanceFormat. In Meters mode the integer counts thousandths of the shown unit: typing "2.5"
 * stores 2500, and 1500 displays as "1.50". In the other mode the integer is shown and parsed as a
 * whole number. A zero value reads as empty text, and empty text stores zero.
 */
using GalaSoft.MvvmLight;
using Scales.Models;
using System.Globalization;
using System.Linq;

namespace Scales.ViewModel
{
    public class AsixDistance : ViewModelBase
    {
        public int Index;
        int _value;
        DistanceFormat _distanceFormat;
        bool _Enable;

        public DistanceFormat DistanceFormat
        {
            get => _distanceFormat;
            set
            {
                _distanceFormat = value;
                // Raises "Value" rather than "DistanceFormat" because switching formats changes
                // how the stored integer is shown.
                RaisePropertyChanged("Value");
            }
        }

        public AsixDistance(int index, DistanceFormat distanceFormat, int distance = 0)
        {
            Index = index;
            DistanceFormat = distanceFormat;
            // Assigned to the field directly, so construction raises no extra notification.
            _value = distance;
        }
    
        public int IntValue
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
            }
        }

        public string Value
        {
            get
            {
                if (DistanceFormat == Models.DistanceFormat.Meters)
                {
                    // With "##.00" the leading zero is dropped: 500 gives ".50", and the separator
                    // follows the current culture.
                    var result = _value / 1000.0;
                    return _value == 0 ? "" : result.ToString("##.00");
                }
                else
                {
                    return _value == 0 ? "" : _value.ToString(CultureInfo.InvariantCulture);
                }
            }
            set
            {
                if (DistanceFormat == Models.DistanceFormat.Meters)
                {
                    // "1.2.3" is cut to its first two parts, "1.2", before parsing.
                    if (value.Count(a => a == '.') == 2)
                    {
                        value = string.Join(".", value.Split('.').Take(2));
                    }
                    value = value.Replace("..", ".");
                    var val = value.ToDouble();
                    // The cast truncates after scaling, so digits beyond the thousandths are
                    // dropped rather than rounded.
                    _value = string.IsNullOrEmpty(value) ? 0 : (int)((float)val * 1000f);
                }
                else
                {
                    // Fractions are truncated: "12.9" stores 12.
                    _value = string.IsNullOrEmpty(value) ? 0 : (int)(float)value.ToDouble();
                }
                RaisePropertyChanged("Value");
            }
        }
        
                public bool Enable
                {
                    get => _Enable;
                    set
                    {
                        _Enable = value;
                        RaisePropertyChanged("Enable");
                    }
                }
    }
}
