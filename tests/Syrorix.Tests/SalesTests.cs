using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Syrorix.Services;
using Syrorix.Services.Sync;
using Xunit;

namespace Syrorix.Tests
{
    public class SalesTests : IDisposable
    {
        /// <summary>
        /// The sync is run for this day only, so sale 5, dated the day before, is never
        /// transferred.
        /// </summary>
        public static readonly DateTime Day = new DateTime(2026, 12, 9);

        public const string MikroData = @"
INSERT INTO STOKLAR (sto_kod, sto_isim, sto_lastup_date) VALUES ('A1', 'Türk Kahvesi', '2026-12-01'), ('A2', 'Çay', '2026-12-01');
INSERT INTO CARI_HESAPLAR (cari_kod, cari_unvan1, cari_lastup_date) VALUES ('120.0001', 'Perakende', '2026-12-01'), ('120.0002', 'Yıldız Gıda', '2026-12-01');
";

        /// <summary>
        /// qty and price go into the JSON through the current culture. Under tr-TR, 85.5 would be
        /// written 85,5 and break the JSON, so these strings must be built while the culture uses a
        /// dot.
        /// </summary>
        private static string Item(string code, decimal qty, decimal price, int dept, int tax) =>
            $@"{{""status"": true, ""stockCode"": ""{code}"", ""quantity"": {qty}, ""unitPrice"": {price}, ""returnUnitPrice"": {price}, ""departmentId"": {dept}, ""departmentValue"": {tax}}}";

        /// <summary>
        /// A change entry is money handed back, so it lowers the cash taken. Sale 1 takes 450 − 39
        /// = 411.
        /// </summary>
        private static string Pay(int id, decimal amount, bool change = false) =>
            $@"{{""paymentId"": {id}, ""description"": ""Ödeme {id}"", ""amount"": {amount}, ""change"": {(change ? "true" : "false")}, ""status"": true}}";

