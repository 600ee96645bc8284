/*
 * Stores one truck's autocomplete details, together with three bool flags that start as true and
 * raise property-change notifications when set. The owner, vehicle and driver text fields are
 * plain properties without notifications. The axis layout is kept as JSON in TruckAxisData, and
 * AutoCompleteAxisData, defined below, is the element type of that JSON list.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace Scales.Models
{
    public class TruckAutoComplete : ViewModelBase
    {
        #region Methods

        #region Fields

        private bool _setTruckOwner;
        private bool _setTruckBrand;

        #endregion

        /// <summary>
        /// The fields are set directly, so construction raises no notifications. The _setTruckModel
        /// field is declared further down but is initialised here like the others.
        /// </summary>
        public TruckAutoComplete()
        {
            _setTruckBrand = true;
            _setTruckModel = true;
            _setTruckOwner = true;
        }

        public bool SetTruckOwner
        {
            get { return _setTruckOwner; }
            set
            {
                _setTruckOwner = value;
                OnPropertyChanged("SetTruckOwner");
            }
        }

        /// <summary>
        /// Forwards to the MvvmLight base. The name must match the property for bindings to update.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            RaisePropertyChanged(name);
        }

        public bool SetTruckBrand
        {
            get { return _setTruckBrand; }
            set
            {
                _setTruckBrand = value;
                OnPropertyChanged("SetTruckBrand");
            }
        }

        public bool SetTruckModel
        {
            get { return _setTruckModel; }
            set
            {
                _setTruckModel = value;
                OnPropertyChanged("SetTruckModel");
            }
        }

        private bool _setTruckModel;

        #endregion

        #region Properties

        public string TruckBrand { get; set; }
        public string TruckModel { get; set; }
        public string TruckOwner { get; set; }
        public string TruckAxisData { get; set; }

        /// <summary>
        /// Returns null for missing or whitespace-only data, and otherwise returns the list
        /// deserialized from the stored JSON.
        /// </summary>
        public List<AutoCompleteAxisData> GetAxisData()
        {
            return !string.IsNullOrWhiteSpace(TruckAxisData) ? JsonConvert.DeserializeObject<List<AutoCompleteAxisData>>(TruckAxisData) : null;
        }

        /// <summary>
        /// A null list stores null rather than the JSON text "null", so GetAxisData returns null
        /// for it.
        /// </summary>
        public void SetAxisData(List<AutoCompleteAxisData> list)
        {
            TruckAxisData = list == null ? null : JsonConvert.SerializeObject(list);
        }

        public string TruckOwnerAddress { get; set; }
        public string TruckRegMark { get; set; }
        public string DriverName { get; set; }
        public string DriverLicenseNumber { get; set; }
        public long Id { get; set; }
        #endregion
    }

    /// <summary>
    /// One axis as stored in the JSON: the twin and pneumatic flags, the axis type and the
    /// distance.
    /// </summary>
    public class AutoCompleteAxisData
    {
        public bool IsBiaxial { get; set; }
        public bool IsPneumatics { get; set; }

        public ViewModel.AxisType Type { get; set; }

        public int Distance { get; set; }
    }
}
