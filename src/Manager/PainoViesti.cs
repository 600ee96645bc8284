/*
 * Decodes one scale message: two status characters and a raw weight become sign, decimals, net
 * flag, step, motion, overrange and unit. An error flag marks malformed status bits. equals is
 * what PainoTieto.muutaTieto uses to find agreeing readings.
 */
namespace Scales.Manager
{
    public class PainoViesti
    {
        public bool virhe; //Kertoo, onko viestin rakenne oikea (kummankin tavun kahden huipputavun tulee olla 1-tavuja)
        public long paino;
        public bool kg;
        public bool liike;
        public int desimaali; //Desimaalien lkm
        public bool netto;
        public int askel;
        public bool alueylitys;

        /// <summary>
        /// The defaults describe a valid, positive, gross, still reading of 0 kg with step 1.
        /// </summary>
        public PainoViesti()
        {
            this.virhe = false;
            this.paino = 0;
            this.kg = true;
            this.liike = false;
            this.desimaali = 0;
            this.netto = false;
            this.askel = 1;
            this.alueylitys = false;
        }

        /// <summary>
        /// Once virhe is set below it stays set; a clear bit 32 in either character, or a step code
        /// above 8, marks the message malformed. For example, swa 0x32, swb 0x23 and paino 1500
        /// give 2 decimals, gross, weight -1500, step 10, not moving, in range, kilograms and no
        /// error.
        /// </summary>
        public PainoViesti(char swa, char swb, long paino)
        {
            int negatiivinenluku = 1; //Perusarvona null positiivinen, merkkitavu asettaa null negatiiviseksi

            this.virhe = false;
            this.paino = paino;

            this.desimaali = swa & 7; //Desimaaleja on korkeintaan 7 kappaletta
            if ((swa & 8) == 8)
            {
                this.netto = true;
            }
            else
            {
                this.netto = false;
            }

            if ((swa & 16) == 16)
            {
                negatiivinenluku = -1;
            }
            // The raw weight is kept as given; desimaali is stored separately and never applied to
            // it.
            this.paino = this.paino * negatiivinenluku;

            if (!((swa & 32) == 32))
            {
                this.virhe = true;
            }

            // The low four bits pick the step: codes 0 to 8 map to 1, 2, 5, 10, 20, 50, 100, 200
            // and 500, while 9 to 15 fall back to step 1 and flag an error.
            switch (swb & 15)
            {
                case 0:
                    this.askel = 1;
                    break;

                case 1:
                    this.askel = 2;
                    break;

                case 2:
                    this.askel = 5;
                    break;

                case 3:
                    this.askel = 10;
                    break;

                case 4:
                    this.askel = 20;
                    break;

                case 5:
                    this.askel = 50;
                    break;

                case 6:
                    this.askel = 100;
                    break;

                case 7:
                    this.askel = 200;
                    break;

                case 8:
                    this.askel = 500;
                    break;

                default:
                    this.askel = 1;
                    this.virhe = true;
                    break;

            }

            if ((swb & 16) == 16)
            {
                this.liike = true;
            }
            else
            {
                this.liike = false;
            }

            if (!((swb & 32) == 32))
            {
                this.virhe = true;
            }

            if ((swb & 64) == 64)
            {
                this.alueylitys = true;
            }
            else
            {
                this.alueylitys = false;
            }

            // Bit 128 set means pounds; clear means kilograms.
            if ((swb & 128) == 128)
            {
                this.kg = false;
            }
            else
            {
                this.kg = true;
            }

        }

        /// <summary>
        /// Same as equals but ignores the weight, so two readings with identical flags and step
        /// match even when their weights differ.
        /// </summary>
        public bool samatAsetukset(PainoViesti p)
        {
            if (virhe == p.virhe
                && alueylitys == p.alueylitys
                && askel == p.askel
                && desimaali == p.desimaali
                && kg == p.kg
                && liike == p.liike
                && netto == p.netto)
                return true;
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Compares field by field and does not override Equals; a null argument throws.
        /// </summary>
        public bool equals(PainoViesti p)
        {
            if (virhe == p.virhe
                && alueylitys == p.alueylitys
                && askel == p.askel
                && desimaali == p.desimaali
                && kg == p.kg
                && liike == p.liike
                && netto == p.netto
                && paino == p.paino)
                return true;
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Prints weight, unit, motion, step and range; decimals, net and error flags are left out.
        /// </summary>
        public override string ToString()
        {
            string ret = "Paino: ";

            ret += this.paino;
            if (this.kg)
                ret += ("kg \n");
            else
                ret += ("lbs \n");

            if (this.liike)
                ret += ("Tila: liikkuva\n");
            else
                ret += ("Tila: vakaa\n");

            ret += ("Askelv�li: " + this.askel + " \n");

            if (this.alueylitys)
                ret += ("Alueylitys! \n");
            else
                ret += ("Pysytty alueella \n");

            return ret;
        }

    }
}
