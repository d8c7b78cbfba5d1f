/*
 * Transfers one day's completed POS sales from the Syveza client into MikroERP, either as one
 * document per sale or as one summary per store, depending on the configured transfer method.
 * SyncAsync first requires payment-type and store mappings in the config. It then logs in, fetches
 * the day's sales, keeps those with status 1 and at least one payment, and hands them to
 * MikroERPDataService. Per-sale transfers go through TransferSaleToMikroERPAsync, which resolves
 * the store mapping and every payment mapping before calling the data service. Success, error and
 * processed counts build up in one SyncResult, and the progress callbacks are updated after each
 * store or sale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Syrorix.Models.Syveza;

namespace Syrorix.Services.Sync
{
    /// <summary>
    /// Sync step for sales; the base class supplies the config, the debug and progress callbacks,
    /// and the Syveza login helper used below.
    /// </summary>
    public class SalesSyncService : BaseSyncService
    {
        /// <summary>
        /// Day whose sales are fetched; it is fixed when the service is built and reused by every
        /// SyncAsync call on the same instance.
        /// </summary>
        private readonly DateTime _selectedDate;

        /// <summary>
        /// All callbacks and the parent form go to the base class; only the date is kept here.
        /// </summary>
        public SalesSyncService(
            AppConfig config,
            Action<string> appendDebug,
            Action<string> updateProgress,
            Form parentForm,
            DateTime? selectedDate = null,
            Action<int, int> updateMainProgress = null,
            Action<int, int> updateDetailProgress = null)
            : base(config, appendDebug, updateProgress, parentForm, updateMainProgress, updateDetailProgress)
        {
            // Without a date the value is DateTime.Today at construction time, so an instance
            // created at 23:59 and run after midnight still syncs the earlier day.
            _selectedDate = selectedDate ?? DateTime.Today;
        }

        /// <summary>
        /// Runs the whole sales transfer and returns a SyncResult. Failures inside the try block
        /// are logged and counted rather than rethrown. Cancellation stops the loop between stores
        /// or sales and sets IsCancelled, and the counts gathered so far are kept.
        /// </summary>
        public override async Task<SyncResult> SyncAsync(CancellationToken cancellationToken)
        {
            // The start time feeds Duration on every return path, including the early ones.
            var startTime = DateTime.Now;
            var result = new SyncResult();

            var selectedDate = _selectedDate;

            // The last sales sync time from config is passed only for logging. The matching
            // LogSyncEnd is reached only when execution gets past the try block, so the early
            // returns below skip it.
            LogSyncStart($"SATIŞLAR ({selectedDate:dd.MM.yyyy})", Config.Sync?.LastSalesSync);

            try
            {
                // 1. Ödeme eşleştirmelerini kontrol et
                AppendDebug("► Ödeme eşleştirmeleri kontrol ediliyor...");
                // Both modes need payment mappings: the per-sale path looks up every payment, and
                // the grouped path passes the list to the summary transfer. An empty list stops
                // the run before the Syveza login.
                var paymentMappings = Config.Mapping?.PaymentTypeMapping;
                if (paymentMappings == null || paymentMappings.Count == 0)
                {
                    AppendDebug("✗ HATA: Ödeme eşleştirmeleri yapılmamış!");
                    AppendDebug("  Lütfen önce 'Ayarlar → Eşitleme Parametreleri → Ödemeler' sekmesinden");
                    AppendDebug("  Syveza ödeme tiplerini MikroERP ödeme tipleri ile eşleştirin.");
                    result.Duration = DateTime.Now - startTime;
                    result.ErrorCount = 1;

                    // Kullanıcıya bilgi ver
                    MessageBox.Show(
                        "Ödeme eşleştirmeleri yapılmamış!\n\n" +
                        "Lütfen önce 'Ayarlar → Eşitleme Parametreleri → Ödemeler' sekmesinden\n" +
                        "Syveza ödeme tiplerini MikroERP ödeme tipleri ile eşleştirin.",
                        "Uyarı",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    // This early return leaves TotalProcessed at 0 and ErrorCount at 1, after a
                    // modal warning has already been shown to the user.
                    return result;
                }
                // Active mappings are counted only for the log; inactive ones stay in the list,
                // but later lookups require Aktif.
                int eslestirilmisSayisi = paymentMappings.Count(p => p.Aktif);
                AppendDebug($"✓ {paymentMappings.Count} ödeme tipi bulundu ({eslestirilmisSayisi} eşleştirilmiş)");

                // 2. StoreId → Depo/Seri eşleştirmelerini kontrol et
                // ÖNEMLİ: StoreToDepo (Store eşleştirmeleri), DepoSeriEslestirme (Marker eşleştirmeleri - sadece PosKontrol için)
                AppendDebug("► Store-Depo eşleştirmeleri kontrol ediliyor...");
                // Store mappings decide the depot and the document series. Lookups match
                // Pos312StoreId against the sale's storeId and require Aktif, so an inactive entry
                // behaves as if it were missing.
                var storeMappings = Config.Mapping?.StoreToDepo;
                if (storeMappings == null || storeMappings.Count == 0)
                {
                    AppendDebug("✗ HATA: Store-Depo eşleştirmeleri yapılmamış!");
                    AppendDebug("  Lütfen önce 'Ayarlar → Eşitleme Parametreleri' sekmesinden");
                    AppendDebug("  Syveza mağazalarını MikroERP depo/seri bilgileri ile eşleştirin.");
                    result.Duration = DateTime.Now - startTime;
                    result.ErrorCount = 1;

                    // Kullanıcıya bilgi ver
                    MessageBox.Show(
                        "Store-Depo eşleştirmeleri yapılmamış!\n\n" +
                        "Lütfen önce 'Ayarlar → Eşitleme Parametreleri' sekmesinden\n" +
                        "Syveza mağazalarını MikroERP depo/seri bilgileri ile eşleştirin.",
                        "Uyarı",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    return result;
                }
                // Like the payment count, this is only reported. A list with zero active stores
                // passes this check, and its sales then fail later per store or per sale.
                int aktifStoreSayisi = storeMappings.Count(s => s.Aktif);
                AppendDebug($"✓ {storeMappings.Count} mağaza tanımı bulundu ({aktifStoreSayisi} aktif)");

                // 3. Syveza'den seçilen tarihe ait satışları getir
                AppendDebug($"► Syveza'den {selectedDate:dd.MM.yyyy} tarihli satışlar getiriliyor...");

                // The client is disposed when this block ends, after all transfers have finished.
                using (var pos312Client = await LoginPos312Async())
                {
                    // Login durumunu kontrol et (token expire olmadan son tekrar yenilensin)
                    var loginCheck = await pos312Client.LoginAsync();
                    // A failed re-login returns with one error before any sale is fetched.
                    if (!loginCheck.Success)
                    {
                        AppendDebug("✗ HATA: Syveza login yenileme başarısız - " + loginCheck.Message);
                        result.ErrorCount = 1;
                        result.Duration = DateTime.Now - startTime;
                        return result;
                    }
                    AppendDebug($"✓ Syveza login yenilendi");

                    // Passing the same date as both start and end limits the request to that
                    // single day.
                    var salesResult = await pos312Client.GetSalesAsync(selectedDate, selectedDate);
                    if (!salesResult.Success || salesResult.Data == null)
                    {
                        AppendDebug($"✗ HATA: Satışlar getirilemedi - {salesResult.Message}");
                        result.ErrorCount = 1;
                        result.Duration = DateTime.Now - startTime;
                        return result;
                    }

                    var sales = salesResult.Data;
                    AppendDebug($"✓ {sales.Count} satış bulundu");
                    
                    // Tamamlanmış satışları filtrele (Status = 1, ödemeli olanlar)
                    var salesToProcess = sales.Where(s => s.status == 1 && s.payments != null && s.payments.Count > 0).ToList();
                    // Sales with a status other than 1, or with no payments, are dropped here
                    // without being counted as processed, errors or skipped. salesToProcess.Count
                    // is the denominator of all progress text below.
                    AppendDebug($"✓ {salesToProcess.Count} tamamlanmış satış bulundu (toplam: {sales.Count})");

                    AppendDebug($"✓ {salesToProcess.Count} geçerli satış işlenecek (Toplam: {sales.Count})");

                    // With nothing to transfer, the run ends with zero counts and no MikroERP data
                    // service is created.
                    if (salesToProcess.Count == 0)
                    {
                        AppendDebug("ℹ Satış bulunamadı");
                        result.Duration = DateTime.Now - startTime;
                        return result;
                    }

                    // 5. Satışları aktar (gruplu veya tekil)
                    AppendDebug($"▶ {salesToProcess.Count} satış MikroERP'e aktarılıyor...");

                    // Transfer yöntemini config'den al
                    var transferMethod = Config.Sync?.SalesTransferMethod ?? SalesTransferMethod.IndividualSale;
                    // When Sync settings are missing, the run falls back to individual transfer.
                    AppendDebug($"  • Aktarım Yöntemi: {transferMethod.GetDescription()}");

                    // One data service instance is shared by every transfer in this run and is
                    // disposed once they end.
                    using (var mikroService = new MikroERPDataService(Config.MikroERP))
                    {
                        int successCount = 0;
                        int errorCount = 0;

                        // Grouped mode reports main progress per store; individual mode reports it
                        // per sale.
                        if (transferMethod.IsGrouped())
                        {
                            // GRUPLU AKTARIM - StoreId'ye göre grupla
                            AppendDebug("  • Gruplu aktarım başlatılıyor...");

                            // Example: 10 sales from stores 4, 4 and 7 give two groups, so the
                            // main bar runs from 0 to 2.
                            var salesByStore = salesToProcess.GroupBy(s => s.storeId).ToList();
                            AppendDebug($"  • {salesByStore.Count} farklı mağaza bulundu");

                            // ⭐ Ana progress bar başlangıç değeri
                            SafeUpdateMainProgress(0, salesByStore.Count);

                            // Advanced on every branch that finishes a store, including skips and
                            // failures, so the bar reaches the group count unless the run is
                            // cancelled.
                            int processedStores = 0;

                            foreach (var storeGroup in salesByStore)
                            {
                                // İptal kontrolü
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    AppendDebug("? Kullanıcı tarafından durduruldu!");
                                    result.IsCancelled = true;
                                    break;
                                }

                                try
                                {
                                    var storeId = storeGroup.Key;
                                    var storeSales = storeGroup.ToList();

                                    // Store'a ait mapping'i bul
                                    var storeMapping = storeMappings.FirstOrDefault(s => s.Pos312StoreId == storeId && s.Aktif);
                                    // An unmapped or inactive store counts its whole group as
                                    // errors and as processed, then moves to the next store
                                    // without calling MikroERP.
                                    if (storeMapping == null)
                                    {
                                        AppendDebug($"  ✗ StoreId {storeId} için eşleştirme bulunamadı, {storeSales.Count} satış atlanıyor!");
                                        errorCount += storeSales.Count;
                                        result.ErrorCount += storeSales.Count;
                                        result.TotalProcessed += storeSales.Count;
                                        processedStores++;
                                        SafeUpdateMainProgress(processedStores, salesByStore.Count);
                                        continue;
                                    }

                                    // Ödemesi olmayan satışları filtrele
                                    var validStoreSales = storeSales.Where(s => s.payments != null && s.payments.Count > 0 && s.payments.Any(p => p.status == true)).ToList();
                                    // Only sales with at least one payment whose status is true go
                                    // into the summary. If none qualify, the group counts as
                                    // processed but adds nothing to SuccessCount or ErrorCount.
                                    if (validStoreSales.Count == 0)
                                    {
                                        AppendDebug($"  ⚠️ Mağaza {storeMapping.StoreName} - Tüm satışlar ödeme bilgisi eksik, atlanıyor");
                                        result.TotalProcessed += storeSales.Count;
                                        processedStores++;
                                        SafeUpdateMainProgress(processedStores, salesByStore.Count);
                                        continue;
                                    }

                                    AppendDebug($"  ► Mağaza {storeMapping.StoreName} - {validStoreSales.Count} satış gruplu aktarılıyor...");

                                    // Both are assigned inside the Task.Run delegate and read only
                                    // after the await completes.
                                    bool success = false;
                                    string errorMessage = null;

                                    // The synchronous transfer runs on a thread-pool thread so the
                                    // awaiting caller is not blocked. If the token is already
                                    // cancelled, the await throws OperationCanceledException,
                                    // which is handled below.
                                    await Task.Run(() =>
                                    {
                                        // İptal kontrolü
                                        cancellationToken.ThrowIfCancellationRequested();

                                        // All of the store's valid sales go in one call, so the
                                        // result for that store is all-or-nothing.
                                        success = mikroService.TransferSalesSummaryToMikroERP(
                                            validStoreSales,
                                            storeMapping,
                                            paymentMappings,
                                            selectedDate,
                                            out errorMessage);
                                    }, cancellationToken);

                                    if (!success)
                                    {
                                        AppendDebug($"    ✗ Gruplu aktarım hatası: {errorMessage}");
                                        // Throwing sends the failure to the catch below, which
                                        // counts every sale in the group as an error, not only the
                                        // valid ones.
                                        throw new Exception(errorMessage ?? "Bilinmeyen hata");
                                    }

                                    // Example: a group of 5 sales in which 3 have an active
                                    // payment adds 3 to SuccessCount and 5 to TotalProcessed; the
                                    // other 2 are counted as neither success nor error.
                                    successCount += validStoreSales.Count;
                                    result.SuccessCount += validStoreSales.Count;
                                    result.TotalProcessed += storeSales.Count;

                                    AppendDebug($"    ✓ {validStoreSales.Count} satış başarıyla aktarıldı");
                                    processedStores++;
                                    SafeUpdateMainProgress(processedStores, salesByStore.Count);
                                    SafeUpdateProgress($"{result.TotalProcessed}/{salesToProcess.Count} satış işlendi ({successCount} başarılı, {errorCount} hata)");
                                }
                                catch (OperationCanceledException)
                                {
                                    // Cancellation ends the store loop, and stores not yet reached
                                    // are left out of all counts.
                                    AppendDebug("? Kullanıcı tarafından durduruldu!");
                                    result.IsCancelled = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    // The group is listed again because storeSales from the try
                                    // block is out of scope here.
                                    var storeSales = storeGroup.ToList();
                                    errorCount += storeSales.Count;
                                    result.ErrorCount += storeSales.Count;
                                    result.TotalProcessed += storeSales.Count;
                                    AppendDebug($"  ✗ Mağaza {storeGroup.Key} gruplu aktarım hatası: {ex.Message}");
                                    processedStores++;
                                    SafeUpdateMainProgress(processedStores, salesByStore.Count);
                                    // The exception also goes to Logger with the store id, so the
                                    // full error is kept beyond the debug text.
                                    Logger.Error($"Gruplu satış aktarım hatası: StoreId={storeGroup.Key}", ex);
                                }
                            }
                        }
                        else
                        {
                            // TEKİL AKTARIM - Her satış ayrı ayrı
                            AppendDebug("  • Tekil aktarım başlatılıyor...");

                            // ⭐ Ana progress bar başlangıç değeri
                            SafeUpdateMainProgress(0, salesToProcess.Count);
                            // Counts sales dropped for lacking an active payment; they add to
                            // TotalProcessed but to neither success nor error.
                            int skippedCount = 0;

                            // Tüm satışları tek tek aktar
                            foreach (var sale in salesToProcess)
                            {
                                // İptal kontrolü
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    AppendDebug("? Kullanıcı tarafından durduruldu!");
                                    result.IsCancelled = true;
                                    break;
                                }

                                // The check below catches sales whose payments all have status
                                // false, which the status-1 filter above still lets through.
                                try
                                {
                                    // Ödemesi olmayan satışları atla
                                    if (sale.payments == null || sale.payments.Count == 0 || sale.payments.All(p => !p.status))
                                    {
                                        AppendDebug($"  ⚠️ Fiş {sale.ReceiptNo} - Ödeme bilgisi yok, atlanıyor");
                                        result.TotalProcessed++;
                                        skippedCount++;
                                        SafeUpdateMainProgress(result.TotalProcessed, salesToProcess.Count);
                                        SafeUpdateProgress($"{result.TotalProcessed}/{salesToProcess.Count} satış işlendi ({successCount} başarılı, {errorCount} hata, {skippedCount} atlandı)");
                                        continue;
                                    }

                                    // Returns false when a store or payment mapping is missing,
                                    // and that is counted as an error here. A failed MikroERP call
                                    // throws instead and lands in the general catch below.
                                    bool transferred = await TransferSaleToMikroERPAsync(
                                        sale,
                                        mikroService,
                                        paymentMappings,
                                        storeMappings,
                                        cancellationToken);

                                    if (transferred)
                                    {
                                        successCount++;
                                        result.SuccessCount++;
                                    }
                                    else
                                    {
                                        errorCount++;
                                        result.ErrorCount++;
                                    }

                                    // TotalProcessed doubles as the main bar's position, so it is
                                    // incremented before the update below.
                                    result.TotalProcessed++;

                                    // ⭐⭐⭐ ANA PROGRESS BAR GÜNCELLE ⭐⭐⭐
                                    SafeUpdateMainProgress(result.TotalProcessed, salesToProcess.Count);

                                    SafeUpdateProgress($"{result.TotalProcessed}/{salesToProcess.Count} satış işlendi ({successCount} başarılı, {errorCount} hata)");
                                }
                                catch (OperationCanceledException)
                                {
                                    AppendDebug("? Kullanıcı tarafından durduruldu!");
                                    result.IsCancelled = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    // A thrown transfer error counts as one error and one
                                    // processed sale, and the loop goes on with the next sale.
                                    errorCount++;
                                    result.ErrorCount++;
                                    result.TotalProcessed++;
                                    AppendDebug($"  ✗ Fiş {sale.ReceiptNo} aktarılamadı: {ex.Message}");
                                    Logger.Error($"Satış aktarım hatası: {sale.ReceiptNo}", ex);
                                }
                            }
                        }

                        AppendDebug($"");
                        // successCount and errorCount are local to this run and mirror the
                        // increments made on result in both modes.
                        AppendDebug($"? Aktarım tamamlandı: {successCount} başarılı, {errorCount} hata");
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-item handlers, such as in the login helper or
                // the data service constructor, and adds one error on top of any already counted.
                AppendDebug("? HATA: " + ex.Message);
                Logger.Error("Satış aktarım hatası", ex);
                result.ErrorCount++;
            }

            // Duration and the end log are set here for normal completion, cancellation and the
            // outer catch alike.
            result.Duration = DateTime.Now - startTime;
            LogSyncEnd($"SATIŞLAR ({selectedDate:dd.MM.yyyy})", result);
            return result;
        }

        /// <summary>
        /// Transfers one sale as its own MikroERP document. It returns false without calling
        /// MikroERP when the store has no active mapping or any payment type lacks one. It returns
        /// true only after the data service reports success, and throws when the service reports
        /// failure.
        /// </summary>
        private async Task<bool> TransferSaleToMikroERPAsync(
            Pos312Sale sale,
            MikroERPDataService mikroService,
            List<PaymentMapping> paymentMappings,
            List<StoreMapping> storeMappings,
            CancellationToken cancellationToken)
        {
            AppendDebug($"  ► Fiş {sale.ReceiptNo} aktarılıyor...");
            AppendDebug($"    • Sale ID: {sale.id}");
            AppendDebug($"    • Status: {sale.status}");
            AppendDebug($"    • Type: {sale.type}");
            AppendDebug($"    • Toplam Satır: {sale.sales.Count}");
            AppendDebug($"    • Aktif Satır: {sale.sales.Count(s => s.status)}");

            // StoreId'den mağaza mapping'ini bul
            var storeMapping = storeMappings.FirstOrDefault(s => s.Pos312StoreId == sale.storeId && s.Aktif);
            // This is the same store lookup as in grouped mode, repeated for each sale.
            if (storeMapping == null)
            {
                AppendDebug($"    ✗ StoreId {sale.storeId} için eşleştirme bulunamadı!");
                return false;
            }

            // Ödeme kontrolü - Satışlarda ödeme olmalı
            var odemeToplamı = sale.payments?.Sum(p => p.amount) ?? 0;
            // odemeToplamı is only displayed here; it is not compared with NetAmount.
            AppendDebug($"    • Tutar: {sale.NetAmount:N2} TL");
            AppendDebug($"    • Kalemler: {sale.sales.Count}");
            AppendDebug($"    • Ödemeler: {odemeToplamı:N2} TL");
            AppendDebug($"    • Depo: {storeMapping.DepoAdi} ({storeMapping.MikroDepoNo})");
            // A type of 3 selects IadeEvrakSeri and every other type selects SatisEvrakSeri; this
            // line only logs the choice.
            AppendDebug($"    • Seri: {(sale.type == 3 ? storeMapping.IadeEvrakSeri : storeMapping.SatisEvrakSeri)}");

            // Ödeme type'ları detaylı kontrol et
            foreach (var payment in sale.payments)
            {
                // Every payment is checked, including those whose status is false, and one
                // unmapped payment type fails the whole sale before any data is written.
                var mapping = paymentMappings.FirstOrDefault(p => p.Pos312PaymentId == payment.PaymentTypeId && p.Aktif);
                if (mapping == null)
                {
                    AppendDebug($"    ✗ Ödeme tipi {payment.PaymentTypeName} (PaymentId={payment.PaymentTypeId}) eşleştirilemedi!");
                    AppendDebug($"      → Config'de Pos312PaymentId={payment.PaymentTypeId} ile eşleşen aktif mapping yok!");
                    return false;
                }
                AppendDebug($"    • Ödeme: {payment.PaymentTypeName} (ID:{payment.PaymentTypeId}) → {mapping.MikroPaymentType} ({payment.amount:N2} TL)");
            }

            // MikroERP'e aktar (thread-safe)
            await Task.Run(() =>
            {
                // Sale ve Sales entity'lerini aktar
                var success = mikroService.TransferSaleToMikroERP(
                    sale,
                    storeMapping,
                    paymentMappings,
                    out string errorMessage);

                // The token only guards the start of the task; once running, the transfer call
                // takes no token and completes on its own.
                if (!success)
                {
                    AppendDebug($"    ✗ MikroERP aktarım hatası: {errorMessage}");
                    // The exception leaves the task and is rethrown at the await, so the caller's
                    // general catch counts the sale as an error.
                    throw new Exception(errorMessage);
                }
            }, cancellationToken);

            // Reached only when the data service returned success.
            AppendDebug($"    ✓ Fiş {sale.ReceiptNo} başarıyla aktarıldı");
            return true;
        }
    }
}
