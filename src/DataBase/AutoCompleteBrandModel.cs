/*
 * Pairs a brand with a model and formats itself as the model, a space, then the brand.
 */
using System;

namespace Scales.DataBase
{
    public class AutoCompleteBrandModel
    {
        public string Brand { get; set; }
        public string Model { get; set; }
        public override string ToString()
        {
            return String.Format("{0} {1}", Model, Brand);
        }
    }
}
