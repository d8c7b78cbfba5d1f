using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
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
        private readonly MikroERPConfig _config;
        private SqlConnection _connection;

        public MikroERPDataService(MikroERPConfig config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
        }

        /// <summary>
        /// Bağlantı cümlesi (kurulum sihirbazındaki test ile aynı şekilde)
        /// </summary>
        private string BuildConnectionString()
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = _config.Server?.Trim() ?? "",
                InitialCatalog = _config.Database?.Trim() ?? ""
            };

            if (_config.UseWindowsAuth)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = _config.Username?.Trim() ?? "";
                builder.Password = _config.Password ?? "";
            }

            return builder.ConnectionString;
        }

        /// <summary>
        /// Açık bağlantıyı döndürür, yoksa açar
        /// </summary>
        private SqlConnection GetConnection()
        {
            if (_connection == null)
                _connection = new SqlConnection(BuildConnectionString());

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
                GetConnection();
                error = null;
                return true;
            }
            catch (Exception ex)
            {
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
                return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
            }
        }

        public int GetStockCount()
        {
            return ExecuteScalarQuery("SELECT COUNT(*) FROM STOKLAR WITH (NOLOCK)");
        }

        public int GetCustomerCount()
        {
            return ExecuteScalarQuery("SELECT COUNT(*) FROM CARI_HESAPLAR WITH (NOLOCK)");
        }

        public DataTable GetStocks(int top)
        {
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

        public DataTable GetCariKartlar()
        {
            return ExecuteQuery(@"
                SELECT cari_kod AS Kod, cari_unvan1 AS Unvan
                FROM CARI_HESAPLAR WITH (NOLOCK)
                ORDER BY cari_kod");
        }

        public DataTable GetKasalar(KasaTipi kasaTipi)
        {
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

        /// <summary>
        /// Tek satışı açık fatura + tahsilat makbuzu olarak aktarır
        /// </summary>
        public bool TransferSaleToMikroERP(Pos312Sale sale, StoreMapping store, List<PaymentMapping> payments, out string errorMessage)
        {
            throw new NotImplementedException("Issue #5: satış aktarımı");
        }

        /// <summary>
        /// Tarih+mağaza gruplu satışları açık fatura + tahsilat makbuzu olarak aktarır
        /// </summary>
        public bool TransferSalesSummaryToMikroERP(List<Pos312Sale> sales, StoreMapping store, List<PaymentMapping> payments, DateTime date, out string errorMessage)
        {
            throw new NotImplementedException("Issue #5: gruplu satış aktarımı");
        }

        public void Dispose()
        {
            _connection?.Dispose();
            _connection = null;
        }
    }
}
