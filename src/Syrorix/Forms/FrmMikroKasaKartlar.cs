using System;
using System.Windows.Forms;
using Syrorix.Models.MikroERP;

namespace Syrorix.Forms
{
    /// <summary>
    /// MikroERP kasa seçim formu
    /// </summary>
    public class FrmMikroKasaKartlar : Form
    {
        public static string SelectedKasaKod { get; private set; }
        public static string SelectedKasaIsim { get; private set; }

        public FrmMikroKasaKartlar(KasaTipi kasaTipi)
        {
            throw new NotImplementedException("Issue #8: kasa seçim formu");
        }
    }
}
