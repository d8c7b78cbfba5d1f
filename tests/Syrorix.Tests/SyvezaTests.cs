/*
 * Integration tests that run the login, customer, stock, transfer and tax-matching paths against a
 * SQL StandIn and a REST StandIn. xUnit builds a new instance for each test. Each instance starts
 * both processes with the fixed data above and saves an AppConfig with two department mappings
 * through ConfigManager.Update. Dispose stops both processes, so each test starts from the same
 * rows and an unset sync mark. Services receive ConfigManager.Current and AppendDebug. Form tests
 * call private click handlers by reflection and pump the message loop until the run ends. The
 * tests then read back what was sent through Pos312ApiClient, or the marks reloaded from
 * ConfigManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syrorix.Controls;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Syrorix.Models.Syveza;
using Syrorix.Services;
using Syrorix.Services.Sync;
using Xunit;

namespace Syrorix.Tests
{
    public class SyvezaTests : IDisposable
    {
        // A2" has a quote mark in its code, as inch sizes do
        private const string MikroData = @"
INSERT INTO STOKLAR (sto_kod, sto_isim, sto_kisa_ismi, sto_birim1_ad, sto_birim2_katsayi, sto_perakende_vergi, sto_reyon_kodu, sto_anagrup_kod, sto_lastup_date) VALUES
    ('A1', 'Türk Kahvesi 100 g', '', 'ADET', 12, 4, '2', '3', '2026-12-01 09:00:00.000'),
    ('A2""', 'Çay 1 kg', 'Çay', 'ADET', 0, 3, '', '', '2026-12-02 09:00:00.000'),
    ('A3', 'Kırtasiye', '', 'ADET', 0, 2, '', '', '2026-12-03 09:00:00.000'),
    ('A4', 'Fiyatsız', '', 'ADET', 0, 4, '', '', '2026-12-04 09:00:00.000');
INSERT INTO STOK_SATIS_FIYAT_LISTELERI VALUES ('A1', 1, 0, 85.5), ('A1', 1, 2, 89.9), ('A2""', 1, 0, 240), ('A3', 1, 0, 10);
INSERT INTO BARKOD_TANIMLARI VALUES ('869001', 'A1', 1, 0), ('869012', 'A1', 2, 0);
INSERT INTO CARI_HESAPLAR (cari_Guid, cari_kod, cari_unvan1, cari_vdaire_adi, cari_vdaire_no, cari_CepTel, cari_efatura_fl, cari_satis_fk, cari_lastup_date) VALUES
    ('6f1c7c52-0d3e-4a8e-9a55-0b9a1d2c3e01', '120.0001', 'Perakende', '', '', '', 0, 1, '2026-12-01 10:00:00.000'),
    ('6f1c7c52-0d3e-4a8e-9a55-0b9a1d2c3e02', '120.0002', 'Yıldız Gıda', 'Kadıköy', '123', '0532', 1, 2, '2026-12-02 10:00:00.250');
INSERT INTO CARI_HESAP_ADRESLERI (adr_cari_kod, adr_adres_no, adr_cadde, adr_sokak, adr_ilce, adr_il, adr_iptal) VALUES
    ('120.0002', 1, 'Bağdat Cad.', 'Gül Sok.', 'Kadıköy', 'İstanbul', 0), ('120.0002', 2, 'Eski', '', '', '', 1);
";
        /// <summary>
        /// Two departments, with tax values 20 and 10, which the constructor's mappings target.
        /// </summary>
        private const string SyvezaData = @"{""departments"": [
            {""id"": 1, ""name"": ""KDV %20"", ""taxValue"": 20}, {""id"": 2, ""name"": ""KDV %10"", ""taxValue"": 10}]}";

        // A Turkish login reads 'yyyy-mm-dd' date strings day-month, as Mikro's SQL Server often does
        private readonly StandIn _sql = StandIn.Mikro(MikroData, "Turkish");
        private readonly StandIn _syveza = StandIn.Syveza(SyvezaData);
        private readonly List<string> _log = new List<string>();

        public SyvezaTests()
        {
            // SyvezaConfig() and MikroConfig() carry the correct password and this instance's
            // ports.
            var config = new AppConfig { IsConfigured = true, Syveza = _syveza.SyvezaConfig(), MikroERP = _sql.MikroConfig() };
            // Pointer 4 maps to department 1 and pointer 3 to department 2; pointer 2 stays
            // unmapped, and the stock and tax-matching tests depend on that.
            config.Mapping.DepartmentMappings.Add(new DepartmentMapping { Pos312DepartmentId = 1, MikroVergiPntr = 4 });
            config.Mapping.DepartmentMappings.Add(new DepartmentMapping { Pos312DepartmentId = 2, MikroVergiPntr = 3 });
            // Saved so that later ConfigManager.Load calls see these mappings.
            ConfigManager.Update(config);
        }

        public void Dispose()
        {
            _sql.Dispose();
            _syveza.Dispose();
        }

        /// <summary>
        /// Passed to the services as their debug-line callback.
        /// </summary>
        private void AppendDebug(string line) => _log.Add(line);

        [Fact]
        public async Task Login_IsRefusedForAWrongPassword_AndAcceptedForTheRightOne()
        {
            // A wrong password gives Success false rather than an exception.
            using (var client = new Pos312ApiClient(_syveza.SyvezaConfig("yanlis")))
                Assert.False((await client.LoginAsync()).Success);
            using (var client = new Pos312ApiClient(_syveza.SyvezaConfig()))
            {
                Assert.True((await client.LoginAsync()).Success);
                // The departments come back in the order they have in SyvezaData.
                Assert.Equal(new[] { 1, 2 }, (await client.GetDepartmentsAsync()).Data.Select(d => d.id));
            }
        }

        [Fact]
        public async Task CustomerSync_SendsChangedCustomersWithAddresses_AndSavesLastCariSync()
        {
            var result = await new CustomerSyncService(ConfigManager.Current, AppendDebug, null, null).SyncAsync(CancellationToken.None);

            Assert.Equal(2, result.SuccessCount);
            // The mark is the newest cari_lastup_date sent, kept to the millisecond. The expected
            // value shows '2026-12-02' read as 2 December despite the Turkish login's day-month
            // reading.
            Assert.Equal(new DateTime(2026, 12, 2, 10, 0, 0, 250), ConfigManager.Load().Sync.LastCariSync);
            using (var client = new Pos312ApiClient(_syveza.SyvezaConfig()))
            {
                var customer = (await client.GetCustomerByIdAsync(Guid.Parse("6f1c7c52-0d3e-4a8e-9a55-0b9a1d2c3e02"))).Data;
                // The fixture's cari_efatura_fl 1 comes back as EInvoice true, and its
                // cari_satis_fk 2 as PriceOrdr 1.
                Assert.Equal(("120.0002", "Yıldız Gıda", "Kadıköy", true, 1), (customer.CustomerCode, customer.Name, customer.TaxOffice, customer.EInvoice, customer.PriceOrdr));
                // The address columns are joined with single spaces, so empty columns between
                // filled ones leave runs of spaces. Address 2 has adr_iptal 1, and Single shows it
                // was not sent.
                Assert.Equal("Bağdat Cad.  Gül Sok.    Kadıköy İstanbul", Assert.Single(customer.Addresses).Address);
                Assert.Equal("0532", Assert.Single(customer.Phones).Phone);
            }

            var again = await new CustomerSyncService(ConfigManager.Current, AppendDebug, null, null).SyncAsync(CancellationToken.None);
            // Nothing is newer than the saved mark, so the second run processes no cards.
            Assert.Equal(0, again.TotalProcessed);

            // A card that fails before a later one goes through: the mark stays before it, the next run tries it again
            using (var service = new MikroERPDataService(_sql.MikroConfig()))
                service.ExecuteQuery(@"INSERT INTO CARI_HESAPLAR (cari_Guid, cari_kod, cari_unvan1, cari_lastup_date) VALUES
                    ('bozuk', '120.0003', 'Bozuk Guid', '2026-12-05T10:00:00'), ('6f1c7c52-0d3e-4a8e-9a55-0b9a1d2c3e04', '120.0004', 'Ak Market', '2026-12-06T10:00:00')");
            var partly = await new CustomerSyncService(ConfigManager.Current, AppendDebug, null, null).SyncAsync(CancellationToken.None);
            // One success (120.0004) and one error (the card whose Guid is 'bozuk').
            Assert.Equal((1, 1), (partly.SuccessCount, partly.ErrorCount));
            Assert.Equal(new DateTime(2026, 12, 2, 10, 0, 0, 250), ConfigManager.Load().Sync.LastCariSync);
            // Both cards are still newer than the unchanged mark, so the next run processes both
            // again.
            Assert.Equal(2, (await new CustomerSyncService(ConfigManager.Current, AppendDebug, null, null).SyncAsync(CancellationToken.None)).TotalProcessed);
        }

        [Fact]
        public void CariKartlariAktar_EndsAfterThePassInWhichACustomerFailed()
        {
            // Dated before both fixture cards, so the failing card comes first in the run.
            using (var service = new MikroERPDataService(_sql.MikroConfig()))
                service.ExecuteQuery("INSERT INTO CARI_HESAPLAR (cari_Guid, cari_kod, cari_unvan1, cari_lastup_date) VALUES ('bozuk', '120.0003', 'Bozuk Guid', '2026-11-30T10:00:00')");
            using (var main = new FrmMain())
            {
                main.Show();
                var button = (Button)main.Controls.Find("btnSyncCustomers", true)[0];
                var context = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(null); // as in the dashboard case: the run goes on on the pool, its Invoke calls come here
                typeof(FrmMain).GetMethod("btnSyncCustomers_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { null, EventArgs.Empty });
                // Restored right after the call, so only the start of the handler runs without a
                // context.
                SynchronizationContext.SetSynchronizationContext(context);
                // Pumps the message loop so the pool's Invoke calls can run, until the button is
                // enabled again or 20 seconds pass.
                for (var watch = System.Diagnostics.Stopwatch.StartNew(); !button.Enabled && watch.Elapsed.TotalSeconds < 20;)
                    Application.DoEvents();

                Assert.True(button.Enabled);
                // \r is removed so the expected text can use \n alone. The 3 records are the 2
                // fixture cards plus the broken one, with 2 sent and 1 failed, all in one batch.
                Assert.Contains("tamamlandı!\n\nToplam Batch: 1\nToplam Kayıt: 3\nBaşarılı: 2\nHata: 1", main.Controls.Find("txtDebug", true)[0].Text.Replace("\r", ""));
                // The failed card is the oldest, so no mark is saved and LastCariSync stays null.
                Assert.Null(ConfigManager.Load().Sync.LastCariSync);
            }
        }

        [Fact]
        public void AnotherTransfer_IsRefusedWhileOneRuns_AndDurdurStopsTheRunningOne()
        {
            // These mappings go only into ConfigManager.Current in memory and are not saved with
            // Update.
            ConfigManager.Current.Mapping.PaymentTypeMapping.Add(new PaymentMapping { Pos312PaymentId = 1, MikroPaymentType = "NAKIT", MikroPaymentCode = "K01" });
            ConfigManager.Current.Mapping.StoreToDepo.Add(new StoreMapping { Pos312StoreId = 1001, MikroDepoNo = 1 }); // Syveza has no sales that day
            using (var main = new FrmMain())
            {
                main.Show();
                var button = (Button)main.Controls.Find("btnSyncCustomers", true)[0];
                // Calls one of main's private click handlers by reflection, with a null sender.
                void Click(string handler) => typeof(FrmMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { null, EventArgs.Empty });
                var context = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(null); // as in the dashboard case
                // The order matters. The customer run starts first, the sales click arrives while
                // it runs and is refused, and the stop click ends the customer run before it
                // completes.
                Click("btnSyncCustomers_Click");
                Click("btnSyncSales_Click");
                Click("btnStopSync_Click");
                SynchronizationContext.SetSynchronizationContext(context);
                for (var watch = System.Diagnostics.Stopwatch.StartNew(); !button.Enabled && watch.Elapsed.TotalSeconds < 20;)
                    Application.DoEvents();

                string debug = main.Controls.Find("txtDebug", true)[0].Text;
                Assert.Contains("Başka bir aktarım sürüyor!", debug);
                Assert.Contains("durduruldu", debug);
                Assert.DoesNotContain("Cari kartlar aktarımı tamamlandı!", debug);
            }
        }

        [Fact]
        public async Task StockSync_SendsPricedCardsWithBarcodesPricesAndDepartment_AndSavesLastStockSync()
        {
            // Syveza goes away as the batch is sent: the mark is not saved, the next run sends the cards again
            var gone = StandIn.Syveza(SyvezaData);
            // A separate REST process, so it can be stopped in mid-run without touching _syveza.
            ConfigManager.Current.Syveza = gone.SyvezaConfig();
            // The callback kills that process when the first batch line is logged. All three cards
            // that have price rows then count as errors, and A4, which has none, is not counted.
            var failed = await new StockSyncService(ConfigManager.Current, line => { if (line.StartsWith("📦 BATCH 1/")) gone.Dispose(); }, null, null)
                .SyncAsync(CancellationToken.None);
            Assert.Equal((0, 3), (failed.SuccessCount, failed.ErrorCount));
            Assert.Null(ConfigManager.Load().Sync.LastStockSync);
            // Back to the live process for the second run.
            ConfigManager.Current.Syveza = _syveza.SyvezaConfig();

            var result = await new StockSyncService(ConfigManager.Current, AppendDebug, null, null).SyncAsync(CancellationToken.None);

            // A1 and A2" are sent; with the single error that makes 3, so A4 is not counted here
            // either.
            Assert.Equal(2, result.SuccessCount);
            Assert.Equal(1, result.ErrorCount); // A3: VAT pointer 2 has no department
            // The mark is A2"'s time, 2 December, not A3's 3 December, because A3 failed and the
            // mark stays before it.
            Assert.Equal(new DateTime(2026, 12, 2, 9, 0, 0), ConfigManager.Load().Sync.LastStockSync);
            using (var client = new Pos312ApiClient(_syveza.SyvezaConfig()))
            {
                var stock = (await client.GetStockAsync("A1")).Data;
                // A1's sto_kisa_ismi is empty, and shortName comes back equal to the full name.
                Assert.Equal(("Türk Kahvesi 100 g", "Türk Kahvesi 100 g"), (stock.name, stock.shortName));
                // The second barcode's multiplier 12 equals A1's sto_birim2_katsayi; the first
                // barcode has 1.
                Assert.Equal(new[] { ("869001", 1m), ("869012", 12m) }, stock.stockBarcodes.Select(b => (b.barcode, b.multiplier)));
                // The third value of each A1 price row appears as storeId, with its price.
                Assert.Equal(new[] { (0, 85.5m), (2, 89.9m) }, stock.stockPrices.Select(p => (p.storeId, p.price)));
                // sto_perakende_vergi 4 gives department 1 through the constructor's mapping.
                // groupId 3 and rayonId 2 come from sto_anagrup_kod '3' and sto_reyon_kodu '2'.
                Assert.Equal(1, Assert.Single(stock.stockDepartments).departmentId);
                Assert.Equal(3, Assert.Single(stock.stockGroups).groupId);
                Assert.Equal(2, Assert.Single(stock.stockRayons).rayonId);
                // Pointer 3 gives department 2, and the quote mark in the code survives the round
                // trip.
                Assert.Equal(2, Assert.Single((await client.GetStockAsync("A2\"")).Data.stockDepartments).departmentId);
                // A3 was never stored, so its lookup returns null data.
                Assert.Null((await client.GetStockAsync("A3")).Data);
                // Only A1 and A2" exist on the REST side.
                Assert.Equal(2, (await client.GetStocksAsync(0, 10, "")).Data.Count);
            }
        }

        [Fact]
        public void StockPages_GoOnAfterTheLastCodeOfAPageAmongCardsOfTheSameTime()
        {
            using (var service = new MikroERPDataService(_sql.MikroConfig()))
            {
                // Every card gets the same update time, so the position after a page has to use
                // the code as well as the date.
                service.ExecuteQuery(@"UPDATE STOKLAR SET sto_lastup_date = '2026-12-01T09:00:00.000'");
                string query = new StockSyncService(ConfigManager.Current, AppendDebug, null, null)
                    .MikroStokKartQuery(false, new DateTime(2026, 12, 1, 9, 0, 0), "A1");
                // With all times equal, only codes after A1 come back, in code order.
                Assert.Equal(new[] { "A2\"", "A3" }, service.ExecuteQuery(query).Rows.Cast<System.Data.DataRow>().Select(r => (string)r["Kod"]));
            }
        }

        [Fact]
        public async Task WriteCalls_LogInAgain_AfterTheTokenIsRefused()
        {
            // Reflection reaches the private token field, so a token the server rejects can be put
            // in place without a new login.
            var token = typeof(Pos312ApiClient).GetField("_authToken", BindingFlags.NonPublic | BindingFlags.Instance);
            var customer = new Pos312Customer { Id = Guid.NewGuid(), Name = "Ak Market", CustomerCode = "120.0004" };
            // Both write calls, adding a customer and setting stocks, go through the same steps.
            var writeCalls = new Func<Pos312ApiClient, Task<Pos312Response<bool>>>[] { c => c.AddCustomerAsync(customer), c => c.SetStocksAsync("[]") };
            foreach (var call in writeCalls)
                using (var client = new Pos312ApiClient(_syveza.SyvezaConfig()))
                {
                    token.SetValue(client, "suresi-dolmus"); // a token that Syveza no longer accepts
                    // The first call with the rejected token reports 401 rather than throwing; the
                    // second call then succeeds on the same client.
                    Assert.Equal(401, (await call(client)).ErrorCode);
                    Assert.True((await call(client)).Success);
                }
        }

        [Fact]
        public void Dashboard_ShowsCountsAndConnections_OnceItsRefreshEnds()
        {
            using (var form = new Form())
            {
                var panel = new DashboardPanel();
                form.Controls.Add(panel);
                form.Show();
                // A customer mark and a failure message are set in memory only, to see what the
                // panel shows for them.
                ConfigManager.Current.Sync.LastCariSync = new DateTime(2026, 12, 5, 11, 0, 0);
                ConfigManager.Current.Sync.LastSyncMessage = "Cari kartları aktarım hatası"; // left by a failed customer run
                var context = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(null); // the refresh ends on the pool; its Invoke calls come here
                // The returned task is polled below rather than awaited, because its Invoke calls
                // need the message loop that this thread pumps.
                var refresh = panel.RefreshDashboard();
                SynchronizationContext.SetSynchronizationContext(context);
                for (var watch = System.Diagnostics.Stopwatch.StartNew(); !refresh.IsCompleted && watch.Elapsed.TotalSeconds < 20;)
                    Application.DoEvents();

                string Label(string name) => panel.Controls.Find(name, true)[0].Text;
                Assert.True(refresh.IsCompleted);
                // MikroData holds 4 stock cards and 2 customer cards; the sales count is 0.
                Assert.Equal(("4", "2", "0"), (Label("lblStokCount"), Label("lblCariCount"), Label("lblSatisCount")));
                Assert.Equal("• MikroERP SQL: ?? Bağlı (MIKRO_TEST)", Label("lblMikroERPStatus"));
                Assert.Equal("• Syveza API:   ?? Bağlı", Label("lblPos312Status"));
                // The stock mark was never set, so it shows the not-yet text; the failure message
                // does not replace the customer date.
                Assert.Equal(("• Cari: 2026-12-05 11:00:00", "• Stok: Henüz yapılmadı"), (Label("lblCariSync"), Label("lblStokSync")));
            }
        }

        [Fact]
        public async Task AddTransfer_ReachesTheStandIn_AndAnEmptyStoreListIsRefused()
        {
            using (var client = new Pos312ApiClient(_syveza.SyvezaConfig()))
            {
                Assert.True((await client.AddTransferAsync(new List<int> { 1001, 1002 })).Success);
                // An empty store list gives Success false.
                Assert.False((await client.AddTransferAsync(new List<int>())).Success);
            }
            // Output holds the REST process's stdout. stockMode=2 is not an argument of
            // AddTransferAsync, so the client supplies it.
            Assert.Contains("addtransfer: stockMode=2 stores=[1001, 1002]", _syveza.Output);
        }

        [Fact]
        public async Task VergiEslestirme_MatchesMikroVatRatesToSyvezaDepartments()
        {
            var matches = await new VergiEslestirmeService(_sql.MikroConfig(), _syveza.SyvezaConfig()).GetVergiEslestirmeleri();

            Assert.Equal(21, matches.Count);
            // Pointers 4 and 3 match departments 1 and 2, the same pairs the constructor mapped.
            Assert.Equal(1, matches.Single(m => m.MikroVergiPntr == 4).Pos312DepartmentId);
            Assert.Equal(2, matches.Single(m => m.MikroVergiPntr == 3).Pos312DepartmentId);
            Assert.False(matches.Single(m => m.MikroVergiPntr == 2).IsEslesti); // %1: no department
        }
    }
}
