/*
 * Holds one weighing result and turns three successive scale readings into it. muutaTieto works
 * out from how the readings agree whether the weight is stable, slightly moving or too unstable.
 * It then copies the chosen reading's weight, unit and step, and the static text method and
 * toString format the outcome.
 */
namespace Scales.Manager
{
    public class PainoTieto
    {
        /// <summary>
        /// Kilograms in one pound.
        /// </summary>
        public static double PAUNA = 0.45359237; //Используется когда весы фунтовые

        public long Weight { get; set; }
        public WeightResult tila;
        public bool kg { get; set; }
        public int Step { get; set; }
        public int PointNumber { get; set; }
        public bool Sucess { get; set; }


        /// <summary>
        /// Through nollaa, a new instance starts not weighed, with weight 0, kilograms and step 1;
        /// nollaa does not touch PointNumber or Sucess.
        /// </summary>
        public PainoTieto()
        {
            nollaa();
        }

        public void nollaa()
        {
            tila = WeightResult.EI_PUNNITUSTA;
            this.Weight = 0;
            this.kg = true;
            Step = 1;
        }

        /// <summary>
        /// Needs at least three readings and reads only the first three. Two identical readings,
        /// weight included, make the result stable with that reading. Otherwise the array is sorted
        /// by weight in place, which reorders the caller's array, and the middle weight is used.
        /// </summary>
        public void muutaTieto(PainoViesti[] viestit)
        {
            if (viestit[0].equals(viestit[1]) || viestit[0].equals(viestit[2]))
            {
                this.Weight = viestit[0].paino;
                tila = WeightResult.VAKAA;
                this.kg = viestit[0].kg;
                this.Step = viestit[0].askel;
            }
            else if (viestit[1].equals(viestit[2]))
            {
                this.Weight = viestit[1].paino;
                tila = WeightResult.VAKAA;
                this.kg = viestit[1].kg;
                this.Step = viestit[1].askel;
            }
            else
            {
                PainoViesti temp;
                for (int i = 0; i < 3; i++)
                {
                    for (int j = i + 1; j < 3; j++)
                    {
                        if (viestit[j].paino < viestit[i].paino)
                        {
                            temp = viestit[i];
                            viestit[i] = viestit[j];
                            viestit[j] = temp;
                        }
                    }
                }

                // Weights spaced evenly by the lowest reading's step count as slight motion.
                // Weights 100, 105, 110 with step 5 give LIIKKUVA at 105, while 100, 105, 120 give
                // LIIKKUU_LIIKAA, also at 105.
                if (viestit[0].paino + viestit[0].askel == viestit[1].paino
                        && viestit[1].paino + viestit[0].askel == viestit[2].paino)
                {
                    tila = WeightResult.LIIKKUVA;
                    this.Weight = viestit[1].paino;
                    this.kg = viestit[1].kg;
                    this.Step = viestit[1].askel;
                }
                else
                {
                    tila = WeightResult.LIIKKUU_LIIKAA;
                    this.Weight = viestit[1].paino;
                    this.kg = viestit[1].kg;
                    this.Step = viestit[1].askel;
                }
            }
        }

        /// <summary>
        /// Any value without its own case falls to the default text.
        /// </summary>
        public static string tulostaTilaTekstiksi(WeightResult uusiTila)
        {
            string result;
            switch (uusiTila)
            {
                case WeightResult.EI_PUNNITUSTA:
                    result = "Not_weighted";
                    break;

                case WeightResult.EI_VIESTIA:
                    result = "No_response_from_scale";
                    break;

                case WeightResult.LIIKKUU_LIIKAA:
                    result = "Too_unstable";
                    break;

                case WeightResult.LIIKKUVA:
                    result = "Slightly_unstable";
                    break;

                case WeightResult.VAARA_LUKITUSVIESTI:
                    result = "Scale_answered_with_absolete_message";
                    break;

                case WeightResult.VAKAA:
                    result = "Stable";
                    break;

                case WeightResult.VIRHEELLINEN_VIESTI:
                    result = "Scale_answere_with_erroneous_message";
                    break;

                default:
                    result = "Undefined_state";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Prints the weight raw with its unit, so 1520 with kg false gives "1520 lbs". This is a
        /// separate method, not an override of ToString.
        /// </summary>
        public string toString()
        {
            string yksikko = "lbs";
            if (kg)
            {
                yksikko = "kg";
            }

            return Weight + " " + yksikko;
        }
    }
}
