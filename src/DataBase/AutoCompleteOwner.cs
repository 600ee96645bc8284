using System;

namespace Scales.DataBase
{
    public class AutoCompleteOwner
    {
        public string Address { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The text shows Name first and Address second.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} {1}", Name, Address);
        }

        /// <summary>
        /// Equal by Name, the text that the owner lists show, so that a chosen owner stays chosen when
        /// the lists are read again after a save.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is AutoCompleteOwner other && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name?.GetHashCode() ?? 0;
        }
    }
}
