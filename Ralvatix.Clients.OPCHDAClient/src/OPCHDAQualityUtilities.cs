using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient.Resources;

namespace Ralvatix.Clients.OPCHDAClient
{
    /// <summary>
    ///     Auxiliar pentru calitățile date prin <see cref="OPCHDAQualityBasic"/> și <see cref="OPCHDAQualityDetailed"/>
    ///     amestecate; valoarea primită poate fi "compusă" când e un doar un căsuța anume ce se dorește și poate trebui
    ///     mascată.
    /// </summary>
    public static class OPCHDAQualityUtilities
    {
        /// <summary>
        ///    Ajunge la aceeași valoarte ca în helper-ul <see cref="OPCQualityUtilities"/> plus detaliile adiționale
        ///    ritușind calitatea HDA în modul în care tocmai se primsec setul de informații adițional.
        /// </summary>
        /// <param name="qualityAsNumber">
        ///     Valoarea obinută prin OPC DA brut.
        /// </param>
        /// <returns>Numele și valoarea specifică a OPC DA-ului și al celui de HDA.</returns>
        public static string GetHDAQualityVisibleName(int qualityAsNumber)
        {
            // The upper 16 bits carry the HDA detail and the lower 16 the DA quality. int & uint
            // widens to long, and the cast back keeps the bit pattern, so 0x000400C0 gives
            // 0x00040000.
            var detail = (OPCHDAQualityDetailed)(int)(qualityAsNumber & 0xFFFF0000);
            // With no detail bits set, the plain DA name is returned. Otherwise the HDA strings
            // are used, and the detail's enum text plus ")" is appended.
            return
                detail == default(OPCHDAQualityDetailed) ?
                OPCQualityUtilities.GetQualityVisibleName(qualityAsNumber) :
                OPCQualityUtilities.GetQualityVisibleName(qualityAsNumber, Strings.OPCQuality0, Strings.OPCQuality1, Strings.OPCQuality2) + $"{detail})";
        }

        /// <summary>
        /// Determină dacă valoarea calității se potrivește parțial cu: <paramref name="targetQuality"/>.
        /// </summary>
        /// <param name="quality">Valoare calității.</param>
        /// <param name="targetQuality">Detaliul calității.</param>
        /// <returns>
        ///     <see langword="true" /> doar dacă valoarea calității <paramref name="quality"/> conține și valoarea
        ///     parțială <paramref name="targetQuality"/>; <see langword="false" /> în caz contrar.
        /// </returns>
        public static bool IsSpecificQuality(this int quality, OPCHDAQualityDetailed targetQuality)
        {
            // Every bit of targetQuality must be set in quality; other detail bits may also be set.
            return (quality & (int)targetQuality) == (int)targetQuality;
        }
    }
}
