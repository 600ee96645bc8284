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
    }
}
