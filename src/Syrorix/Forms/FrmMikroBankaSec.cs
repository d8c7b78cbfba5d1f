using System;
using System.Windows.Forms;

namespace Syrorix.Forms
{
    /// <summary>
    /// MikroERP banka seçim formu
    /// </summary>
    public class FrmMikroBankaSec : Form
    {
        public static string SelectedBankaKod { get; private set; }
        public static string SelectedBankaIsim { get; private set; }

        public FrmMikroBankaSec()
        {
            throw new NotImplementedException("Issue #8: banka seçim formu");
        }
    }
}
