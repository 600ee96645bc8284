/*
 * Weight reading results, numbered 1 to 7 in declaration order; zero is unnamed.
 */
namespace Scales.Manager
{
	public enum WeightResult
	{
		VAKAA = 1,
		LIIKKUVA,
		LIIKKUU_LIIKAA,
		EI_PUNNITUSTA,
		EI_VIESTIA,
		VIRHEELLINEN_VIESTI,
		VAARA_LUKITUSVIESTI
	}
}
