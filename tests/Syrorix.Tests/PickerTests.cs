using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Syrorix.Forms;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Syrorix.Models.MikroERP;
using Xunit;

namespace Syrorix.Tests
{
    public class PickerTests : IDisposable
    {
        /// <summary>
        /// Two kasas share one type value, so the Kasa picker has to filter instead of listing
        /// every row.
        /// </summary>
        private const string Data = @"
INSERT INTO CARI_HESAPLAR (cari_kod, cari_unvan1, cari_lastup_date) VALUES ('120.0001', 'Perakende', '2026-12-01'), ('120.0002', 'Yıldız Gıda', '2026-12-01');
INSERT INTO KASALAR VALUES ('K01', 'Merkez Nakit', 0), ('C01', 'Çek Kasası', 1), ('C02', 'Şube Çek Kasası', 1), ('S01', 'Senet Kasası', 3);
INSERT INTO BANKALAR VALUES ('B01', 'Ziraat POS'), ('B02', 'Garanti POS');
";
        private readonly StandIn _sql = StandIn.Mikro(Data);
        private readonly FrmMain _main;

        public PickerTests()
        {
            // Update makes this config current; FrmMain is built afterwards so that it reads it.
            var config = new AppConfig { IsConfigured = true, MikroERP = _sql.MikroConfig() };
            config.Syveza.BaseUrl = "http://127.0.0.1:9";
            ConfigManager.Update(config);
            _main = new FrmMain();
        }

        public void Dispose()
        {
            _main.Dispose();
            _sql.Dispose();
        }

        /// <summary>
        /// Clicks a handler of FrmMain's MikroERP Test tab; when the picker it opens shows its rows,
        /// chooses row <paramref name="row"/> and presses Seç. Returns the rows that the picker listed.
        /// </summary>
        private string[] Choose<TPicker>(string handler, int row, params object[] args) where TPicker : Form
        {
            // This stays null if the picker never shows rows.
            string[] listed = null;
            // The picker is modal and blocks Invoke. A WinForms Timer keeps ticking on the UI
            // thread inside the modal loop, so the tick is where the picker gets driven.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var picker = Application.OpenForms.OfType<TPicker>().FirstOrDefault();
                var grid = (DataGridView)picker?.Controls.Find("dgvKayitlar", true)[0];
                // The grid may still be empty when the first tick fires; waiting for rows avoids
                // choosing from an unloaded list.
                if (grid == null || grid.Rows.Count == 0)
                    return;
                // The timer stops before the click, so a later tick cannot press Seç a second
                // time.
                timer.Stop();
                listed = grid.Rows.Cast<DataGridViewRow>().Select(r => $"{r.Cells[0].Value} - {r.Cells[1].Value}").ToArray();
                grid.CurrentCell = grid.Rows[row].Cells[0];
                ((Button)picker.Controls.Find("btnSec", true)[0]).PerformClick();
            };
            timer.Start();
            var method = typeof(FrmMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
            // Click handlers get (null, EventArgs.Empty); handlers such as SelectKasa get the
            // caller's arguments.
            method.Invoke(_main, args.Length > 0 ? args : new object[] { null, EventArgs.Empty });
            timer.Dispose();
            return listed;
        }

        private string Label(string name) => _main.Controls.Find(name, true)[0].Text;

        /// <summary>Runs <paramref name="action"/>, answering each message box it opens with Yes (or its only button); returns their titles.</summary>
        internal static List<string> AnsweringYes(Action action)
        {
            var titles = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The list is copied because setting DialogResult closes boxes and changes
                // OpenForms while the loop runs.
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                {
                    titles.Add(box.Text);
                    box.DialogResult = DialogResult.Yes;
                }
            };
            timer.Start();
            // The timer is disposed even when the action throws.
            try { action(); }
            finally { timer.Dispose(); }
            return titles;
        }

