using System;
using System.Collections.Generic;

namespace Syrorix.Models.Configuration
{
    /// <summary>
    /// Uygulama konfigürasyon modeli
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// SYVEZA API bilgileri
        /// </summary>
        public Pos312Config Syveza { get; set; } = new Pos312Config();

        /// <summary>
        /// Mikro ERP veritabanı bilgileri
        /// </summary>
        public MikroERPConfig MikroERP { get; set; } = new MikroERPConfig();

        /// <summary>
        /// Mağaza/Depo eşleştirme bilgileri
        /// </summary>
        public MappingConfig Mapping { get; set; } = new MappingConfig();

        /// <summary>
        /// Senkronizasyon ayarları
        /// </summary>
        public SyncConfig Sync { get; set; } = new SyncConfig();

        /// <summary>
        /// Kurulum tamamlandı mı?
        /// </summary>
        public bool IsConfigured { get; set; } = false;
    }

    /// <summary>
    /// SYVEZA API Konfigürasyonu
    /// </summary>
    public class Pos312Config
    {
        public string BaseUrl { get; set; } = "";
        public string Username { get; set; } = "";
        public string Password { get; set; } = "";
        public string StoreId { get; set; } = "";
        public string PosNumber { get; set; } = "";
        public bool IsConnected { get; set; } = false;
        public int TimeoutSeconds { get; set; } = 30;
    }

    /// <summary>
    /// MikroERP Konfigürasyonu
    /// </summary>
    public class MikroERPConfig
    {
        public string Server { get; set; } = "";
        public string Database { get; set; } = "";
        public string Username { get; set; } = "";
        public string Password { get; set; } = "";

        /// <summary>
        /// Windows Kimlik Doğrulama kullanılsın mı?
        /// </summary>
        public bool UseWindowsAuth { get; set; } = false;

        /// <summary>
        /// Mikro Version (V16, V17)
        /// </summary>
        public string Version { get; set; } = "V17";

        /// <summary>
        /// Varsayılan Depo Kodu
        /// </summary>
        public int DepoNo { get; set; } = 0;

        /// <summary>
        /// Varsayılan Sorumluluk Merkezi
        /// </summary>
        public string SorumlulukMerkezi { get; set; } = "";

        /// <summary>
        /// Varsayılan Proje Kodu
        /// </summary>
        public string ProjeKodu { get; set; } = "";

        /// <summary>
        /// SYVEZA entegrasyonu için Mikro kullanıcı numarası
        /// </summary>
        public int MikroUserNo { get; set; } = 312;

        /// <summary>
        /// Connection String oluştur
        /// </summary>
        public string GetConnectionString()
        {
            if (UseWindowsAuth)
            {
                return $"Server={Server};Database={Database};Integrated Security=True;";
            }
            return $"Server={Server};Database={Database};User Id={Username};Password={Password};";
        }

        /// <summary>
        /// Bağlantı test edildi mi?
        /// </summary>
        public bool IsConnected { get; set; } = false;
    }

    /// <summary>
    /// Eşleştirme Konfigürasyonu - Mağaza/Depo bağlantısı
    /// </summary>
    public class MappingConfig
    {
        /// <summary>
        /// SYVEZA Mağaza ID -> Mikro Depo Kodu eşleştirmesi
        /// </summary>
        public List<StoreMapping> StoreToDepo { get; set; } = new List<StoreMapping>();

        /// <summary>
        /// SYVEZA Ödeme Tipi -> Mikro Ödeme Tipi eşleştirmesi
        /// </summary>
        public List<PaymentMapping> PaymentTypeMapping { get; set; } = new List<PaymentMapping>();

        /// <summary>
        /// Firma/Cari eşleştirmesi (varsayılan: 120.0001)
        /// </summary>
        public string DefaultFirmCode { get; set; } = "120.0001";

        /// <summary>
        /// Yeni müşteri kodu formatı (120.____)
        /// </summary>
        public string NewCustomerCodePattern { get; set; } = "120.____";

        /// <summary>
        /// Yeni müşteri muhasebe kodu
        /// </summary>
        public string NewCustomerAccountingCode { get; set; } = "120";

        /// <summary>
        /// Özel eşleştirme kuralları (Key-Value)
        /// </summary>
        public List<CustomMapping> CustomMappings { get; set; } = new List<CustomMapping>();

        /// <summary>
        /// SYVEZA Vergi Departmanı -> Mikro KDV oranı eşleştirmesi
        /// </summary>
        public List<DepartmentMapping> DepartmentMappings { get; set; } = new List<DepartmentMapping>();

        public string SalesDocumentSerial { get; set; } = "SAT";
        public string ReturnDocumentSerial { get; set; } = "IAD";
        public string ReceiptDocumentSerial { get; set; } = "TAH";
        public string PosDistributionSerial { get; set; } = "POS";
        public string CashAccountCode { get; set; } = "100";
        public string BankAccountCode { get; set; } = "102";
    }

    public class StoreMapping
    {
        public int Pos312StoreId { get; set; }
        public string StoreName { get; set; }
        public int StationCount { get; set; }
        public int MikroDepoNo { get; set; }
        public string DepoAdi { get; set; }
        public string SorumlulukMerkeziKodu { get; set; }
        public string SorumlulukMerkeziAdi { get; set; }
        public string ProjeKodu { get; set; }
        public string ProjeAdi { get; set; }
        public string SatisEvrakSeri { get; set; }
        public string IadeEvrakSeri { get; set; }
        public string TahsilatEvrakSeri { get; set; }
        public string SatisCariKod { get; set; }
        public string IadeCariKod { get; set; }
        public string TahsilatCariKod { get; set; }
        public bool Aktif { get; set; } = true;
    }

    /// <summary>
    /// SYVEZA Ödeme Tipi eşleştirmesi
    /// </summary>
    public class PaymentMapping
    {
        /// <summary>
        /// SYVEZA Ödeme ID (Pos312Payment.id)
        /// </summary>
        public int Pos312PaymentId { get; set; }

        /// <summary>
        /// SYVEZA Ödeme Type (1=Nakit)
        /// </summary>
        public int Pos312PaymentType { get; set; }

        /// <summary>
        /// SYVEZA Ödeme Adı
        /// </summary>
        public string Pos312PaymentName { get; set; }

        /// <summary>
        /// Mikro ödeme tipi: Nakit / Çek / Kredi Kartı / Senet / Ödeme Sözü / Havale Sözü
        /// </summary>
        public string MikroPaymentType { get; set; }

        /// <summary>
        /// Mikro ödeme tipi kodu
        /// </summary>
        public string MikroPaymentCode { get; set; }

        /// <summary>
        /// Mikro ödeme tipi adı (Nakit Kasa, Çek Kasası, Kredi Kartı, vb.)
        /// </summary>
        public string MikroPaymentName { get; set; }

        /// <summary>
        /// Bu eşleştirme aktif mi?
        /// </summary>
        public bool Aktif { get; set; } = true;
    }

    /// <summary>
    /// Özel eşleştirme (Key-Value)
    /// </summary>
    public class CustomMapping
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public bool Aktif { get; set; } = true;
    }

    /// <summary>
    /// SYVEZA Vergi Departmanı -> Mikro KDV oranı eşleştirmesi
    /// </summary>
    public class DepartmentMapping
    {
        /// <summary>
        /// SYVEZA Department ID
        /// </summary>
        public int Pos312DepartmentId { get; set; }

        /// <summary>
        /// SYVEZA Department Adı
        /// </summary>
        public string Pos312DepartmentName { get; set; }

        /// <summary>
        /// SYVEZA KDV oranı (20, 10)
        /// </summary>
        public decimal Pos312TaxValue { get; set; }

        /// <summary>
        /// Mikro KDV Vergi Pointer ID'si
        /// </summary>
        public int? MikroVergiPntr { get; set; }

        /// <summary>
        /// KDV yüzde değeri
        /// </summary>
        public decimal? MikroVergiYuzde { get; set; }

        /// <summary>
        /// Eşleştirme yapılmış mı?
        /// </summary>
        public bool IsMapped => MikroVergiPntr.HasValue;
    }

    /// <summary>
    /// Senkronizasyon Konfigürasyonu
    /// </summary>
    public partial class SyncConfig
    {
        /// <summary>
        /// Senkronizasyon aralığı (dakika)
        /// </summary>
        public int SyncIntervalMinutes { get; set; } = 15;

        /// <summary>
        /// Son senkronizasyon zamanı
        /// </summary>
        public DateTime? LastSyncTime { get; set; }

        /// <summary>
        /// Senkronizasyon tipleri
        /// </summary>
        public SyncTypes Types { get; set; } = new SyncTypes();
    }

    public class SyncTypes
    {
        public bool SyncOpenSalesInvoices { get; set; } = true;
        public bool SyncReturnInvoices { get; set; } = true;
        public bool SyncCollectionReceipts { get; set; } = true;
        public bool SyncPaymentReceipts { get; set; } = true;
        public bool SyncCustomers { get; set; } = true;
    }
}