        /// <summary>
        /// The date is built from a fixed day and the time of day. Sale 5 swaps the day afterwards
        /// to move itself to the day before.
        /// </summary>
        private static string Sale(int stan, int type, string time, string items, string payments) =>
            $@"{{""id"": ""S{stan}"", ""storeId"": 1001, ""date"": ""2026-12-09T{time}"", ""batchNo"": 7, ""stanNo"": {stan}, ""status"": 1, ""type"": {type},
                ""sales"": [{items}], ""payments"": [{payments}]}}";

        /// <summary>A cash sale with change, a card sale, a return and an open-account sale paid partly in cash (and one of another day).</summary>
        public static readonly string SyvezaDay = "{\"documents\": [" + string.Join(",",
            Sale(1, 1, "10:00:00", Item("A1", 2, 85.5m, 1, 20) + "," + Item("A2", 1, 240, 2, 10), Pay(1, 450) + "," + Pay(1, 39, change: true)),
            Sale(2, 1, "11:00:00", Item("A2", 2, 240, 2, 10), Pay(2, 480)),
            Sale(3, 3, "12:00:00", Item("A1", 1, 85.5m, 1, 20), Pay(1, 85.5m)),
            Sale(4, 1, "13:00:00", Item("A1", 1, 85.5m, 1, 20), Pay(1, 30) + "," + Pay(3, 55.5m)),
            Sale(5, 1, "09:00:00", Item("A1", 1, 85.5m, 1, 20), Pay(1, 85.5m)).Replace("2026-12-09", "2026-12-08")) + "]}";

        /// <summary>
        /// Maps store 1001, three payment types and two departments, then makes the config current.
        /// RunSalesSync reads ConfigManager.Current, not the returned object.
        /// </summary>
        public static AppConfig Configure(StandIn sql, StandIn syveza, SalesTransferMethod method)
        {
            var config = new AppConfig { IsConfigured = true, MikroERP = sql.MikroConfig(), Syveza = syveza.SyvezaConfig() };
            config.Sync.SalesTransferMethod = method;
            config.Mapping.StoreToDepo.Add(new StoreMapping
            {
                Pos312StoreId = 1001, StoreName = "Merkez", MikroDepoNo = 1, SorumlulukMerkeziKodu = "SM01", ProjeKodu = "PRJ01",
                SatisEvrakSeri = "SAT", IadeEvrakSeri = "IAD", TahsilatEvrakSeri = "TAH",
                SatisCariKod = "120.0001", IadeCariKod = "120.0001", TahsilatCariKod = "120.0003",
            });
            config.Mapping.PaymentTypeMapping.Add(new PaymentMapping { Pos312PaymentId = 1, Pos312PaymentName = "NAKİT", MikroPaymentType = "NAKIT", MikroPaymentCode = "K01" });
            config.Mapping.PaymentTypeMapping.Add(new PaymentMapping { Pos312PaymentId = 2, Pos312PaymentName = "KART", MikroPaymentType = "KREDI_KARTI", MikroPaymentCode = "B01" });
            // The open-account code is a cari code, so the invoice and the receipt of a sale paid
            // this way go to 120.0002 and not to the store's cari.
            config.Mapping.PaymentTypeMapping.Add(new PaymentMapping { Pos312PaymentId = 3, Pos312PaymentName = "AÇIK HESAP", MikroPaymentType = "ACIK_HESAP", MikroPaymentCode = "120.0002" });
            config.Mapping.DepartmentMappings.Add(new DepartmentMapping { Pos312DepartmentId = 1, MikroVergiPntr = 4 });
            config.Mapping.DepartmentMappings.Add(new DepartmentMapping { Pos312DepartmentId = 2, MikroVergiPntr = 3 });
            ConfigManager.Update(config);
            return config;
        }

        /// <summary>
        /// No progress callbacks are passed; Day fixes the day the sync reads.
        /// </summary>
        public static Task<SyncResult> RunSalesSync(List<string> log) =>
            new SalesSyncService(ConfigManager.Current, log.Add, null, null, Day).SyncAsync(CancellationToken.None);

        private readonly StandIn _sql = StandIn.Mikro(MikroData);
        private StandIn _syveza;
        private readonly List<string> _log = new List<string>();

        public void Dispose()
        {
            _sql.Dispose();
            _syveza?.Dispose();
        }

        /// <summary>
        /// Doubles are printed with "0.##" in the invariant culture, so 411 prints as 411 and 85.5
        /// as 85.5 whatever the machine's culture.
        /// </summary>
        private string[] Rows(string sql)
        {
            using (var service = new MikroERPDataService(_sql.MikroConfig()))
                return service.ExecuteQuery(sql).Rows.Cast<DataRow>()
                    .Select(r => string.Join(" ", r.ItemArray.Select(v => v is double d ? d.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : v.ToString())))
                    .ToArray();
        }

        /// <summary>
        /// Rows are ordered by document type, series, sequence and line, so the expected arrays
        /// must follow that order.
        /// </summary>
        private const string Documents = @"SELECT cha_evrak_tip, cha_evrakno_seri, cha_evrakno_sira, cha_satir_no, cha_tip, cha_normal_Iade, cha_kod,
            cha_kasa_hizmet, cha_kasa_hizkod, cha_meblag FROM CARI_HESAP_HAREKETLERI ORDER BY cha_evrak_tip, cha_evrakno_seri, cha_evrakno_sira, cha_satir_no";
        private const string StockRows = @"SELECT sth_evrakno_seri, sth_evrakno_sira, sth_tip, sth_evraktip, sth_stok_kod, sth_miktar, sth_vergi_pntr,
            sth_giris_depo_no, sth_cikis_depo_no, sth_cari_kodu FROM STOK_HAREKETLERI ORDER BY sth_evrakno_seri, sth_evrakno_sira, sth_satirno";

        [Fact]
        public async Task IndividualSale_WritesAnInvoicePerSale_AndAReceiptPerPaidSale()
        {
            _syveza = StandIn.Syveza(SyvezaDay);
            Configure(_sql, _syveza, SalesTransferMethod.IndividualSale);

            var result = await RunSalesSync(_log);

            // Four sales of the day succeed; sale 5 is outside Day and is counted neither as a
            // success nor as an error.
            Assert.Equal((4, 0), (result.SuccessCount, result.ErrorCount));
            // Receipt sequences follow the paid sales: TAH 1 is sale 1 (450 − 39 = 411), TAH 2 is
            // sale 2, and TAH 3 is the 30 cash part of sale 4. Its 55.5 open-account part gets no
            // receipt.
            Assert.Equal(new[]
            {
                "1 TAH 1 0 1 0 120.0003 4 K01 411",      // cash net of change, to the store's Tahsilat cari
                "1 TAH 2 0 1 0 120.0003 2 B01 480",      // card to the bank
                "1 TAH 3 0 1 0 120.0002 4 K01 30",       // open account's cash part credits the open-account cari
                "63 IAD 1 0 1 1 120.0001 0  85.5",       // return invoice: credit
                "63 SAT 1 0 0 0 120.0001 0  411",
                "63 SAT 2 0 0 0 120.0001 0  480",
                "63 SAT 3 0 0 0 120.0002 0  85.5",       // open account: to the mapping's cari
                "64 TAH 1 0 0 0 120.0003 4 K01 85.5",    // return: payment receipt
            }, Rows(Documents));
            // A return enters depot 1 (giris 1, cikis 0), and a sale leaves it (giris 0, cikis 1).
            Assert.Equal(new[]
            {
                "IAD 1 0 3 A1 1 4 1 0 120.0001",
                "SAT 1 1 4 A1 2 4 0 1 120.0001",
                "SAT 1 1 4 A2 1 3 0 1 120.0001",
                "SAT 2 1 4 A2 2 3 0 1 120.0001",
                "SAT 3 1 4 A1 1 4 0 1 120.0002",
            }, Rows(StockRows));
            // Net and VAT of SAT 1: A1 171 at 20% gives 142.50 + 28.50, and A2 240 at 10% gives
            // 218.18 + 21.82. That totals 360.68 + 50.32 = 411. The belge no joins batchNo 7 and
            // stanNo 1.
            Assert.Equal(new[] { "360.68 50.32 7-1 SM01 PRJ01 312" }, Rows(@"SELECT ROUND(cha_aratoplam, 2), ROUND(cha_vergi1, 2), cha_belge_no,
                cha_srmrkkodu, cha_projekodu, cha_create_user FROM CARI_HESAP_HAREKETLERI WHERE cha_evrakno_seri = 'SAT' AND cha_evrakno_sira = 1"));
        }

        [Fact]
        public async Task GroupedByDateAndStore_SumsTheDayIntoOneSetOfDocuments()
        {
            _syveza = StandIn.Syveza(SyvezaDay);
            Configure(_sql, _syveza, SalesTransferMethod.GroupedByDateAndStore);

            var result = await RunSalesSync(_log);

            Assert.Equal((4, 0), (result.SuccessCount, result.ErrorCount));
            // All sales of store 1001 go into one invoice: 411 + 480 = 891. Cash and card become
            // two lines of TAH 1. The open-account sale keeps its own SAT 2 and TAH 2, as its cari
            // differs.
            Assert.Equal(new[]
            {
                "1 TAH 1 0 1 0 120.0003 4 K01 411",
                "1 TAH 1 1 1 0 120.0003 2 B01 480",
                "1 TAH 2 0 1 0 120.0002 4 K01 30",
                "63 IAD 1 0 1 1 120.0001 0  85.5",
                "63 SAT 1 0 0 0 120.0001 0  891",
                "63 SAT 2 0 0 0 120.0002 0  85.5",
                "64 TAH 1 0 0 0 120.0003 4 K01 85.5",
            }, Rows(Documents));
            // A2 lines of sales 1 and 2 merge into one stock row: 1 + 2 = 3.
            Assert.Equal(new[]
            {
                "IAD 1 0 3 A1 1 4 1 0 120.0001",
                "SAT 1 1 4 A1 2 4 0 1 120.0001",
                "SAT 1 1 4 A2 3 3 0 1 120.0001",
                "SAT 2 1 4 A1 1 4 0 1 120.0002",
            }, Rows(StockRows));
        }

        [Theory]
        [InlineData(SalesTransferMethod.IndividualSale)]
        [InlineData(SalesTransferMethod.GroupedByDateAndStore)]
        public async Task Durdur_AsATransferStarts_CancelsTheRun_AndCountsNoError(SalesTransferMethod method)
        {
            _syveza = StandIn.Syveza(SyvezaDay);
            Configure(_sql, _syveza, method);
            var stop = new CancellationTokenSource();
            Action<string> appendDebug = line =>
            {
                // Cancels on the first "► ... aktarılıyor..." line, so nothing has been written
                // yet when the token fires.
                if (line.Contains("► ") && line.EndsWith("aktarılıyor..."))
                    stop.Cancel(); // Durdur as the first sale or store goes to Mikro
            };

            var result = await new SalesSyncService(ConfigManager.Current, appendDebug, null, null, Day).SyncAsync(stop.Token);

            Assert.True(result.IsCancelled);
            // A cancelled run counts neither successes nor errors, in both methods.
            Assert.Equal((0, 0), (result.SuccessCount, result.ErrorCount));
            Assert.Empty(Rows(Documents));
        }

        [Theory]
        [InlineData(SalesTransferMethod.IndividualSale)]
        [InlineData(SalesTransferMethod.GroupedByDateAndStore)]
        public async Task Progress_ReachesItsEnd_CountingSkippedSalesAndStores(SalesTransferMethod method)
        {
            // a sale of a store with no mapping, then two sales whose payments are all inactive
            var inactive = string.Join(",", new[] { 7, 8 }.Select(stan => Sale(stan, 1, "15:00:00", Item("A2", 1, 240, 2, 10), Pay(1, 240).Replace("true}", "false}"))));
            // Inserts before the closing "]}", adding sale 6 of unmapped store 2002 and the
            // inactive sales 7 and 8.
            _syveza = StandIn.Syveza(SyvezaDay.Insert(SyvezaDay.Length - 2, "," + Sale(6, 1, "14:00:00", Item("A1", 1, 85.5m, 1, 20), Pay(1, 85.5m)).Replace("1001", "2002") + "," + inactive));
            Configure(_sql, _syveza, method);
            var progress = new List<string>();
            var main = (0, 0);

            // main gets (current, total) of the main progress; progress gets text lines.
            var result = await new SalesSyncService(ConfigManager.Current, _log.Add, progress.Add, null, Day, (current, total) => main = (current, total)).SyncAsync(CancellationToken.None);

            // Sale 6 is the one error. Sales 7 and 8 are skipped, not failed.
            Assert.Equal((4, 1), (result.SuccessCount, result.ErrorCount));
            // Individual: 7 sales of the day (1–4, 6, 7, 8). Grouped: 2 stores, 1001 and 2002.
            Assert.Equal(method == SalesTransferMethod.IndividualSale ? (7, 7) : (2, 2), main);
            if (method == SalesTransferMethod.IndividualSale)
                Assert.EndsWith("(4 başarılı, 1 hata, 2 atlandı)", progress.Last());
        }

        [Fact]
        public async Task ASaleWithAnUnmappedPayment_IsRefused_AndNothingIsWritten()
        {
            // Only sale 2 carries payment 2, so it alone gets the unmapped payment 9.
            _syveza = StandIn.Syveza(SyvezaDay.Replace("\"paymentId\": 2", "\"paymentId\": 9"));
            Configure(_sql, _syveza, SalesTransferMethod.GroupedByDateAndStore);
            string refused = null;
            // Keeps the last sales-log message, which should be the refusal.
            Action<string, string> onSalesLog = (level, message) => refused = message;
            Logger.SalesLogWritten += onSalesLog;
            try
            {
                var result = await RunSalesSync(_log);
                // Grouped by store, one unmapped payment refuses the whole store, so all four
                // sales of 1001 fail.
                Assert.Equal(4, result.ErrorCount);
            }
            finally
            {
                Logger.SalesLogWritten -= onSalesLog;
            }

            Assert.Contains("PaymentId=9", refused);
            // No invoice, receipt or stock row may be written for a refused group.
            Assert.Empty(Rows(Documents));
            Assert.Empty(Rows(StockRows));
        }

        [Fact]
        public void MainWindow_ShowsTheSalesLogLinesInItsLogPane()
        {
            ConfigManager.Update(new AppConfig { IsConfigured = true, Syveza = new Pos312Config { BaseUrl = "http://127.0.0.1:9" } });
            using (var main = new FrmMain())
            {
                main.Show();
                Logger.SalesInfo("Açık fatura SAT-1 yazıldı");
                // Sales log lines reach the main window's txtLogger with the [SALES-INFO] prefix.
                Assert.Contains("[SALES-INFO] Açık fatura SAT-1 yazıldı", main.Controls.Find("txtLogger", true)[0].Text);
            }
        }
    }
}
