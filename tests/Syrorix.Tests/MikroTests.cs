using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Syrorix.Forms;
using Syrorix.Helpers;
using Syrorix.Services;
using Xunit;

namespace Syrorix.Tests
{
    public class MikroTests : IDisposable
    {
        /// <summary>
        /// A2 is the only passive stock, and its timestamp is one day after A1's; the reads and the
        /// date filter further down depend on both.
        /// </summary>
        private const string Data = @"
INSERT INTO DEPOLAR VALUES (1, 'Merkez Depo'), (7, 'Şube Depo');
INSERT INTO SORUMLULUK_MERKEZLERI VALUES ('SM01', 'Merkez');
INSERT INTO PROJELER VALUES ('PRJ01', 'Perakende');
INSERT INTO STOKLAR (sto_kod, sto_isim, sto_birim1_ad, sto_pasif_fl, sto_perakende_vergi, sto_lastup_date) VALUES
    ('A1', 'Çay', 'ADET', 0, 3, '2026-12-01 09:00:00.000'), ('A2', 'Şeker', 'KG', 1, 4, '2026-12-02 09:00:00.000');
INSERT INTO CARI_HESAPLAR (cari_Guid, cari_kod, cari_unvan1, cari_vdaire_adi, cari_vdaire_no, cari_lastup_date) VALUES
    ('6f1c7c52-0d3e-4a8e-9a55-0b9a1d2c3e01', '120.0001', 'Perakende', 'Kadıköy', '123', '2026-12-01 10:00:00.000');
";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own seeded database,
        /// released in Dispose.
        /// </summary>
        private readonly StandIn _sql = StandIn.Mikro(Data);

        public void Dispose() => _sql.Dispose();

        [Fact]
        public void ReadMembers_ShowTheStandInsData()
        {
            using (var service = new MikroERPDataService(_sql.MikroConfig()))
            {
                Assert.True(service.TestConnection(out string error), error);
                // The count takes in the passive A2, while GetStocks(1) below yields A1 alone.
                Assert.Equal(2, service.GetStockCount());
                Assert.Equal(1, service.GetCustomerCount());

                var stocks = service.GetStocks(1);
                Assert.Equal("A1", Assert.Single(stocks.Rows.Cast<DataRow>())["Kod"]);
                Assert.False(Convert.ToBoolean(stocks.Rows[0]["PasifMi"]));
                Assert.Equal("Kadıköy", service.GetCustomers(10).Rows[0]["VergiDairesi"]);

                var depolar = service.GetDepolar();
                // DepoNo must come back as int, not as a wider or textual type.
                Assert.Equal(typeof(int), depolar.Columns["DepoNo"].DataType);
                // The names come in DepoNo order, 1 then 7.
                Assert.Equal(new[] { "Merkez Depo", "Şube Depo" }, depolar.Rows.Cast<DataRow>().Select(r => (string)r["DepoAdi"]));
                Assert.Equal("Merkez", service.GetSorumlulukMerkezleri().Rows[0]["SomIsim"]);
                Assert.Equal("PRJ01", service.GetProjeler().Rows[0]["ProKod"]);
            }
        }

        [Fact]
        public void WizardMikroTest_AcceptsTheLogin_AndRefusesAWrongPassword()
        {
            ConfigManager.Current.Syveza.IsConnected = true; // the wizard in edit mode, after a tested setup
            using (var wizard = new FrmInitialSetup())
            {
                void Type(string name, string text) => ((TextBox)wizard.Controls.Find(name, true)[0]).Text = text;
                // The handler is private, so it is called through reflection. Whatever it throws
                // therefore arrives wrapped in TargetInvocationException.
                var test = typeof(FrmInitialSetup).GetMethod("TestMikroConnection", BindingFlags.NonPublic | BindingFlags.Instance);
                // "host,port" is the SQL Server form for a non-default port.
                Type("txtMikroServer", $"127.0.0.1,{_sql.Port}");
                Type("txtMikroDatabase", "MIKRO_TEST");
                Type("txtMikroUsername", "sa");
                Type("txtMikroPassword", "gizli");
                test.Invoke(wizard, null);
                // The password box stays masked after a successful test.
                Assert.Equal('*', ((TextBox)wizard.Controls.Find("txtMikroPassword", true)[0]).PasswordChar);

                // A click on a later tab's header does not skip the steps; İleri moves one step
                wizard.Show();
                var tabs = (TabControl)wizard.Controls.Find("tabControl", true)[0];
                // Jumping ahead to tab 3 is refused and the selection stays on 0.
                tabs.SelectedIndex = 3;
                Assert.Equal(0, tabs.SelectedIndex);
                ((Button)wizard.Controls.Find("btnNext", true)[0]).PerformClick();
                Assert.Equal(1, tabs.SelectedIndex);

                // Syveza was tested before; the timeout is then typed as text: İleri warns and stays
                Type("txtPos312Timeout", "otuz");
                Assert.Equal(new[] { "Uyarı" }, PickerTests.AnsweringYes(((Button)wizard.Controls.Find("btnNext", true)[0]).PerformClick));
                Assert.Equal(1, tabs.SelectedIndex);

                Type("txtMikroPassword", "yanlis");
                // A refused login leaves the method as a SqlException, which is unwrapped from
                // InnerException.
                var refused = Assert.Throws<TargetInvocationException>(() => test.Invoke(wizard, null));
                Assert.Contains("Login failed for user 'sa'", Assert.IsType<SqlException>(refused.InnerException).Message);
            }

            using (var service = new MikroERPDataService(_sql.MikroConfig("yanlis")))
            {
                // Through the service, the same refusal comes back as false plus a message, not as
                // an exception.
                Assert.False(service.TestConnection(out string error));
                Assert.Contains("Login failed", error);
            }
        }

        [Fact]
        public void ExecuteQuery_ThrowsOnAnSqlError_AndTheConnectionStaysUsable()
        {
            using (var service = new MikroERPDataService(_sql.MikroConfig()))
            {
                // The failed query must not leave the service unusable; the next query runs on the
                // same instance.
                Assert.Throws<SqlException>(() => service.ExecuteQuery("SELECT nope FROM STOKLAR"));
                // The strict ">" drops A1, whose timestamp equals the bound, so A2 remains.
                var table = service.ExecuteQuery("SELECT TOP 1 sto_kod AS Kod, sto_lastup_date AS Tarih FROM STOKLAR WITH (NOLOCK) WHERE sto_lastup_date > '2026-12-01 09:00:00.000'");
                Assert.Equal("A2", table.Rows[0]["Kod"]);
                // The column comes back as a DateTime, not as a string.
                Assert.Equal(new DateTime(2026, 12, 2, 9, 0, 0), table.Rows[0]["Tarih"]);
            }
        }
    }
}
