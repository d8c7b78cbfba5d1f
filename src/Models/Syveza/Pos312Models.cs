/*
 * Defines the data shapes exchanged with the SYVEZA point-of-sale API: login, sale documents with
 * their items, payments and taxes, stock cards, payment types, tax departments, customers, request
 * bodies and a generic result wrapper. Most classes only hold values, but Pos312Sale derives
 * totals from its own item and payment lists. NetAmount, NetCashAmount and NonCashAmount read the
 * payments list independently, and GetPaymentsByType builds on NetCashAmount, so a change to how
 * cash or change rows are filtered alters the grouped result too. Lowercase property names are
 * kept as they stand, and PascalCase helpers expose some of them under other names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrorix.Models.Syveza
{
    // ==================== AUTH ====================

    public class Pos312LoginRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class Pos312LoginResponse
    {
        public bool authenticateResult { get; set; }
        public string authToken { get; set; }
        /// <summary>
        /// Nullable, so a response without an expiry date still reads as a login result.
        /// </summary>
        public DateTime? accessTokenExpireDate { get; set; }
    }

    // ==================== SALE ====================

    public class Pos312Sale
    {
        public string id { get; set; }
        public string license { get; set; }
        public string licenseId { get; set; }
        public int storeId { get; set; }
        public int stationId { get; set; }
        public int tableId { get; set; }
        public DateTime date { get; set; }
        public int batchNo { get; set; }
        public int stanNo { get; set; }
        public int status { get; set; }
        public int type { get; set; }
        public int? subType { get; set; }
        public int userId { get; set; }
        public string externalNo { get; set; }
        public string reason { get; set; }
        public string seller { get; set; }
        public DateTime? endDate { get; set; }
        public List<Pos312SaleItem> sales { get; set; }
        public List<object> discounts { get; set; }
        public List<Pos312SalePayment> payments { get; set; }
        public List<Pos312SaleTax> taxes { get; set; }
        public List<object> customers { get; set; }

        /// <summary>
        /// Starts all five lists empty, so a freshly built sale can be iterated or summed at once;
        /// the helpers below still check for null because any list setter may assign null later.
        /// </summary>
        public Pos312Sale()
        {
            sales = new List<Pos312SaleItem>();
            payments = new List<Pos312SalePayment>();
            taxes = new List<Pos312SaleTax>();
            discounts = new List<object>();
            customers = new List<object>();
        }

        // Açık Hesap (AccountSales) alanları
        public string MUSTERI_VERGINO { get; set; } = "";
        /// <summary>
        /// Open-account fields default to empty strings and false rather than null, so string
        /// checks need no null guard until a caller assigns null.
        /// </summary>
        public string MUSTERI_CARIKOD { get; set; } = "";
        public bool ACIKHESAP { get; set; } = false;
        public string ACIKHESAP_CARIKOD { get; set; } = "";

        // Helper properties
        public string ReceiptNo => $"{batchNo}-{stanNo}";
        public DateTime SaleDate => date;
        
        // Brüt toplam (iptal edilmemiş, tüm ürünler)
        public decimal TotalAmount => sales?.Where(s => s.status).Sum(s => s.returnUnitPrice * s.quantity) ?? 0;
        
        // Net toplam (iptal edilmemiş tahsilatlar - para üstü hariç)
        public decimal NetAmount => payments?.Where(p => p.status && !p.change).Sum(p => p.amount) ?? 0;
        
        // Net nakit (Nakit - İstirdat)
        public decimal NetCashAmount
        {
            get
            {
                // A null or empty payments list means no cash at all.
                if (payments == null || payments.Count == 0) return 0;
                
                // ✅ Nakit ödemeleri (type=1)
                var nakitler = payments.Where(p => p.status && p.type == 1).ToList();
                
                if (nakitler.Count == 0) return 0;
                
                // Nakit tahsilat
                decimal nakitTahsilat = nakitler.Where(p => !p.change).Sum(p => p.amount);
                
                // İstirdat (para üstü)
                decimal istirdat = nakitler.Where(p => p.change).Sum(p => p.amount);
                
                // Net Nakit = Nakit Tahsilat - İstirdat
                return nakitTahsilat - istirdat;
            }
        }
        
        // Diğer ödeme türleri (nakit hariç)
        public decimal NonCashAmount
        {
            get
            {
                if (payments == null || payments.Count == 0) return 0;
                // Sums active payments other than type 1; change rows of these types are dropped,
                // not subtracted.
                return payments.Where(p => p.status && p.type != 1 && !p.change).Sum(p => p.amount);
            }
        }
        
        // Ödeme türlerine göre gruplama
        public Dictionary<int, decimal> GetPaymentsByType()
        {
            // Keyed by payment type, so several payments of one type collapse into a single total.
            var result = new Dictionary<int, decimal>();
            
            if (payments == null || payments.Count == 0) 
                return result;
            
            // Nakit ödemelerini hesapla
            var netNakit = NetCashAmount;
            // A zero or negative net cash leaves no key 1 in the result at all.
            if (netNakit > 0)
            {
                result[1] = netNakit; // Type 1 = Nakit
            }
            
            // Diğer ödeme türlerini ekle (nakit hariç)
            var digerOdemeler = payments
                .Where(p => p.status && p.type != 1 && !p.change)
                .GroupBy(p => p.type)
                .Select(g => new { Type = g.Key, Amount = g.Sum(p => p.amount) });
            
            foreach (var odeme in digerOdemeler)
            {
                // Keys are unique after grouping, so the indexer only adds. Example: cash 100 with
                // change 20, and card type 3 payments of 50 and 30, give {1: 80, 3: 80}.
                result[odeme.Type] = odeme.Amount;
            }
            
            return result;
        }
    }

    public class Pos312SaleItem
    {
        public int ordr { get; set; }
        /// <summary>
        /// Sale totals treat items with status false as not counted.
        /// </summary>
        public bool status { get; set; }
        public string barcode { get; set; }
        public string stockCode { get; set; }
        public int unit { get; set; }
        public decimal unitPrice { get; set; }
        public decimal quantity { get; set; }
        /// <summary>
        /// Pricing in the helpers below uses this value, not unitPrice.
        /// </summary>
        public decimal returnUnitPrice { get; set; }
        public decimal returnQuantity { get; set; }
        public string shortName { get; set; }
        public int departmentId { get; set; }
        public decimal departmentValue { get; set; }
        public int departmentEcrCode { get; set; }
        public string sourceDevice { get; set; }
        public DateTime? prepareStartTime { get; set; }
        public DateTime? cancelTimeout { get; set; }
        public int userId { get; set; }
        public int? masterOrdr { get; set; }
        public string note { get; set; }
        public string seller { get; set; }
        public bool noDiscount { get; set; }
        public bool noPromotion { get; set; }
        public bool freePrice { get; set; }
        public int? rayonId { get; set; }
        public List<object> discounts { get; set; }
        
        /// <summary>
        /// Starts the discounts list empty so it can be iterated without a null check until
        /// something assigns null.
        /// </summary>
        public Pos312SaleItem()
        {
            discounts = new List<object>();
        }
        public int? priceOrdr { get; set; }

        // Helper properties
        public string StockCode => stockCode;
        public string StockName => shortName;
        public string Barcode => barcode;
        public decimal Quantity => quantity;
        public decimal UnitPrice => unitPrice;
        /// <summary>
        /// Same per-item term as Pos312Sale.TotalAmount, but computed whatever the item status is.
        /// </summary>
        public decimal TotalPrice => returnUnitPrice * quantity;
        public int DepartmentId => departmentId;
        /// <summary>
        /// Read as a percentage, e.g. 20 for 20 percent.
        /// </summary>
        public decimal TaxRate => departmentValue;
        /// <summary>
        /// Extracts the tax contained in a tax-inclusive line total: gross x rate / (100 + rate).
        /// Example: returnUnitPrice 120, quantity 1 and departmentValue 20 give 120 x 20 / 120 =
        /// 20.
        /// </summary>
        public decimal TaxAmount => (returnUnitPrice * quantity * departmentValue) / (100 + departmentValue);
    }

    public class Pos312SalePayment
    {
        public int ordr { get; set; }
        public int paymentId { get; set; }
        /// <summary>
        /// Pos312Sale reads type 1 as cash and every other type as non-cash.
        /// </summary>
        public int type { get; set; }
        public string description { get; set; }
        public string parameter { get; set; }
        /// <summary>
        /// True marks a change row (money handed back); the sale helpers exclude such rows or
        /// subtract them, depending on the total.
        /// </summary>
        public bool change { get; set; }
        public decimal amount { get; set; }
        /// <summary>
        /// Rows with status false are left out of every sale total.
        /// </summary>
        public bool status { get; set; }
        public decimal rate { get; set; }
        public int installmentCount { get; set; }

        // Helper properties
        public int PaymentTypeId => paymentId;
        public string PaymentTypeName => description;
        public decimal Amount => amount;
    }

    public class Pos312SaleTax
    {
        /// <summary>
        /// Per-department tax summary for a sale, separate from the per-item TaxAmount helper.
        /// </summary>
        public int departmentId { get; set; }
        public decimal taxValue { get; set; }
        public decimal taxAmount { get; set; }
    }

    // ==================== STOCK ====================

    public class Pos312Stock
    {
        /// <summary>
        /// Starts all five child lists empty so a new stock card can be filled without creating
        /// them first.
        /// </summary>
        public Pos312Stock()
        {
            stockBarcodes = new List<Pos312StockBarcode>();
            stockDepartments = new List<Pos312StockDepartment>();
            stockGroups = new List<Pos312StockGroup>();
            stockPrices = new List<Pos312StockPrice>();
            stockRayons = new List<Pos312StockRayon>();
        }

        public string code { get; set; }
        public string name { get; set; }
        public string shortName { get; set; }
        public int unit { get; set; }
        public bool status { get; set; }
        public bool scale { get; set; }
        public int cancelTimeout { get; set; }
        public bool noDiscount { get; set; }
        public bool? noPromotion { get; set; }
        public bool? freePrice { get; set; }
        public decimal? tare { get; set; }
        public decimal? maxSale { get; set; }
        public string lastSaleTime { get; set; }
        public int? tagUnit { get; set; }
        public decimal? unitWeight { get; set; }
        public bool? returnable { get; set; }
        public string manufacturer { get; set; }
        public string contents { get; set; }
        public string storageConditions { get; set; }
        public string productionPlace { get; set; }
        public string legalDocument { get; set; }
        public string warnings { get; set; }
        public string imprintNumber { get; set; }
        public string imprintName { get; set; }
        public string productionMethod { get; set; }
        public DateTime? productionDate { get; set; }
        public string businessName { get; set; }
        public bool? domesticProduction { get; set; }
        public List<Pos312StockBarcode> stockBarcodes { get; set; }
        public List<Pos312StockDepartment> stockDepartments { get; set; }
        public List<Pos312StockGroup> stockGroups { get; set; }
        public List<Pos312StockPrice> stockPrices { get; set; }
        public List<Pos312StockRayon> stockRayons { get; set; }
        public bool isNew { get; set; }
        public string barcode { get; set; }
        public decimal price { get; set; }
        public DateTime? lastChange { get; set; }
        public DateTime? createDate { get; set; }
        public DateTime? updateDate { get; set; }
    }

    public class Pos312StockBarcode
    {
        public string barcode { get; set; }
        public string stockCode { get; set; }
        public decimal multiplier { get; set; }
    }

    public class Pos312StockDepartment
    {
        public int departmentId { get; set; }
        public string stockCode { get; set; }
        public int type { get; set; }
    }

    public class Pos312StockGroup
    {
        public int groupId { get; set; }
        public string stockCode { get; set; }
    }

    public class Pos312StockPrice
    {
        public string master { get; set; }
        public bool isBarcode { get; set; }
        public int ordr { get; set; }
        public int storeId { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public decimal price { get; set; }
        public decimal newPrice { get; set; }
        public bool deleted { get; set; }
    }

    public class Pos312StockRayon
    {
        public int rayonId { get; set; }
        public string stockCode { get; set; }
    }

    // ==================== PAYMENT ====================

    public class Pos312Payment
    {
        /// <summary>
        /// Same property set as PaymentType below; the two types are separate and don't convert
        /// into each other.
        /// </summary>
        public int id { get; set; }
        public int type { get; set; }
        public int ecrCode { get; set; }
        public string name { get; set; }
        public string symbol { get; set; }
        /// <summary>
        /// Property name kept as it stands.
        /// </summary>
        public bool retrn { get; set; }
        public bool change { get; set; }
        public decimal rate { get; set; }
        public string serial { get; set; }
        public object paymentStores { get; set; }
    }

    // ==================== DEPARTMENT ====================

    public class Pos312Department
    {
        /// <summary>
        /// Same property set as Pos312MasterData.
        /// </summary>
        public int id { get; set; }
        public string name { get; set; }
        public int type { get; set; }
        public decimal taxValue { get; set; }
        public int ecrCode { get; set; }
    }

    // ==================== MASTER DATA ====================

    public class Pos312MasterData
    {
        public int id { get; set; }
        public string name { get; set; }
        public int type { get; set; }
        public decimal taxValue { get; set; }
        public int ecrCode { get; set; }
    }

    // ==================== PAYMENT TYPE (V1) ====================

    public class PaymentType
    {
        /// <summary>
        /// Same property set as Pos312Payment.
        /// </summary>
        public int id { get; set; }
        public int type { get; set; }
        public int ecrCode { get; set; }
        public string name { get; set; }
        public string symbol { get; set; }
        public bool retrn { get; set; }
        public bool change { get; set; }
        public decimal rate { get; set; }
        public string serial { get; set; }
        public object paymentStores { get; set; }
    }

    // ==================== CUSTOMER ====================

    public class Pos312Customer
    {
        /// <summary>
        /// Gives each new instance a fresh Guid and empty child lists, so a customer built in code
        /// has a nonempty Id until a caller assigns one.
        /// </summary>
        public Pos312Customer()
        {
            Id = Guid.NewGuid();
            Addresses = new List<Pos312CustomerAddress>();
            Cards = new List<Pos312CustomerCard>();
            Groups = new List<Pos312CustomerGroup>();
            Phones = new List<Pos312CustomerPhone>();
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string CustomerCode { get; set; }
        public string TaxOffice { get; set; }
        public string TaxNumber { get; set; }
        public bool EInvoice { get; set; }
        public bool EWaybill { get; set; }
        public bool Fsd { get; set; }
        public int Status { get; set; }
        public int PriceOrdr { get; set; }
        public List<Pos312CustomerAddress> Addresses { get; set; }
        public List<Pos312CustomerCard> Cards { get; set; }
        public List<Pos312CustomerGroup> Groups { get; set; }
        public List<Pos312CustomerPhone> Phones { get; set; }
    }

    public class Pos312CustomerAddress
    {
        public int Ordr { get; set; }
        public string Address { get; set; }
    }

    public class Pos312CustomerCard
    {
        public string CardNo { get; set; }
    }

    public class Pos312CustomerGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Pos312CustomerPhone
    {
        public int Ordr { get; set; }
        public string Phone { get; set; }
    }

    // ==================== QUICK STOCK ====================

    public class Pos312QuickStock
    {
        public int MasterId { get; set; }
        public int Ordr { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        public decimal Price { get; set; }
    }

    // ==================== SALE REQUESTS ====================

    public class Pos312GetDocumentsRequest
    {
        /// <summary>
        /// Both ends of the document date range are carried as plain DateTime values, with no time
        /// zone information attached.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class Pos312AddTransferRequest
    {
        /// <summary>
        /// Property name kept as it stands.
        /// </summary>
        public bool Defination { get; set; }
        public bool Customer { get; set; }
        public bool User { get; set; }
        /// <summary>
        /// An int, unlike the three boolean flags before it.
        /// </summary>
        public int Stock { get; set; }
        /// <summary>
        /// An array rather than a list, so its length is fixed once assigned.
        /// </summary>
        public Pos312StoreInfo[] Stores { get; set; }
    }

    public class Pos312StoreInfo
    {
        public int StoreId { get; set; }
    }

    // ==================== REQUEST MODELS ====================

    /// <summary>
    /// SYVEZA GetStocks API request modeli
    /// </summary>
    public class Pos312GetStocksRequest
    {
        public int Start { get; set; }
        public int RowCount { get; set; }
        public string Search { get; set; }
    }

    // ==================== GENERIC RESPONSE ====================

    public class Pos312Response<T>
    {
        /// <summary>
        /// Callers read Success first; Data and ErrorCode are only filled on the matching path.
        /// </summary>
        public bool Success { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
        public int? ErrorCode { get; set; }

        /// <summary>
        /// Sets Success true and leaves ErrorCode null; the message falls back to a fixed default
        /// when none is given.
        /// </summary>
        public static Pos312Response<T> SuccessResult(T data, string message = "İşlem başarılı")
        {
            return new Pos312Response<T>
            {
                Success = true,
                Message = message,
                Data = data
            };
        }

        /// <summary>
        /// Leaves Data at default(T): null for reference types and the zero value for value types,
        /// so callers must check Success before reading Data.
        /// </summary>
        public static Pos312Response<T> ErrorResult(string message, int? errorCode = null)
        {
            return new Pos312Response<T>
            {
                Success = false,
                Message = message,
                ErrorCode = errorCode
            };
        }
    }
}
