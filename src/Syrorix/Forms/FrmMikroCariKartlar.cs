using System;
using System.Windows.Forms;

namespace Syrorix.Forms
{
    /// <summary>
    /// MikroERP cari kart seçim formu
    /// </summary>
    public class FrmMikroCariKartlar : Form
    {
        public static string SelectedCariKod { get; private set; }
        public static string SelectedCariUnvan { get; private set; }

        public FrmMikroCariKartlar()
        {
            throw new NotImplementedException("Issue #8: cari seçim formu");
        }
    }
}
