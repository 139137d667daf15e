/*
 * Names the two transliteration schemes, Gost and ISO, that callers can select.
 */
namespace Ralvatix.Tools.Utilities
{
	public enum TransliterationType
	{
		Gost,
		ISO
	}
}
