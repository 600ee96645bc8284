/*
 * Stores one trailer's details for autocomplete, together with five bool flags that start as true
 * and raise property-change notifications when set. The text fields are plain properties that
 * raise no notifications. The axis layout is kept as a JSON string in TrailerAxisData and is
 * converted to and from a list of AutoCompleteAxisData through GetAxisData and SetAxisData.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace Scales.Models
{
    public class TrailerAutoComplete : ViewModelBase
    {
        #region Fields

        private bool _setTrailerModel;
        private bool _setTrailerBrand;
        private bool _setTrailerRegMark;
        private bool _setTrailerOwnerAddress;
        private bool _setTrailerOwner;

        #endregion
        /// <summary>
        /// Every flag starts as true. The fields are set directly, so construction raises no
        /// notifications.
        /// </summary>
        public TrailerAutoComplete()
        {
            _setTrailerOwner = true;
            _setTrailerOwnerAddress = true;
            _setTrailerRegMark = true;
            _setTrailerBrand = true;
            _setTrailerModel = true;
        }

        public bool SetTrailerModel
        {
            get { return _setTrailerModel; }
            // Raises the notification on every assignment, even when the value is unchanged.
            set
            {
                _setTrailerModel = value;
                OnPropertyChanged("SetTrailerModel");
            }
        }

        public bool SetTrailerBrand
        {
            get { return _setTrailerBrand; }
            set
            {
                _setTrailerBrand = value;
                OnPropertyChanged("SetTrailerBrand");
            }
        }

        public bool SetTrailerRegMark
        {
            get { return _setTrailerRegMark; }
            set
            {
                _setTrailerRegMark = value;
                OnPropertyChanged("SetTrailerRegMark");
            }
        }

        public bool SetTrailerOwnerAddress
        {
            get { return _setTrailerOwnerAddress; }
            set
            {
                _setTrailerOwnerAddress = value;
                OnPropertyChanged("SetTrailerOwnerAddress");
            }
        }

        /// <summary>
        /// Routes to the MvvmLight RaisePropertyChanged. Each name passed in must match its
        /// property name exactly, or bound listeners will not see the change.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            RaisePropertyChanged(name);
        }

        public bool SetTrailerOwner
        {
            get { return _setTrailerOwner; }
            set
            {
                _setTrailerOwner = value;
                OnPropertyChanged("SetTrailerOwner");
            }
        }

        public string TrailerOwner { get; set; }
        public string TrailerOwnerAddress { get; set; }
        public string TrailerRegMark { get; set; }
        public string TrailerBrand { get; set; }
        public string TrailerModel { get; set; }
        public string TrailerAxisData { get; set; }
        public long Id { get; set; }

        /// <summary>
        /// Returns null when no axis data is stored or it is only whitespace. Otherwise it
        /// deserializes the JSON, so malformed text will surface as a JSON exception.
        /// </summary>
        public List<AutoCompleteAxisData> GetAxisData()
        {
            return !string.IsNullOrWhiteSpace(TrailerAxisData) ? JsonConvert.DeserializeObject<List<AutoCompleteAxisData>>(TrailerAxisData) : null;
        }

        /// <summary>
        /// A null list clears the stored JSON, which makes GetAxisData return null again.
        /// </summary>
        public void SetAxisData(List<AutoCompleteAxisData> list)
        {
            TrailerAxisData = list == null ? null : JsonConvert.SerializeObject(list);
        }
    }
}
