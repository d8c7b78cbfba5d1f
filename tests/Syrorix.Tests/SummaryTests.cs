/*
 * Checks the per-day transfer summary form against data sent through a sales sync. Each test
 * instance starts both StandIn processes with the sales fixtures from SalesTests and disposes them
 * afterwards. The test saves an individual-sale configuration and runs the sync. It then opens
 * FrmTransferSummary for the synced day and for the next day, reading the grids back as strings
 * under tr-TR.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syrorix.Forms;
using Syrorix.Models.Configuration;
using Xunit;

namespace Syrorix.Tests
{
    public class SummaryTests : IDisposable
    {
        private readonly StandIn _sql = StandIn.Mikro(SalesTests.MikroData, "Turkish"); // day-month date strings
        private readonly StandIn _syveza = StandIn.Syveza(SalesTests.SyvezaDay);

        public void Dispose()
        {
            _sql.Dispose();
            _syveza.Dispose();
        }

        /// <summary>
        /// Turns a named grid into rows of cell texts; null cell values stay null in the arrays.
        /// </summary>
        private static string[][] Cells(Form form, string grid) =>
            ((DataGridView)form.Controls.Find(grid, true)[0]).Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value?.ToString()).ToArray()).ToArray();

        [Fact]
        public async Task Summary_ShowsThePerStoreDocumentsOfTheDay_AndTheProductsRankedByRevenue()
        {
            var config = SalesTests.Configure(_sql, _syveza, SalesTransferMethod.IndividualSale);
            await SalesTests.RunSalesSync(new List<string>());
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                using (var form = new FrmTransferSummary(config.MikroERP, SalesTests.Day))
                {
                    // Show raises the form's Load event before the grids are read.
                    form.Show();
                    // Amounts are formatted by the tr-TR culture set above, which gives comma
                    // decimals such as 976,50.
                    Assert.Equal(new[] { "1001 - Merkez", "3", "976,50", "1", "85,50", "1", "85,50", "3", "921,00", "1", "85,50", "891,00" },
                        Assert.Single(Cells(form, "dgvMagazalar")));
                    Assert.Equal(new[] { new[] { "1", "A2", "Çay", "3,00", "720,00" }, new[] { "2", "A1", "Türk Kahvesi", "3,00", "256,50" } },
                        Cells(form, "dgvUrunler"));
                    Assert.Contains("Net Satış: 891,00 TL", form.Controls.Find("lblToplamlar", true)[0].Text);
                }

                using (var form = new FrmTransferSummary(config.MikroERP, SalesTests.Day.AddDays(1)))
                {
                    form.Show();
                    // On the following day the store row still appears, with every count and
                    // amount at zero.
                    Assert.Equal(new[] { "1001 - Merkez", "0", "0,00", "0", "0,00", "0", "0,00", "0", "0,00", "0", "0,00", "0,00" },
                        Assert.Single(Cells(form, "dgvMagazalar")));
                    Assert.Empty(Cells(form, "dgvUrunler"));
                    Assert.Contains("bulunamadı", form.Controls.Find("lblDurum", true)[0].Text);
                }
            }
            finally
            {
                // Restored even when an assert fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
