/*
 * Lets the user pick a kasa of the given KasaTipi from the rows GetKasalar returns, using the
 * shared selection form; the title names that type.
 */
using Syrorix.Models.MikroERP;

namespace Syrorix.Forms
{
    /// <summary>
    /// MikroERP kasa seçim formu (verilen kasa tipindeki kasalar)
    /// </summary>
    public class FrmMikroKasaKartlar : FrmMikroKayitSecim
    {
        public static string SelectedKasaKod { get; private set; }
        public static string SelectedKasaIsim { get; private set; }

        public FrmMikroKasaKartlar(KasaTipi kasaTipi)
            : base($"Mikro Kasa Seçimi - {kasaTipi.GetDisplayName()}", service => service.GetKasalar(kasaTipi), row =>
            {
                // Runs only on a confirmed choice. The properties are static, so callers read the
                // values after the form closes.
                SelectedKasaKod = row["Kod"].ToString();
                SelectedKasaIsim = row["Isim"].ToString();
            })
        {
        }
    }
}
