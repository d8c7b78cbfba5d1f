/*
 * Reads from and writes to the ERP's SQL Server database through one connection that is created on
 * first use and shared by every query until Dispose. The lookup methods return DataTables of codes
 * and names for pickers and counts. The transfer path runs as follows: TransferSaleToMikroERP or
 * TransferSalesSummaryToMikroERP passes a grouping function to YazBelgeler. YazBelgeler uses
 * BelgeOlustur to split sales into documents by return flag and open-account customer, then writes
 * each document's invoice (YazFatura) and receipt (YazMakbuz) inside one transaction, numbering
 * each with SonrakiEvrakSira. GetTransferSummary reads those rows back by store series and day to
 * build totals and a top-10 product list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Syrorix.Models.MikroERP;
using Syrorix.Models.Syveza;

namespace Syrorix.Services
{
    /// <summary>
    /// MikroERP veritabanı (MSSQL) erişim servisi
    /// </summary>
    public class MikroERPDataService : IDisposable
    {
        /// <summary>
        /// Read again on every connection-string build and for the user number stamped on every
        /// inserted row.
        /// </summary>
        private readonly MikroERPConfig _config;
        /// <summary>
        /// Created lazily by GetConnection and then reused by all queries and transactions. Only
        /// Dispose releases it.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Fails at once on a null config, so later members can dereference _config without checks.
        /// </summary>
        public MikroERPDataService(MikroERPConfig config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
        }

        /// <summary>
        /// Bağlantı cümlesi (kurulum sihirbazındaki test ile aynı şekilde)
        /// </summary>
        private string BuildConnectionString()
        {
            // Null server or database values become empty strings rather than throwing. An empty
            // DataSource only fails later, when the connection is opened.
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = _config.Server?.Trim() ?? "",
                InitialCatalog = _config.Database?.Trim() ?? ""
            };

            // Chooses between Windows authentication and SQL login. With integrated security, the
            // user name and password are left unset.
            if (_config.UseWindowsAuth)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = _config.Username?.Trim() ?? "";
                // The user name is trimmed but the password is passed exactly as stored, so
                // surrounding spaces in a password are kept.
                builder.Password = _config.Password ?? "";
            }

            return builder.ConnectionString;
        }

        /// <summary>
        /// Açık bağlantıyı döndürür, yoksa açar
        /// </summary>
        private SqlConnection GetConnection()
        {
            // The connection object is built once per service instance. Later config changes
            // therefore have no effect until Dispose clears it.
            if (_connection == null)
                _connection = new SqlConnection(BuildConnectionString());

            // Any state other than Open triggers Open, so a connection closed by the server is
            // reopened on the next call.
            if (_connection.State != ConnectionState.Open)
                _connection.Open();

            return _connection;
        }

        /// <summary>
        /// Bağlantıyı test eder
        /// </summary>
        public bool TestConnection(out string error)
        {
            try
            {
                // On success the connection stays open and is reused by the next query, so a test
                // also warms up the service.
                GetConnection();
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                // The message keeps only the exception text for the caller, while the full
                // exception goes to the log.
                error = "MikroERP bağlantısı kurulamadı: " + ex.Message;
                Logger.Error("MikroERP bağlantı testi hatası", ex);
                return false;
            }
        }

        /// <summary>
        /// SQL sorgusunu çalıştırır, sonucu DataTable olarak döndürür
        /// </summary>
        public DataTable ExecuteQuery(string sql)
        {
            // The caller's SQL runs exactly as given on the shared connection. An empty result
            // still returns a table with its columns and no rows.
            var table = new DataTable();
            using (var command = new SqlCommand(sql, GetConnection()))
            using (var adapter = new SqlDataAdapter(command))
            {
                adapter.Fill(table);
            }
            return table;
        }

        /// <summary>
        /// Tek değer döndüren sorguyu çalıştırır
        /// </summary>
        public int ExecuteScalarQuery(string sql)
        {
            using (var command = new SqlCommand(sql, GetConnection()))
            {
                var value = command.ExecuteScalar();
                // Null (no row) and DBNull (a NULL value) both map to 0. For example, a COUNT(*)
                // returning 1520 as Int32 converts straight to 1520.
                return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
            }
        }

        public int GetStockCount()
        {
            // The NOLOCK hint reads without waiting on other transactions' locks, so counts may
            // include rows not yet committed.
            return ExecuteScalarQuery("SELECT COUNT(*) FROM STOKLAR WITH (NOLOCK)");
        }

        public int GetCustomerCount()
        {
            return ExecuteScalarQuery("SELECT COUNT(*) FROM CARI_HESAPLAR WITH (NOLOCK)");
        }

        public DataTable GetStocks(int top)
        {
            // top is an int, so interpolation only inserts digits. A NULL sto_pasif_fl becomes 0
            // through ISNULL and so reads as false in PasifMi.
            return ExecuteQuery($@"
                SELECT TOP {top}
                    sto_kod AS Kod,
                    sto_isim AS Ad,
                    sto_birim1_ad AS Birim,
                    CAST(ISNULL(sto_pasif_fl, 0) AS BIT) AS PasifMi
                FROM STOKLAR WITH (NOLOCK)
                ORDER BY sto_kod");
        }

        public DataTable GetCustomers(int top)
        {
            return ExecuteQuery($@"
                SELECT TOP {top}
                    cari_kod AS Kod,
                    cari_unvan1 AS Unvan,
                    cari_vdaire_adi AS VergiDairesi,
                    cari_vdaire_no AS VergiNo
                FROM CARI_HESAPLAR WITH (NOLOCK)
                ORDER BY cari_kod");
        }

        public DataTable GetDepolar()
        {
            return ExecuteQuery(@"
                SELECT dep_no AS DepoNo, dep_adi AS DepoAdi
                FROM DEPOLAR WITH (NOLOCK)
                ORDER BY dep_no");
        }

        public DataTable GetSorumlulukMerkezleri()
        {
            return ExecuteQuery(@"
                SELECT som_kod AS SomKod, som_isim AS SomIsim
                FROM SORUMLULUK_MERKEZLERI WITH (NOLOCK)
                ORDER BY som_kod");
        }

        public DataTable GetProjeler()
        {
            return ExecuteQuery(@"
                SELECT pro_kodu AS ProKod, pro_adi AS ProIsim
                FROM PROJELER WITH (NOLOCK)
                ORDER BY pro_kodu");
        }

        /// <summary>
        /// Same table as GetCustomers but with no TOP limit and only code and title, for building
        /// full picker lists.
        /// </summary>
        public DataTable GetCariKartlar()
        {
            return ExecuteQuery(@"
                SELECT cari_kod AS Kod, cari_unvan1 AS Unvan
                FROM CARI_HESAPLAR WITH (NOLOCK)
                ORDER BY cari_kod");
        }

        public DataTable GetKasalar(KasaTipi kasaTipi)
        {
            // The enum's numeric value filters kas_tip. For example, a KasaTipi member with value
            // 1 yields "WHERE kas_tip = 1".
            return ExecuteQuery($@"
                SELECT kas_kod AS Kod, kas_isim AS Isim
                FROM KASALAR WITH (NOLOCK)
                WHERE kas_tip = {(int)kasaTipi}
                ORDER BY kas_kod");
        }

        public DataTable GetBankalar()
        {
            return ExecuteQuery(@"
                SELECT ban_kod AS Kod, ban_ismi AS Isim
                FROM BANKALAR WITH (NOLOCK)
                ORDER BY ban_kod");
        }

        #region Aktarım Özeti

        /// <summary>
        /// Verilen gün satış aktarımının Mikro'ya yazdığı belgelerin mağaza bazlı özeti ve en çok satan ürünler
        /// </summary>
        public TransferSummaryReport GetTransferSummary(DateTime date, List<StoreMapping> stores)
        {
            // Only the date part is kept, so a time passed in does not shift the reporting day.
            var report = new TransferSummaryReport { ReportDate = date.Date };

            // Runs one aggregate query per store. An empty store list leaves StoresSummary empty
            // and all grand totals at 0.
            foreach (var store in stores)
            {
                // Each column aggregates a different slice of the day's rows using CASE filters on
                // document type, return flag and the store's series. COUNT DISTINCT on
                // cha_evrakno_sira counts a receipt once even though YazMakbuz writes one row per
                // payment under the same number. Payment receipts use the collection series
                // because YazMakbuz writes both receipt types with TahsilatEvrakSeri.
                using (var command = new SqlCommand($@"
                    SELECT
                        COUNT(DISTINCT CASE WHEN cha_evrak_tip = {CHA_EVRAK_SATIS_FATURASI} AND cha_normal_Iade = {NORMAL} AND cha_evrakno_seri = @satisSeri THEN cha_evrakno_sira END) AS SatisAdet,
                        ISNULL(SUM(CASE WHEN cha_evrak_tip = {CHA_EVRAK_SATIS_FATURASI} AND cha_normal_Iade = {NORMAL} AND cha_evrakno_seri = @satisSeri THEN cha_meblag ELSE 0 END), 0) AS SatisTutar,
                        COUNT(DISTINCT CASE WHEN cha_evrak_tip = {CHA_EVRAK_SATIS_FATURASI} AND cha_normal_Iade = {NORMAL} AND cha_evrakno_seri = @satisSeri AND cha_kod <> @satisCari THEN cha_evrakno_sira END) AS AcikHesapAdet,
                        ISNULL(SUM(CASE WHEN cha_evrak_tip = {CHA_EVRAK_SATIS_FATURASI} AND cha_normal_Iade = {NORMAL} AND cha_evrakno_seri = @satisSeri AND cha_kod <> @satisCari THEN cha_meblag ELSE 0 END), 0) AS AcikHesapTutar,
                        COUNT(DISTINCT CASE WHEN cha_evrak_tip = {CHA_EVRAK_SATIS_FATURASI} AND cha_normal_Iade = {IADE} AND cha_evrakno_seri = @iadeSeri THEN cha_evrakno_sira END) AS IadeAdet,
                        ISNULL(SUM(CASE WHEN cha_evrak_tip = {CHA_EVRAK_SATIS_FATURASI} AND cha_normal_Iade = {IADE} AND cha_evrakno_seri = @iadeSeri THEN cha_meblag ELSE 0 END), 0) AS IadeTutar,
                        COUNT(DISTINCT CASE WHEN cha_evrak_tip = {CHA_EVRAK_TAHSILAT_MAKBUZU} AND cha_evrakno_seri = @tahsilatSeri THEN cha_evrakno_sira END) AS TahsilatAdet,
                        ISNULL(SUM(CASE WHEN cha_evrak_tip = {CHA_EVRAK_TAHSILAT_MAKBUZU} AND cha_evrakno_seri = @tahsilatSeri THEN cha_meblag ELSE 0 END), 0) AS TahsilatTutar,
                        COUNT(DISTINCT CASE WHEN cha_evrak_tip = {CHA_EVRAK_TEDIYE_MAKBUZU} AND cha_evrakno_seri = @tahsilatSeri THEN cha_evrakno_sira END) AS TediyeAdet,
                        ISNULL(SUM(CASE WHEN cha_evrak_tip = {CHA_EVRAK_TEDIYE_MAKBUZU} AND cha_evrakno_seri = @tahsilatSeri THEN cha_meblag ELSE 0 END), 0) AS TediyeTutar
                    FROM CARI_HESAP_HAREKETLERI WITH (NOLOCK)
                    WHERE cha_tarihi >= @baslangic AND cha_tarihi < @bitis", GetConnection()))
                {
                    // A null series is sent as an empty string, so it matches rows written with an
                    // empty series. YazFatura and YazMakbuz apply the same "?? \"\"" rule.
                    command.Parameters.AddWithValue("@satisSeri", store.SatisEvrakSeri ?? "");
                    command.Parameters.AddWithValue("@satisCari", store.SatisCariKod ?? "");
                    command.Parameters.AddWithValue("@iadeSeri", store.IadeEvrakSeri ?? "");
                    command.Parameters.AddWithValue("@tahsilatSeri", store.TahsilatEvrakSeri ?? "");
                    // The range is half-open [day, next day). Rows stamped at midnight of the
                    // following day belong to the next report.
                    command.Parameters.AddWithValue("@baslangic", date.Date);
                    command.Parameters.AddWithValue("@bitis", date.Date.AddDays(1));

                    var table = new DataTable();
                    using (var adapter = new SqlDataAdapter(command))
                        adapter.Fill(table);
                    // An aggregate query without GROUP BY always returns exactly one row, so
                    // Rows[0] exists. ISNULL keeps the sums from being DBNull, which
                    // Convert.ToDecimal would reject.
                    var row = table.Rows[0];

                    report.StoresSummary.Add(new StoreTransferSummary
                    {
                        StoreId = store.Pos312StoreId.ToString(),
                        StoreName = store.StoreName,
                        OpenSalesInvoiceCount = Convert.ToInt32(row["SatisAdet"]),
                        OpenSalesInvoiceTotal = Convert.ToDecimal(row["SatisTutar"]),
                        OpenAccountInvoiceCount = Convert.ToInt32(row["AcikHesapAdet"]),
                        OpenAccountInvoiceTotal = Convert.ToDecimal(row["AcikHesapTutar"]),
                        ReturnInvoiceCount = Convert.ToInt32(row["IadeAdet"]),
                        ReturnInvoiceTotal = Convert.ToDecimal(row["IadeTutar"]),
                        CollectionReceiptCount = Convert.ToInt32(row["TahsilatAdet"]),
                        CollectionReceiptTotal = Convert.ToDecimal(row["TahsilatTutar"]),
                        PaymentReceiptCount = Convert.ToInt32(row["TediyeAdet"]),
                        PaymentReceiptTotal = Convert.ToDecimal(row["TediyeTutar"])
                    });
                }
            }

            // The open-account totals are not added to the grand totals because their CASE
            // conditions are a subset of the sales conditions, so they are already inside
            // GrandTotalSales.
            report.GrandTotalSales = report.StoresSummary.Sum(s => s.OpenSalesInvoiceTotal);
            report.GrandTotalReturns = report.StoresSummary.Sum(s => s.ReturnInvoiceTotal);
            report.GrandTotalCollections = report.StoresSummary.Sum(s => s.CollectionReceiptTotal);
            report.GrandTotalPayments = report.StoresSummary.Sum(s => s.PaymentReceiptTotal);

            // En çok satan ürünler: günün satış faturası satırları, ciroya göre ilk 10
            var products = ExecuteQuery($@"
                SELECT TOP 10
                    H.sth_stok_kod AS StokKod,
                    ISNULL(S.sto_isim, '') AS StokAdi,
                    SUM(H.sth_miktar) AS Miktar,
                    SUM(H.sth_tutar + H.sth_vergi) AS Ciro
                FROM STOK_HAREKETLERI H WITH (NOLOCK)
                LEFT JOIN STOKLAR S WITH (NOLOCK) ON S.sto_kod = H.sth_stok_kod
                WHERE H.sth_evraktip = {STH_EVRAK_CIKIS_FATURASI} AND H.sth_normal_iade = {NORMAL}
                  AND H.sth_tarih >= '{date.Date:yyyy-MM-ddTHH:mm:ss.fff}' AND H.sth_tarih < '{date.Date.AddDays(1):yyyy-MM-ddTHH:mm:ss.fff}'
                GROUP BY H.sth_stok_kod, S.sto_isim
                ORDER BY SUM(H.sth_tutar + H.sth_vergi) DESC, H.sth_stok_kod");

            // The query above ranks the day's non-return sales invoice lines by tutar plus vergi,
            // which is the same net-plus-tax split YazFatura writes. A stock code missing from
            // STOKLAR still appears through the LEFT JOIN with an empty name, and ties are ordered
            // by stock code. Rank then numbers rows from 1 in that order.
            int rank = 0;
            foreach (DataRow row in products.Rows)
            {
                report.TopProducts.Add(new TopSellingProduct
                {
                    Rank = ++rank,
                    StockCode = row["StokKod"].ToString(),
                    StockName = row["StokAdi"].ToString(),
                    TotalQuantity = Convert.ToDecimal(row["Miktar"]),
                    TotalRevenue = Convert.ToDecimal(row["Ciro"])
                });
            }

            return report;
        }

        #endregion

        #region Satış Aktarımı (Açık Fatura + Tahsilat Makbuzu)

        // Mikro evrak kodları
        private const int CHA_EVRAK_SATIS_FATURASI = 63;
        private const int CHA_EVRAK_TAHSILAT_MAKBUZU = 1;
        private const int CHA_EVRAK_TEDIYE_MAKBUZU = 64;
        /// <summary>
        /// Movement directions for cha_tip. Returns swap them, so a return invoice is written on
        /// the credit side and its payment receipt on the debit side.
        /// </summary>
        private const int CHA_TIP_BORC = 0;
        private const int CHA_TIP_ALACAK = 1;
        private const int NORMAL = 0;
        private const int IADE = 1;
        /// <summary>
        /// Values for cha_kasa_hizmet. YazMakbuz picks the bank value for card and transfer
        /// mappings and the cash value for everything else.
        /// </summary>
        private const int CHA_KASA_HIZMET_BANKA = 2;
        private const int CHA_KASA_HIZMET_KASA = 4;
        private const int STH_EVRAK_GIRIS_FATURASI = 3;
        private const int STH_EVRAK_CIKIS_FATURASI = 4;
        private const int STH_TIP_GIRIS = 0;
        private const int STH_TIP_CIKIS = 1;
        /// <summary>
        /// Compared against Pos312Sale.type, not against a database column, to decide whether a
        /// sale is a return.
        /// </summary>
        private const int SATIS_TIPI_IADE = 3;

        /// <summary>
        /// Bir fatura (ve varsa makbuzu) için toplanmış satırlar
        /// </summary>
        private class SatisBelgesi
        {
            /// <summary>
            /// Selects the invoice series, the stock direction and depot side, the receipt type,
            /// and which store customer is used when there is no open-account customer.
            /// </summary>
            public bool Iade;
            /// <summary>
            /// Set by YazBelgeler after BelgeOlustur. When true, YazMakbuz writes the receipt to
            /// the document's own customer instead of the store's collection customer.
            /// </summary>
            public bool AcikHesap;
            public string CariKod;
            public DateTime Tarih;
            public string BelgeNo;
            /// <summary>
            /// One entry per stock code and VAT pointer pair. Quantities and amounts from all the
            /// document's sales are summed into it.
            /// </summary>
            public List<StokSatiri> Satirlar = new List<StokSatiri>();
            /// <summary>
            /// One entry per matched payment mapping, holding the net amount after change.
            /// Open-account payments never appear here.
            /// </summary>
            public List<OdemeSatiri> Odemeler = new List<OdemeSatiri>();
        }

        private class StokSatiri
        {
            public string StokKod;
            /// <summary>
            /// Taken from the department mapping of the sold item, not from the stock card.
            /// </summary>
            public int VergiPntr;
            public decimal Miktar;
            public decimal Tutar;
            public decimal Vergi;
        }

        private class OdemeSatiri
        {
            /// <summary>
            /// Holds the mapping object found in the payments list. BelgeOlustur merges lines by
            /// reference to this object.
            /// </summary>
            public PaymentMapping Mapping;
            public decimal Tutar;
        }

        /// <summary>
        /// Tek satışı açık fatura + tahsilat makbuzu olarak aktarır
        /// </summary>
        public bool TransferSaleToMikroERP(Pos312Sale sale, StoreMapping store, List<PaymentMapping> payments, out string errorMessage)
        {
            // For a single sale, the grouping yields one group whose document number is the
            // receipt number. The document date is the sale's full timestamp, not just its day.
            return YazBelgeler(new List<Pos312Sale> { sale }, store, payments, sale.date, $"Fiş {sale.ReceiptNo}",
                satislar => satislar.Select(s => (s.ReceiptNo, new List<Pos312Sale> { s })),
                out errorMessage);
        }

        /// <summary>
        /// Tarih+mağaza gruplu satışları açık fatura + tahsilat makbuzu olarak aktarır
        /// </summary>
        public bool TransferSalesSummaryToMikroERP(List<Pos312Sale> sales, StoreMapping store, List<PaymentMapping> payments, DateTime date, out string errorMessage)
        {
            // In summary mode, all sales form one group numbered as the day in yyyyMMdd form, a
            // dash, then the store id. The documents are dated at midnight of that day.
            string belgeNo = $"{date:yyyyMMdd}-{store.Pos312StoreId}";
            return YazBelgeler(sales, store, payments, date.Date, $"Mağaza {store.StoreName} {date:dd.MM.yyyy}",
                satislar => new[] { (belgeNo, satislar) },
                out errorMessage);
        }

        /// <summary>
        /// Satışları doğrular, belgelere ayırır ve tek SQL transaction'ı içinde yazar
        /// </summary>
        private bool YazBelgeler(List<Pos312Sale> sales, StoreMapping store, List<PaymentMapping> payments, DateTime tarih,
            string aciklama, Func<List<Pos312Sale>, IEnumerable<(string BelgeNo, List<Pos312Sale> Satislar)>> grupla, out string errorMessage)
        {
            // Stays null on success. On failure it carries the exception message only.
            errorMessage = null;
            SqlTransaction transaction = null;
            try
            {
                // Department-to-VAT mappings come from the global config. If the mapping section
                // is missing, the list is empty and any active sale item then makes BelgeOlustur
                // throw.
                var departmanlar = ConfigManager.Current.Mapping?.DepartmentMappings ?? new List<DepartmentMapping>();
                var belgeler = new List<SatisBelgesi>();

                // Each group is split again by return flag and open-account customer. For example,
                // three normal sales where one was paid on an open account to customer X, plus one
                // return, give three documents: normal with the store's sales customer, normal
                // with X, and a return with the store's return customer. The documents share the
                // group's document number.
                foreach (var grup in grupla(sales))
                {
                    // İade / satış ve açık hesap carisine göre ayrı faturalar
                    foreach (var belgeGrubu in grup.Satislar
                        .GroupBy(s => new { Iade = s.type == SATIS_TIPI_IADE, Cari = AcikHesapCarisi(s, payments) }))
                    {
                        // AcikHesapCarisi is evaluated inside the GroupBy key, so it also sets the
                        // sale's ACIKHESAP fields as a side effect before any document is built.
                        bool iade = belgeGrubu.Key.Iade;
                        var belge = BelgeOlustur(belgeGrubu.ToList(), iade,
                            belgeGrubu.Key.Cari ?? (iade ? store.IadeCariKod : store.SatisCariKod),
                            tarih, grup.BelgeNo, payments, departmanlar);
                        // True only when the customer came from an open-account payment mapping,
                        // not from the store defaults.
                        belge.AcikHesap = belgeGrubu.Key.Cari != null;
                        belgeler.Add(belge);
                    }
                }

                // The transaction starts only after every document is built. Mapping errors
                // therefore leave the database untouched, and all invoices and receipts either
                // commit together or none do.
                transaction = GetConnection().BeginTransaction();
                foreach (var belge in belgeler)
                {
                    // The invoice is written before its receipt. Because numbering queries run
                    // inside the same transaction, two documents in one series get consecutive
                    // numbers.
                    YazFatura(belge, store, transaction);
                    YazMakbuz(belge, store, transaction);
                }
                transaction.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // A failing rollback is swallowed so that the original exception is the one
                // reported and logged.
                try { transaction?.Rollback(); } catch { /* bağlantı kopmuş olabilir */ }
                errorMessage = ex.Message;
                // The mapping errors that BelgeOlustur throws are InvalidOperationException and
                // are logged as message only. Other exception types are logged with the exception
                // object attached.
                Logger.SalesError($"{aciklama} MikroERP'e aktarılamadı: {ex.Message}", ex is InvalidOperationException ? null : ex);
                return false;
            }
            finally
            {
                // Runs on both success and failure. The shared connection itself stays open for
                // later calls.
                transaction?.Dispose();
            }
        }

        /// <summary>
        /// Satış açık hesaba yapılmışsa (ACIK_HESAP eşleşmeli ödeme) o eşleşmenin cari kodunu döndürür
        /// </summary>
        private static string AcikHesapCarisi(Pos312Sale sale, List<PaymentMapping> payments)
        {
            // Looks only at active payments, matches each to the first active mapping with the
            // same payment id, and returns the first one typed ACIK_HESAP. A sale with no such
            // payment yields null, which the caller replaces with the store's default customer.
            var acikHesap = sale.payments
                .Where(p => p.status)
                .Select(p => payments.FirstOrDefault(m => m.Pos312PaymentId == p.paymentId && m.Aktif))
                .Where(m => m != null && m.MikroPaymentType == "ACIK_HESAP")
                .Select(m => new AcikHesapType { Pos312PaymentId = m.Pos312PaymentId, MikroPaymentCode = m.MikroPaymentCode })
                .FirstOrDefault();

            // Writes the result back onto the sale: false and an empty code when the sale was not
            // paid on open account.
            sale.ACIKHESAP = acikHesap != null;
            sale.ACIKHESAP_CARIKOD = acikHesap?.MikroPaymentCode ?? "";
            return acikHesap?.MikroPaymentCode;
        }

        /// <summary>
        /// Builds one document from sales that already share a return flag and customer, merging
        /// their active payments and items into aggregated lines.
        /// </summary>
        private static SatisBelgesi BelgeOlustur(List<Pos312Sale> sales, bool iade, string cariKod, DateTime tarih, string belgeNo,
            List<PaymentMapping> payments, List<DepartmentMapping> departmanlar)
        {
            // Occurs when neither an open-account mapping nor the store's sales or return customer
            // supplies a code. Because this happens before the transaction starts, nothing is
            // written.
            if (string.IsNullOrEmpty(cariKod))
                throw new InvalidOperationException($"{(iade ? "İade" : "Satış")} carisi eşleştirilmemiş (belge {belgeNo})");

            var belge = new SatisBelgesi { Iade = iade, CariKod = cariKod, Tarih = tarih, BelgeNo = belgeNo };

            foreach (var sale in sales)
            {
                // Only payments with status true count, and each one must match an active mapping,
                // otherwise the whole transfer fails.
                foreach (var odeme in sale.payments.Where(p => p.status))
                {
                    var mapping = payments.FirstOrDefault(m => m.Pos312PaymentId == odeme.paymentId && m.Aktif);
                    if (mapping == null)
                        throw new InvalidOperationException(
                            $"Fiş {sale.ReceiptNo}: ödeme tipi {odeme.description} (PaymentId={odeme.paymentId}) eşleştirilmemiş");
                    // Open-account amounts get no receipt line: they stay as the customer's
                    // balance through the invoice alone.
                    if (mapping.MikroPaymentType == "ACIK_HESAP")
                        continue;

                    // Merges all payments with the same mapping into one receipt line, across
                    // every sale in the document.
                    var satir = belge.Odemeler.FirstOrDefault(o => o.Mapping == mapping);
                    if (satir == null)
                        belge.Odemeler.Add(satir = new OdemeSatiri { Mapping = mapping });
                    // Change given back is subtracted. For example, 120 cash paid with change 20
                    // nets to a cash line of 100.
                    satir.Tutar += odeme.change ? -odeme.amount : odeme.amount;
                }

                // Only items with status true are written, and each item's department must map to
                // a VAT pointer.
                foreach (var item in sale.sales.Where(i => i.status))
                {
                    // The lookup is by department id. The first matching mapping wins if
                    // duplicates exist.
                    var vergiPntr = departmanlar.FirstOrDefault(d => d.Pos312DepartmentId == item.departmentId)?.MikroVergiPntr;
                    if (!vergiPntr.HasValue)
                        throw new InvalidOperationException(
                            $"Fiş {sale.ReceiptNo}: {item.stockCode} ürününün departmanı ({item.departmentId}) için KDV eşleştirmesi yok");

                    // The same product at the same VAT pointer across several receipts becomes a
                    // single invoice line in summary mode.
                    var satir = belge.Satirlar.FirstOrDefault(s => s.StokKod == item.stockCode && s.VergiPntr == vergiPntr.Value);
                    if (satir == null)
                        belge.Satirlar.Add(satir = new StokSatiri { StokKod = item.stockCode, VergiPntr = vergiPntr.Value });
                    satir.Miktar += item.Quantity;
                    // TotalPrice is treated as tax-inclusive. For example, a price of 118 with tax
                    // 18 adds 100 to Tutar and 18 to Vergi.
                    satir.Tutar += item.TotalPrice - item.TaxAmount;
                    satir.Vergi += item.TaxAmount;
                }
            }

            // Drops payment lines that net to zero, such as 20 paid and 20 returned as change. If
            // every line is dropped, YazMakbuz writes no receipt.
            belge.Odemeler.RemoveAll(o => o.Tutar == 0);
            return belge;
        }

        /// <summary>
        /// Returns the highest existing number for this document type and series plus one. If the
        /// highest is 41, it returns 42; an unused series starts at 1. The query runs on the
        /// transaction, so it sees rows inserted earlier in the same transfer.
        /// </summary>
        private int SonrakiEvrakSira(string seri, int evrakTip, SqlTransaction transaction)
        {
            using (var command = new SqlCommand(@"
                SELECT ISNULL(MAX(cha_evrakno_sira), 0) + 1
                FROM CARI_HESAP_HAREKETLERI
                WHERE cha_evrak_tip = @tip AND cha_evrakno_seri = @seri", transaction.Connection, transaction))
            {
                command.Parameters.AddWithValue("@tip", evrakTip);
                command.Parameters.AddWithValue("@seri", seri ?? "");
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        private void YazFatura(SatisBelgesi belge, StoreMapping store, SqlTransaction transaction)
        {
            // Sales and returns share the invoice document type but are numbered in separate
            // series.
            string seri = (belge.Iade ? store.IadeEvrakSeri : store.SatisEvrakSeri) ?? "";
            int sira = SonrakiEvrakSira(seri, CHA_EVRAK_SATIS_FATURASI, transaction);
            // The same GUID becomes the invoice header's cha_Guid and every stock line's
            // sth_fat_uid, which links the lines to their invoice.
            string faturaGuid = Guid.NewGuid().ToString();
            // Summed from unrounded line amounts. Rounding to four decimals only happens when each
            // value is inserted.
            decimal tutar = belge.Satirlar.Sum(s => s.Tutar);
            decimal vergi = belge.Satirlar.Sum(s => s.Vergi);

            // The invoice header is row 0 with no cash or bank link. Its amount is the gross
            // total, with net and tax stored separately. For example, lines of 100 net and 18 tax
            // give an amount of 118.
            YazChaSatiri(transaction, faturaGuid, belge, CHA_EVRAK_SATIS_FATURASI, seri, sira, 0,
                belge.Iade ? CHA_TIP_ALACAK : CHA_TIP_BORC, belge.Iade ? IADE : NORMAL, belge.CariKod,
                0, "", tutar + vergi, tutar, vergi, store, $"Syveza {(belge.Iade ? "iade" : "satış")} {belge.BelgeNo}");

            // Stock line numbers restart at 0 for each invoice, independent of the header's row
            // number.
            int satirNo = 0;
            foreach (var satir in belge.Satirlar)
            {
                using (var command = new SqlCommand(@"
                    INSERT INTO STOK_HAREKETLERI (sth_Guid, sth_tarih, sth_tip, sth_normal_iade, sth_evraktip,
                        sth_evrakno_seri, sth_evrakno_sira, sth_satirno, sth_belge_no, sth_stok_kod, sth_cari_kodu,
                        sth_miktar, sth_tutar, sth_vergi_pntr, sth_vergi, sth_giris_depo_no, sth_cikis_depo_no,
                        sth_stok_srm_merkezi, sth_proje_kodu, sth_fat_uid, sth_create_user, sth_create_date)
                    VALUES (@guid, @tarih, @tip, @normalIade, @evrakTip,
                        @seri, @sira, @satirNo, @belgeNo, @stokKod, @cariKod,
                        @miktar, @tutar, @vergiPntr, @vergi, @girisDepo, @cikisDepo,
                        @srmMerkezi, @projeKodu, @faturaGuid, @user, GETDATE())", transaction.Connection, transaction))
                {
                    command.Parameters.AddWithValue("@guid", Guid.NewGuid().ToString());
                    command.Parameters.AddWithValue("@tarih", belge.Tarih);
                    // A return brings stock in under the incoming invoice type, while a sale sends
                    // stock out under the outgoing type.
                    command.Parameters.AddWithValue("@tip", belge.Iade ? STH_TIP_GIRIS : STH_TIP_CIKIS);
                    command.Parameters.AddWithValue("@normalIade", belge.Iade ? IADE : NORMAL);
                    command.Parameters.AddWithValue("@evrakTip", belge.Iade ? STH_EVRAK_GIRIS_FATURASI : STH_EVRAK_CIKIS_FATURASI);
                    command.Parameters.AddWithValue("@seri", seri);
                    command.Parameters.AddWithValue("@sira", sira);
                    command.Parameters.AddWithValue("@satirNo", satirNo++);
                    command.Parameters.AddWithValue("@belgeNo", belge.BelgeNo);
                    command.Parameters.AddWithValue("@stokKod", satir.StokKod);
                    command.Parameters.AddWithValue("@cariKod", belge.CariKod);
                    command.Parameters.AddWithValue("@miktar", satir.Miktar);
                    command.Parameters.AddWithValue("@tutar", Math.Round(satir.Tutar, 4));
                    command.Parameters.AddWithValue("@vergiPntr", satir.VergiPntr);
                    command.Parameters.AddWithValue("@vergi", Math.Round(satir.Vergi, 4));
                    // Only one depot side is filled: incoming for returns and outgoing for sales,
                    // with the other side set to 0.
                    command.Parameters.AddWithValue("@girisDepo", belge.Iade ? store.MikroDepoNo : 0);
                    command.Parameters.AddWithValue("@cikisDepo", belge.Iade ? 0 : store.MikroDepoNo);
                    command.Parameters.AddWithValue("@srmMerkezi", store.SorumlulukMerkeziKodu ?? "");
                    command.Parameters.AddWithValue("@projeKodu", store.ProjeKodu ?? "");
                    command.Parameters.AddWithValue("@faturaGuid", faturaGuid);
                    // The configured user number is stamped on every stock line, as YazChaSatiri
                    // does for customer rows.
                    command.Parameters.AddWithValue("@user", _config.MikroUserNo);
                    command.ExecuteNonQuery();
                }
            }

            Logger.SalesInfo($"Açık fatura {seri}-{sira} yazıldı: {(belge.Iade ? "iade" : "satış")}, cari {belge.CariKod}, " +
                $"{belge.Satirlar.Count} satır, {tutar + vergi:N2} TL (belge {belge.BelgeNo})");
        }

        private void YazMakbuz(SatisBelgesi belge, StoreMapping store, SqlTransaction transaction)
        {
            // Documents settled entirely on open account, or whose payments netted to zero, end
            // here with no receipt.
            if (belge.Odemeler.Count == 0)
                return;

            // Açık hesap carisine yazılan belgenin makbuzu da o cariye, diğerleri mağazanın tahsilat carisine
            string cariKod = belge.AcikHesap ? belge.CariKod : store.TahsilatCariKod ?? "";
            string seri = store.TahsilatEvrakSeri ?? "";
            // A sale gets a collection receipt on the credit side and a return gets a payment
            // receipt on the debit side. In both cases the receipt sits on the opposite side of
            // its invoice header.
            int evrakTip = belge.Iade ? CHA_EVRAK_TEDIYE_MAKBUZU : CHA_EVRAK_TAHSILAT_MAKBUZU;
            // One number covers the whole receipt. Every payment line shares it, with the row
            // number counting up from 0.
            int sira = SonrakiEvrakSira(seri, evrakTip, transaction);

            int satirNo = 0;
            foreach (var odeme in belge.Odemeler)
            {
                // Card and transfer mappings are booked against a bank and all other types against
                // a cash box. MikroPaymentCode supplies that bank or cash code.
                bool banka = odeme.Mapping.MikroPaymentType == "KREDI_KARTI" || odeme.Mapping.MikroPaymentType == "HAVALE_SOZU";
                // Receipt rows are always written as NORMAL, even for returns, which is why
                // GetTransferSummary's receipt columns do not filter on the return flag.
                YazChaSatiri(transaction, Guid.NewGuid().ToString(), belge, evrakTip, seri, sira, satirNo++,
                    belge.Iade ? CHA_TIP_BORC : CHA_TIP_ALACAK, NORMAL, cariKod,
                    banka ? CHA_KASA_HIZMET_BANKA : CHA_KASA_HIZMET_KASA, odeme.Mapping.MikroPaymentCode ?? "",
                    odeme.Tutar, 0, 0, store, $"Syveza {odeme.Mapping.Pos312PaymentName} {belge.BelgeNo}");
            }

            Logger.SalesInfo($"{(belge.Iade ? "Tediye" : "Tahsilat")} makbuzu {seri}-{sira} yazıldı: cari {cariKod}, " +
                $"{belge.Odemeler.Count} satır, {belge.Odemeler.Sum(o => o.Tutar):N2} TL (belge {belge.BelgeNo})");
        }

        /// <summary>
        /// Inserts one row into CARI_HESAP_HAREKETLERI on the transaction's connection. Invoice
        /// headers and receipt lines both go through it and differ only in the values passed.
        /// </summary>
        private void YazChaSatiri(SqlTransaction transaction, string guid, SatisBelgesi belge, int evrakTip, string seri, int sira,
            int satirNo, int chaTip, int normalIade, string cariKod, int kasaHizmet, string kasaHizKod,
            decimal meblag, decimal araToplam, decimal vergi, StoreMapping store, string aciklama)
        {
            using (var command = new SqlCommand(@"
                INSERT INTO CARI_HESAP_HAREKETLERI (cha_Guid, cha_tarihi, cha_evrak_tip, cha_evrakno_seri, cha_evrakno_sira,
                    cha_satir_no, cha_belge_no, cha_tip, cha_normal_Iade, cha_kod, cha_kasa_hizmet, cha_kasa_hizkod,
                    cha_meblag, cha_aratoplam, cha_vergi1, cha_srmrkkodu, cha_projekodu, cha_aciklama,
                    cha_create_user, cha_create_date)
                VALUES (@guid, @tarih, @evrakTip, @seri, @sira,
                    @satirNo, @belgeNo, @tip, @normalIade, @cariKod, @kasaHizmet, @kasaHizKod,
                    @meblag, @araToplam, @vergi, @srmMerkezi, @projeKodu, @aciklama,
                    @user, GETDATE())", transaction.Connection, transaction))
            {
                command.Parameters.AddWithValue("@guid", guid);
                command.Parameters.AddWithValue("@tarih", belge.Tarih);
                command.Parameters.AddWithValue("@evrakTip", evrakTip);
                command.Parameters.AddWithValue("@seri", seri);
                command.Parameters.AddWithValue("@sira", sira);
                command.Parameters.AddWithValue("@satirNo", satirNo);
                command.Parameters.AddWithValue("@belgeNo", belge.BelgeNo);
                command.Parameters.AddWithValue("@tip", chaTip);
                command.Parameters.AddWithValue("@normalIade", normalIade);
                command.Parameters.AddWithValue("@cariKod", cariKod);
                command.Parameters.AddWithValue("@kasaHizmet", kasaHizmet);
                command.Parameters.AddWithValue("@kasaHizKod", kasaHizKod);
                // Amounts are rounded to four decimals. For example, 33.333333 is stored as
                // 33.3333.
                command.Parameters.AddWithValue("@meblag", Math.Round(meblag, 4));
                command.Parameters.AddWithValue("@araToplam", Math.Round(araToplam, 4));
                command.Parameters.AddWithValue("@vergi", Math.Round(vergi, 4));
                command.Parameters.AddWithValue("@srmMerkezi", store.SorumlulukMerkeziKodu ?? "");
                command.Parameters.AddWithValue("@projeKodu", store.ProjeKodu ?? "");
                command.Parameters.AddWithValue("@aciklama", aciklama);
                command.Parameters.AddWithValue("@user", _config.MikroUserNo);
                command.ExecuteNonQuery();
            }
        }

        #endregion

        /// <summary>
        /// Closes the shared connection. Clearing the field means a later call on this instance
        /// builds and opens a fresh connection through GetConnection.
        /// </summary>
        public void Dispose()
        {
            _connection?.Dispose();
            _connection = null;
        }
    }
}
