/*
 * Lets the user pick a bank from the rows GetBankalar returns, using the shared selection form.
 */
namespace Syrorix.Forms
{
    /// <summary>
    /// MikroERP banka seçim formu
    /// </summary>
    public class FrmMikroBankaSec : FrmMikroKayitSecim
    {
        public static string SelectedBankaKod { get; private set; }
        public static string SelectedBankaIsim { get; private set; }

        public FrmMikroBankaSec()
            : base("Mikro Banka Seçimi", service => service.GetBankalar(), row =>
            {
                // Runs only on a confirmed choice. The properties are static, so callers read them
                // after the form closes.
                SelectedBankaKod = row["Kod"].ToString();
                SelectedBankaIsim = row["Isim"].ToString();
            })
        {
        }
    }
}
