using System;
using System.Collections.Generic;

namespace Syrorix.Models.MikroERP
{
    // ==================== RAPOR MODELLERİ ====================

    /// <summary>
    /// Kasa aktarım özet raporu
    /// </summary>
    public class TransferSummaryReport
    {
        public DateTime ReportDate { get; set; }
        
        /// <summary>
        /// Mağaza bazlı özetler
        /// </summary>
        public List<StoreTransferSummary> StoresSummary { get; set; } = new List<StoreTransferSummary>();
        
        /// <summary>
        /// Toplam genel özet
        /// </summary>
        public decimal GrandTotalSales { get; set; }
        public decimal GrandTotalReturns { get; set; }
        public decimal GrandTotalCollections { get; set; }
        public decimal GrandTotalPayments { get; set; }
        /// <summary>
        /// Only sales minus returns; collections and payments are not included. E.g. 1000 sales and
        /// 150 returns give 850.
        /// </summary>
        public decimal NetTotal => GrandTotalSales - GrandTotalReturns;
        
        /// <summary>
        /// Satılan ürünler (POS'taki gerçek satışlar)
        /// </summary>
        public List<TopSellingProduct> TopProducts { get; set; } = new List<TopSellingProduct>();
    }

    /// <summary>
    /// Mağaza bazlı aktarım özeti
    /// </summary>
    public class StoreTransferSummary
    {
        public string StoreId { get; set; }
        public string StoreName { get; set; }
        
        /// <summary>
        /// Açık hesap satış faturaları
        /// </summary>
        public int OpenSalesInvoiceCount { get; set; }
        public decimal OpenSalesInvoiceTotal { get; set; }
        
        /// <summary>
        /// İade faturaları
        /// </summary>
        public int ReturnInvoiceCount { get; set; }
        public decimal ReturnInvoiceTotal { get; set; }
        
        /// <summary>
        /// Tahsilat fişleri (nakit satış + çek/kredi kartı)
        /// </summary>
        public int CollectionReceiptCount { get; set; }
        public decimal CollectionReceiptTotal { get; set; }
        
        /// <summary>
        /// Ödeme fişleri (borçlar)
        /// </summary>
        public int PaymentReceiptCount { get; set; }
        public decimal PaymentReceiptTotal { get; set; }
        
        /// <summary>
        /// Açık hesap faturaları (ilgili müşteriye)
        /// </summary>
        public decimal OpenAccountInvoiceCount { get; set; }
        public decimal OpenAccountInvoiceTotal { get; set; }

        /// <summary>
        /// Open-account sales minus returns; collection receipts are not part of it. E.g. 500 - 80
        /// = 420.
        /// </summary>
        public decimal NetSales => OpenSalesInvoiceTotal - ReturnInvoiceTotal;

        public StoreTransferSummary() { }
    }

    /// <summary>
    /// En çok satan ürün modeli
    /// </summary>
    public class TopSellingProduct
    {
        public int Rank { get; set; }
        public string StockCode { get; set; }
        public string StockName { get; set; }
        public decimal TotalQuantity { get; set; }
        public decimal TotalRevenue { get; set; }

        public TopSellingProduct() { }
    }

    /// <summary>
    /// Values are explicit and have gaps (4 to 6 unused). An int cast such as (KasaTipi)5 yields an
    /// unnamed value, so keep the numbers as they are.
    /// </summary>
    public enum KasaTipi
    {
        NAKIT = 0,
        CEK = 1,
        KREDI_KARTI = 2,
        SENET = 3,
        ODEME_SOZU = 7,
        HAVALE_SOZU = 8,
        ACIK_HESAP = 9
    }

    public static class KasaTipiExtensions
    {
        /// <summary>
        /// Nakit, çek, senet ve ödeme sözü kasa tipleri seçilebilir
        /// </summary>
        public static bool IsSelectable(this KasaTipi tip)
        {
            // Credit card, transfer promise and open account are not selectable; unnamed numeric
            // values also return false.
            return tip == KasaTipi.NAKIT ||
                   tip == KasaTipi.CEK ||
                   tip == KasaTipi.SENET ||
                   tip == KasaTipi.ODEME_SOZU;
        }

        public static string GetDisplayName(this KasaTipi tip)
        {
            switch (tip)
            {
                case KasaTipi.NAKIT: return "Nakit Kasa";
                case KasaTipi.CEK: return "Çek Kasası";
                case KasaTipi.KREDI_KARTI: return "Kredi Kartı";
                case KasaTipi.SENET: return "Senet Kasası";
                case KasaTipi.ODEME_SOZU: return "Ödeme Sözü";
                case KasaTipi.HAVALE_SOZU: return "Havale Sözü";
                case KasaTipi.ACIK_HESAP: return "Açık Hesap";
                // Unnamed values fall back to their number, e.g. "5".
                default: return tip.ToString();
            }
        }
    }
}
