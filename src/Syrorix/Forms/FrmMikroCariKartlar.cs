/*
 * Lets the user pick a cari record from the rows GetCariKartlar returns, using the shared
 * selection form.
 */
namespace Syrorix.Forms
{
    /// <summary>
    /// MikroERP cari kart seçim formu
    /// </summary>
    public class FrmMikroCariKartlar : FrmMikroKayitSecim
    {
        public static string SelectedCariKod { get; private set; }
        public static string SelectedCariUnvan { get; private set; }

        public FrmMikroCariKartlar()
            : base("Mikro Cari Kart Seçimi", service => service.GetCariKartlar(), row =>
            {
                // Runs only on a confirmed choice. The properties are static, so the values
                // outlive the form and stay until the next choice.
                SelectedCariKod = row["Kod"].ToString();
                SelectedCariUnvan = row["Unvan"].ToString();
            })
        {
        }
    }
}
