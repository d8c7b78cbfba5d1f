namespace Syrorix.Models.MikroERP
{
    public enum KasaTipi
    {
        NAKIT = 0,
        CEK = 1,
        KREDI_KARTI = 2,
        SENET = 3,
        ODEME_SOZU = 7,
        HAVALE_SOZU = 8,
        ACIK_HESAP = 9
    }
}
