using System;
using System.Windows.Forms;
using Syrorix.Models.Configuration;

namespace Syrorix.Forms
{
    /// <summary>
    /// Aktarım özeti formu
    /// </summary>
    public class FrmTransferSummary : Form
    {
        public FrmTransferSummary(MikroERPConfig config, DateTime reportDate)
        {
            throw new NotImplementedException("Issue #6: aktarım özeti");
        }
    }
}