        [Fact]
        public void CariPicker_ListsCariKartlar_AndTheChoiceLandsInTheLabel()
        {
            var listed = Choose<FrmMikroCariKartlar>("btnSelectCari_Click", 1);

            Assert.Equal(new[] { "120.0001 - Perakende", "120.0002 - Yıldız Gıda" }, listed);
            // The choice is read from static members, which still hold it after the picker has
            // closed.
            Assert.Equal(("120.0002", "Yıldız Gıda"), (FrmMikroCariKartlar.SelectedCariKod, FrmMikroCariKartlar.SelectedCariUnvan));
            Assert.Equal("Seçilen: 120.0002 - Yıldız Gıda", Label("lblSelectedCari"));
        }

        [Fact]
        public void KasaPicker_ListsOnlyTheKasalarOfItsType()
        {
            var listed = Choose<FrmMikroKasaKartlar>("SelectKasa", 1, KasaTipi.CEK);

            Assert.Equal(new[] { "C01 - Çek Kasası", "C02 - Şube Çek Kasası" }, listed);
            Assert.Equal(("C02", "Şube Çek Kasası"), (FrmMikroKasaKartlar.SelectedKasaKod, FrmMikroKasaKartlar.SelectedKasaIsim));
            // The label appends the kasa type's name in parentheses.
            Assert.Equal("Seçilen: C02 - Şube Çek Kasası (Çek Kasası)", Label("lblSelectedKasa"));
        }

        [Fact]
        public void MappingSettings_OpenedWhenMikroCannotBeRead_CannotSaveOverTheStoredMappings()
        {
            var config = ConfigManager.Current;
            // The login is refused, so the form cannot read Mikro. The one stored mapping must
            // survive.
            config.MikroERP.Password = "yanlis"; // Mikro refuses the login
            config.Mapping.StoreToDepo.Add(new StoreMapping { Pos312StoreId = 1001, StoreName = "Merkez", MikroDepoNo = 1 });
            ConfigManager.Update(config);

            using (var form = new FrmMappingSettings())
            {
                // Loading reports two errors. Save stays disabled, and PerformClick on a disabled
                // button does nothing.
                Assert.Equal(new[] { "Hata", "Hata" }, AnsweringYes(form.Show));
                var save = (Button)form.Controls.Find("btnSave", true)[0];
                Assert.False(save.Enabled);
                save.PerformClick();
            }
            // The mapping is read back from disk, not from memory.
            Assert.Equal("Merkez", Assert.Single(ConfigManager.Load().Mapping.StoreToDepo).StoreName);
        }

        [Fact]
        public void MappingSettings_Kaydet_KeepsADepartmentWithNoVatRateWithoutOne()
        {
            // The department has a tax value but no Mikro VAT pointer or rate. After saving, both
            // must still be null and must not be filled in.
            ConfigManager.Current.Mapping.DepartmentMappings.Add(new DepartmentMapping { Pos312DepartmentId = 2, Pos312DepartmentName = "KDV %10", Pos312TaxValue = 10 });
            ConfigManager.Save();

            using (var form = new FrmMappingSettings())
                Assert.Equal("Bilgi", AnsweringYes(() => { form.Show(); ((Button)form.Controls.Find("btnSave", true)[0]).PerformClick(); }).Last());

            var department = Assert.Single(ConfigManager.Load().Mapping.DepartmentMappings);
            Assert.Equal((2, null, null), (department.Pos312DepartmentId, department.MikroVergiPntr, department.MikroVergiYuzde));
        }

        [Fact]
        public void BankaPicker_ListsBankalar_AndTheChoiceLandsInTheLabel()
        {
            var listed = Choose<FrmMikroBankaSec>("btnSelectBanka_Click", 0);

            Assert.Equal(new[] { "B01 - Ziraat POS", "B02 - Garanti POS" }, listed);
            Assert.Equal("B01", FrmMikroBankaSec.SelectedBankaKod);
            Assert.Equal("Seçilen: B01 - Ziraat POS", Label("lblSelectedBanka"));
        }
    }
}
