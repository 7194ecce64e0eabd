// Stand-in for the indicators' licence service, which can't be had here.
// It always refuses: no key, setting, date or start makes LizenzPreufen() true.
namespace LizenzAktivieren
{
    public class LizenzAktivieren
    {
        public bool LizenzPreufen() => false;

        public string LizenzHinweis() => "Keine gültige Lizenz: bitte den Indikator lizenzieren.";
    }
}
