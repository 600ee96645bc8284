/*
 * A bindable record of one act: text fields identify the act, organization, scales, vehicle,
 * trailer, owners and cargo, doubles hold the weights and limits, and observable lists hold
 * per-axle values. Every property except WeighingModelId stores its value and raises change
 * notification under its own name through the private OnPropertyChanged helper. No property
 * validates or computes anything, so each value is exactly what a caller last assigned. The list
 * properties notify only when the whole collection is replaced; adding or removing items is
 * reported by the ObservableCollection itself.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace Scales.ViewModel
{
    public class ActData : ViewModelBase
    {
        string _actNumber;
        string _violation;
        string _organizationName;
        string _nameScales;
        string _scalesInformation;
        string _specialPermits;
        string _makeModelVehicle;
        string _stateNumberVehicle;
        string _makeModelTrailer;
        string _stateNumberTrailer;
        int _countAxle;
        string _directionMotion;
        string _ownerVehicle;
        string _ownerTrailer;
        string _characteristicsCargo;
        string _typeCargo;
        double _grossWeight;
        double _permissibleStandard;
        /// <summary>
        /// Nullable, unlike the other weights, so "no value" can be kept apart from zero.
        /// </summary>
        double? _permissibleStandardAvailabilityPermits;
        double _actualMass;
        double _actualMassWithError;
        double _errorMeasurement;
        double _excess;
        string _overload;
        /// <summary>
        /// Axle distances are floats, while the per-axle weight lists below hold integers.
        /// </summary>
        ObservableCollection<float> _DistanceBetweenAxles;
        ObservableCollection<int> _PermissibleStandardList;
        ObservableCollection<int> _PermissibleStandardAvailabilityPermitsList;
        ObservableCollection<int> _ActualMassList;
        ObservableCollection<int> _ErrorMeasurementList;
        ObservableCollection<int> _ActualWeightWithErrorList;
        ObservableCollection<int> _ExcessList;
        ObservableCollection<string> _OverloadList;
        double _ExcessPersent;

        /// <summary>
        /// Plain auto-property: a change here raises no notification, so a bound control will not
        /// refresh when it is reassigned.
        /// </summary>
        public int WeighingModelId { get; set; }

        /// <summary>
        /// Each setter raises notification even when the new value equals the old one. Property
        /// names are passed as literal strings, so renaming a property without renaming its string
        /// leaves bindings to it silent.
        /// </summary>
        public string ActNumber { get => _actNumber; set { _actNumber = value; OnPropertyChanged("ActNumber"); } }

        public string Violation { get => _violation; set { _violation = value; OnPropertyChanged("Violation"); } }

        public string OrganizationName { get => _organizationName; set { _organizationName = value; OnPropertyChanged("OrganizationName"); } }

        public string NameScales { get => _nameScales; set { _nameScales = value; OnPropertyChanged("NameScales"); } }

        public string ScalesInformation { get => _scalesInformation; set { _scalesInformation = value; OnPropertyChanged("ScalesInformation"); } }

        public string SpecialPermits { get => _specialPermits; set { _specialPermits = value; OnPropertyChanged("SpecialPermits"); } }

        public string MakeModelVehicle { get => _makeModelVehicle; set { _makeModelVehicle = value; OnPropertyChanged("MakeModelVehicle"); } }

        public string StateNumberVehicle { get => _stateNumberVehicle; set { _stateNumberVehicle = value; OnPropertyChanged("StateNumberVehicle"); } }

        public string MakeModelTrailer { get => _makeModelTrailer; set { _makeModelTrailer = value; OnPropertyChanged("MakeModelTrailer"); } }

        public string StateNumberTrailer { get => _stateNumberTrailer; set { _stateNumberTrailer = value; OnPropertyChanged("StateNumberTrailer"); } }

        public int CountAxle { get => _countAxle; set { _countAxle = value; OnPropertyChanged("CountAxle"); } }

        public string DirectionMotion { get => _directionMotion; set { _directionMotion = value; OnPropertyChanged("DirectionMotion"); } }

        public string OwnerVehicle { get => _ownerVehicle; set { _ownerVehicle = value; OnPropertyChanged("OwnerVehicle"); } }

 public string OwnerTrailer { get => _ownerTrailer; set { _ownerTrailer = value; OnPropertyChanged("OwnerTrailer"); } }
        public string CharacteristicsCargo { get => _characteristicsCargo; set { _characteristicsCargo = value; OnPropertyChanged("CharacteristicsCargo"); } }

        public string TypeCargo { get => _typeCargo; set { _typeCargo = value; OnPropertyChanged("TypeCargo"); } }

        public double GrossWeight { get => _grossWeight; set { _grossWeight = value; OnPropertyChanged("GrossWeight"); } }

        public double PermissibleStandard { get => _permissibleStandard; set { _permissibleStandard = value; OnPropertyChanged("PermissibleStandard"); } }

        /// <summary>
        /// A null assignment is stored and notified like any other value.
        /// </summary>
        public double? PermissibleStandardAvailabilityPermits { get => _permissibleStandardAvailabilityPermits; set { _permissibleStandardAvailabilityPermits = value; OnPropertyChanged("PermissibleStandardAvailabilityPermits"); } }

        public double ActualMass { get => _actualMass; set { _actualMass = value; OnPropertyChanged("ActualMass"); } }

        public double ErrorMeasurement { get => _errorMeasurement; set { _errorMeasurement = value; OnPropertyChanged("ErrorMeasurement"); } }

        public double ActualMassWithError { get => _actualMassWithError; set { _actualMassWithError = value; OnPropertyChanged("ActualMassWithError"); } }

        public double Excess { get => _excess; set { _excess = value; OnPropertyChanged("Excess"); } }

        public string Overload { get => _overload; set { _overload = value; OnPropertyChanged("Overload"); } }

        /// <summary>
        /// Replacing the collection notifies bindings to the property; mutating the existing
        /// collection does not go through this setter.
        /// </summary>
        public ObservableCollection<float> DistanceBetweenAxles { get => _DistanceBetweenAxles; set { _DistanceBetweenAxles = value; OnPropertyChanged("DistanceBetweenAxles"); } }

        public ObservableCollection<int> PermissibleStandardList { get => _PermissibleStandardList; set { _PermissibleStandardList = value; OnPropertyChanged("PermissibleStandardList"); } }

        public ObservableCollection<int> PermissibleStandardAvailabilityPermitsList { get => _PermissibleStandardAvailabilityPermitsList; set { _PermissibleStandardAvailabilityPermitsList = value; OnPropertyChanged("PermissibleStandardAvailabilityPermitsList"); } }

        public ObservableCollection<int> ActualMassList { get => _ActualMassList; set { _ActualMassList = value; OnPropertyChanged("ActualMassList"); } }

        public ObservableCollection<int> ErrorMeasurementList { get => _ErrorMeasurementList; set { _ErrorMeasurementList = value; OnPropertyChanged("ErrorMeasurementList"); } }

        /// <summary>
        /// Per-axle counterpart of ActualMassWithError, under a different name.
        /// </summary>
        public ObservableCollection<int> ActualWeightWithErrorList { get => _ActualWeightWithErrorList; set { _ActualWeightWithErrorList = value; OnPropertyChanged("ActualWeightWithErrorList"); } }

        public ObservableCollection<int> ExcessList { get => _ExcessList; set { _ExcessList = value; OnPropertyChanged("ExcessList"); } }

        public ObservableCollection<string> OverloadList { get => _OverloadList; set { _OverloadList = value; OnPropertyChanged("OverloadList"); } }
        /// <summary>
        /// Bindings must use this exact spelling, because the notification is raised under
        /// "ExcessPersent".
        /// </summary>
        public double ExcessPersent { get => _ExcessPersent; set { _ExcessPersent = value; OnPropertyChanged("ExcessPersent"); } }

        /// <summary>
        /// Hides the inherited raise call behind a shorter name; the argument is the property name.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            // Every setter in the class routes through here, so any change to notification
            // behavior applies to all properties at once.
            RaisePropertyChanged(propertyName);
        }
    }
}
