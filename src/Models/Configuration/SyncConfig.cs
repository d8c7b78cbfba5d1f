using System;

namespace Syrorix.Models.Configuration
{
    /// <summary>
    /// Transfer sırasında fatura/evrak oluşturma yöntemi
    /// </summary>
    public enum SalesTransferMethod
    {
        /// <summary>
        /// Her satış ayrı fatura + tahsilat makbuzu (detaylı)
        /// </summary>
        IndividualSale = 1,
        
        /// <summary>
        /// Tarih+Mağaza gruplu, fatura + tahsilat makbuzu
        /// </summary>
        GroupedByDateAndStore
    }

    /// <summary>
    /// SalesTransferMethod enum için extension metodlar
    /// </summary>
    public static class SalesTransferMethodExtensions
    {
        /// <summary>
        /// Enum değerini açıklamalı metne çevirir
        /// </summary>
        public static string GetDescription(this SalesTransferMethod method)
        {
            return method switch
            {
                SalesTransferMethod.IndividualSale => "Her satış ayrı → Açık Fatura + Tahsilat Makbuzu",
                SalesTransferMethod.GroupedByDateAndStore => "Tarih+Mağaza gruplu → Açık Fatura + Tahsilat Makbuzu",
                _ => "Bilinmeyen Yöntem"
            };
        }

        /// <summary>
        /// Detaylı açıklamayı döndürür
        /// </summary>
        public static string GetDetailedDescription(this SalesTransferMethod method)
        {
            return method switch
            {
                SalesTransferMethod.IndividualSale =>
                    "Her Satış Ayrı Evrak - Açık Fatura + Tahsilat Makbuzu\r\n\r\n" +
                    "• Her Syveza satışı için ayrı bir açık fatura oluşturulur\r\n" +
                    "• Tahsilat ayrı bir Tahsilat Makbuzu ile kaydedilir\r\n" +
                    "• Cari hesap takibi daha detaylıdır\r\n" +
                    "• En detaylı takip yöntemidir",
                    
                SalesTransferMethod.GroupedByDateAndStore =>
                    "Tarih+Mağaza Gruplu - Açık Fatura + Tahsilat Makbuzu\r\n\r\n" +
                    "• Aynı gün ve mağazadaki tüm satışlar tek faturada birleştirilir\r\n" +
                    "• Toplu Tahsilat Makbuzu ile tahsilat kaydedilir\r\n" +
                    "• Evrak sayısı azalır, işlem hızlanır\r\n" +
                    "• Muhasebe uyumlu toplu işlemdir",
                    
                _ => "Açıklama bulunamadı"
            };
        }

        /// <summary>
        /// Enum'un gruplu işlem olup olmadığını belirler
        /// </summary>
        public static bool IsGrouped(this SalesTransferMethod method)
        {
            return method == SalesTransferMethod.GroupedByDateAndStore;
        }

        /// <summary>
        /// Enum'un açık fatura oluşturup oluşturmadığını belirler
        /// </summary>
        public static bool IsOpenInvoice(this SalesTransferMethod method)
        {
            return true; // Tüm seçenekler açık fatura + tahsilat makbuzu
        }
    }

    /// <summary>
    /// Senkronizasyon ayarları ve durumu
    /// </summary>
    public partial class SyncConfig
    {
        /// <summary>
        /// Son cari senkronizasyon zamanı
        /// </summary>
        public DateTime? LastCariSync { get; set; }

        /// <summary>
        /// Son satış senkronizasyon zamanı
        /// </summary>
        public DateTime? LastSalesSync { get; set; }

        /// <summary>
        /// Son stok senkronizasyon zamanı
        /// </summary>
        public DateTime? LastStockSync { get; set; }

        /// <summary>
        /// Son fiyat senkronizasyon zamanı
        /// </summary>
        public DateTime? LastPriceSync { get; set; }

        /// <summary>
        /// Son başarılı senkronizasyon zamanı
        /// </summary>
        public DateTime? LastSuccessfulSync { get; set; }

        /// <summary>
        /// Son senkronizasyon durumu
        /// </summary>
        public string LastSyncStatus { get; set; } = "";

        /// <summary>
        /// Son senkronizasyon mesajı
        /// </summary>
        public string LastSyncMessage { get; set; } = "";

        /// <summary>
        /// Otomatik senkronizasyon aktif mi?
        /// </summary>
        public bool AutoSync { get; set; } = false;

        /// <summary>
        /// Otomatik senkronizasyon aralığı (dakika)
        /// </summary>
        public int IntervalMinutes { get; set; } = 15;

        /// <summary>
        /// Satış verilerini Mikro'ya transfer et
        /// </summary>
        public bool SyncSales { get; set; } = true;

        /// <summary>
        /// Stok verilerini Mikro'ya transfer et
        /// </summary>
        public bool SyncStock { get; set; } = true;

        /// <summary>
        /// Fiyat verilerini Mikro'ya transfer et
        /// </summary>
        public bool SyncPrice { get; set; } = true;

        /// <summary>
        /// Ürünleri Mikro'ya transfer et
        /// </summary>
        public bool SyncProducts { get; set; } = true;

        /// <summary>
        /// Satış transfer yöntemi
        /// </summary>
        public SalesTransferMethod SalesTransferMethod { get; set; } = SalesTransferMethod.IndividualSale;
    }
}
