/*
 * Holds a list of emulation records, each pairing a work number with an optional integer result,
 * plus a success flag and a text view of the result.
 */
using System;
using System.Collections.Generic;

namespace Scales.Models
{
    public class EmulationDatas
    {
        public List<EmulationData> Datas { get; set; }
    }

    public class EmulationData
    {
        public int WorkNumber { get; set; }
        public int? Result { get; set; }


        /// <summary>
        /// An empty or null text clears Result. Text that Convert.ToInt32 rejects also clears it
        /// instead of throwing, so "42" gives 42 and "abc" gives null.
        /// </summary>
        public string Resulttext
        {
            get
            {
                return Result == null ? "" : Result.ToString();
            }
            set
            {
                try
                {
                    Result = string.IsNullOrEmpty(value) ? new int?() : Convert.ToInt32(value);
                }
                catch (Exception)
                {
                    Result = null;
                }
            }
        }

        public bool Sucess { get; set; }
    }
}
