/*
 * Pulls stock cards changed since the stored stock checkpoint from the MikroERP database and
 * pushes them to the Syveza SetStocks API, covering only stocks that appear in sales price list 1.
 * SyncAsync first counts the matching rows. It then reads pages of up to 3000 rows ordered by
 * update date and code, each page resuming after the last date and code already seen. For every
 * page it loads that page's barcodes and prices and turns each row into an anonymous object
 * through PrepareStockCard; rows whose tax pointer has no mapped department are counted as errors
 * and skipped. The prepared objects are serialized and sent in batches of 100 with a one-second
 * pause between batches, and Config.Sync.LastStockSync is saved after each accepted batch as long
 * as no earlier batch in the run was rejected.
 */
using System;
using System.Collections.Generic;
using System.Data;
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
    /// Syveza-MikroERP STOK KARTI Senkronizasyonu (MSSQL)
    /// Syveza SetStocks API'ye batch batch gönderim
    /// </summary>
    public class StockSyncService : BaseSyncService
    {
        /// <summary>
        /// Number of prepared stock objects per SetStocks request; 250 prepared stocks give
        /// ceil(250/100) = 3 requests of 100, 100 and 50.
        /// </summary>
        private const int BATCH_SIZE = 100; // Efor önlemek için 100 stok

        /// <summary>
        /// All callbacks and the parent form are forwarded unchanged to BaseSyncService; the two
        /// progress callbacks are optional.
        /// </summary>
        public StockSyncService(AppConfig config,
            Action<string> appendDebug, Action<string> updateProgress,
            Form parentForm, Action<int, int> updateMainProgress = null,
            Action<int, int> updateDetailProgress = null)
            : base(config, appendDebug, updateProgress, parentForm, updateMainProgress, updateDetailProgress)
        {
        }

        /// <summary>
        /// Mikro v16/v17 Stok Kartı Query
        /// </summary>
        public string MikroStokKartQuery(bool isCount, DateTime? lastSync, string lastKod = null)
        {
            // Builds either the count query or one page query for stock cards that have a row in
            // sales price list 1; the date is embedded as text with millisecond precision, and
            // lastKod has its single quotes doubled before being embedded.
            string query = "";

            // The count query filters only on sto_lastup_date > lastSync and ignores lastKod, so
            // it counts every changed row from the checkpoint, and with a null lastSync it counts
            // all stocks in price list 1.
            if (isCount)
            {
                query = @"
                        SELECT COUNT(*) AS TotalCount
                        FROM STOKLAR WITH (NOLOCK)
                        WHERE sto_kod IN (
                            SELECT sfiyat_stokkod FROM STOK_SATIS_FIYAT_LISTELERI WITH (NOLOCK) 
                            WHERE sfiyat_listesirano = 1
                        )
                        " + (lastSync.HasValue ? $"AND sto_lastup_date > '{lastSync.Value:yyyy-MM-ddTHH:mm:ss.fff}'" : "") + @"
                        ";
            }
            else
            {
                // Page query of at most 3000 rows in ascending (sto_lastup_date, sto_kod) order.
                // With lastKod set it continues after that composite key: for last date D and code
                // K it returns rows with a later date, or date D and a code after K, so stocks
                // sharing one timestamp across a page boundary are picked up on the next page.
                // Without lastKod only strictly later dates are returned.
                query = @"
                        SELECT TOP 3000
                            sto_kod AS Kod,
                            sto_isim AS Ad,
                            CASE WHEN sto_kisa_ismi <> '' THEN sto_kisa_ismi 
                                 ELSE SUBSTRING(sto_isim, 1, 20) END AS KisaAd,
                            sto_birim1_ad AS Birim,
                            sto_perakende_vergi AS VergiPntr,
                            dbo.fn_VergiYuzde(sto_perakende_vergi) AS KdvOrani,
                            sto_lastup_date AS GuncellenmeTarihi,
                            sto_reyon_kodu AS ReyonKodu,
                            sto_anagrup_kod AS AnaGrupKodu,
                            sto_marka_kodu AS MarkaKodu
                        FROM STOKLAR WITH (NOLOCK)
                        WHERE sto_kod IN (
                            SELECT sfiyat_stokkod FROM STOK_SATIS_FIYAT_LISTELERI WITH (NOLOCK) 
                            WHERE sfiyat_listesirano = 1
                        )
                        " + (lastSync.HasValue ? $"AND (sto_lastup_date > '{lastSync.Value:yyyy-MM-ddTHH:mm:ss.fff}'" +
                            (lastKod != null ? $" OR (sto_lastup_date = '{lastSync.Value:yyyy-MM-ddTHH:mm:ss.fff}' AND sto_kod > '{lastKod.Replace("'", "''")}')" : "") + ")" : "") + @"
                        ORDER BY sto_lastup_date ASC, sto_kod ASC";
            }

            return query;
        }

        #region ANA SENKRONIZASYON METODU

        /// <summary>
        /// Runs one full stock sync and returns counts, duration and cancel state in a SyncResult.
        /// All pages are read and prepared before any request is sent, so every prepared stock of
        /// the run is held in memory at once. The early returns for missing mappings, an empty
        /// count or cancellation while reading skip LogSyncEnd and leave the saved checkpoint
        /// unchanged.
        /// </summary>
        public override async Task<SyncResult> SyncAsync(CancellationToken cancellationToken)
        {
            // Null when no stock checkpoint exists yet; it is passed as is to the count query but
            // replaced by the floor date for page queries.
            var lastSync = Config.Sync?.LastStockSync;
            var startTime = DateTime.Now;
            // dateLastTimeStamp and lastKod form the paging cursor and move forward as rows are
            // read; currentLastUpdate, declared next, only moves when a batch is accepted and is
            // the value written back as the checkpoint.
            var dateLastTimeStamp = lastSync ?? new DateTime(1899, 12, 30);
            string lastKod = null; // sayfa sonu: aynı tarihli stoklar sto_kod ile sürer

            // initialize lastUpdate for tracking, but don't reassign dateLastTimeStamp
            DateTime currentLastUpdate = lastSync ?? new DateTime(1899, 12, 30);

            var result = new SyncResult();

            LogSyncStart("STOK KARTLARI", lastSync);

            // MSSQL bağlantıları
            using (var mikroService = new MikroERPDataService(Config.MikroERP))
            {
                // 1. Departman eşleştirmeleri config'ten al
                AppendDebug("► Departman eşleştirmeleri config'ten yükleniyor...");
                // The mapping list links an ERP tax pointer (MikroVergiPntr) to a target
                // department; stocks get their department only through it.
                var departmentMappings = Config.Mapping?.DepartmentMappings;

                // Without any mapping no stock could be sent, so the run stops with one error and
                // a modal warning before any database or API work.
                if (departmentMappings == null || departmentMappings.Count == 0)
                {
                    AppendDebug("✗ HATA: Departman eşleştirmeleri yapılmamış!");
                    AppendDebug("  Lütfen önce 'Ayarlar → Eşitleme Parametreleri → Departmanlar' sekmesinden");
                    AppendDebug("  Syveza departmanlarını getirip MikroERP vergi tanımları ile eşleştirin.");

                    result.Duration = DateTime.Now - startTime;
                    result.ErrorCount = 1;

                    MessageBox.Show(
                        "Departman eşleştirmeleri yapılmamış!\n\n" +
                        "Lütfen önce 'Ayarlar → Eşitleme Parametreleri → Departmanlar' sekmesinden\n" +
                        "Syveza departmanlarını getirip MikroERP vergi tanımları ile eşleştirin.",
                        "Uyarı",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    return result;
                }

                var configMappings = departmentMappings.Count(d => d.IsMapped);
                AppendDebug($"✓ {departmentMappings.Count} departman tanımı bulundu ({configMappings} eşleştirilmiş)");

                // Eşleşmemiş departmanları uyar
                var unmapped = departmentMappings.Where(d => !d.IsMapped).ToList();
                // Only the first five unmapped entries are listed, followed by a count of the
                // rest; with 8 unmapped this gives five lines plus one line reporting the
                // remaining 3.
                if (unmapped.Count > 0)
                {
                    AppendDebug($"⚠ UYARI: {unmapped.Count} departman eşleşmemiş:");
                    foreach (var dept in unmapped.Take(5))
                    {
                        AppendDebug($"  • Dept {dept.Pos312DepartmentId} - {dept.Pos312DepartmentName} (KDV %{dept.Pos312TaxValue})");
                    }

                    if (unmapped.Count > 5)
                    {
                        AppendDebug($"  ... ve {unmapped.Count - 5} tane daha");
                    }

                    AppendDebug("  Bu departmanlara ait stoklar aktarılamayacak!");
                }

                // 2. Syveza'ye login ol
                using (var syveza = await LoginPos312Async())
                {
                    // 3. Mikro'dan stok kartlarını çek (TÜM DEPO FİYATLARI İLE)
                    AppendDebug($"► Mikro {Config.MikroERP.Version}'den stok kartlar getiriliyor...");

                    // The count is computed once up front and fixes the number of pages read
                    // below, even if rows change while paging.
                    string queryForCount = MikroStokKartQuery(true, lastSync);

                    // Önce toplam kayıt sayısını çek
                    int totalCount = mikroService.ExecuteScalarQuery(queryForCount);
                    // Nothing changed since the checkpoint: the run ends with zero counts and the
                    // checkpoint is not touched.
                    if (totalCount == 0)
                    {
                        AppendDebug("ℹ Yeni güncellenmiş stok kartı bulunamadı");
                        result.Duration = DateTime.Now - startTime;
                        return result;
                    }

                    // Sayfa başına 3000 kayıt 
                    int totalBatches = (int)Math.Ceiling((double)totalCount / 3000);

                    // The page count uses the same 3000 as the TOP clause; 7500 changed rows give
                    // ceil(7500/3000) = 3 pages.
                    AppendDebug($"✓ Toplam Kayit: {totalCount}, Toplam Sayfa: {totalBatches}");

                    AppendDebug("► Stok kartları hazırlanıyor...");

                    // 4. Syveza formatına dönüştür - BATCH BATCH İŞLE
                    var allPreparedStocks = new List<object>();
                    // allPreparedStocks collects objects from every page in read order, which is
                    // ascending update date, so the last item of any send batch carries that
                    // batch's latest UpdateDate.
                    int stockBatchIndex = 0;

                    // The loop stops on the page count alone, not on an empty or short page.
                    while (stockBatchIndex < totalBatches)
                    {
                        stockBatchIndex++;
                        AppendDebug($"--- Sayfa {stockBatchIndex}/{totalBatches} ---");

                        // Each page starts from the cursor left by the previous page's last row;
                        // the first page uses the stored checkpoint, or the floor date, with no
                        // code.
                        string query = MikroStokKartQuery(false, dateLastTimeStamp, lastKod);
                        var stockCards = mikroService.ExecuteQuery(query);

                        // 4a. Bu batch için barkodları çek
                        AppendDebug($"► Barkodlar getiriliyor...");
                        // Loads barcodes only for this page's stock codes. Multiplier is the
                        // conversion factor of the unit the barcode refers to: unit pointer 0 or 1
                        // uses sto_birim1_katsayi, 2 to 4 use the matching factor, and any other
                        // pointer gives 1.
                        string barcodeQuery = @"
                        SELECT 
                            bar_kodu AS Barkod,
                            bar_stokkodu AS StokKodu,
                            B.bar_birimpntr AS BirimPointer,
                            bar_icerigi AS Icerik,
                            CASE 
                                WHEN B.bar_birimpntr = 1 OR B.bar_birimpntr = 0 THEN S.sto_birim1_katsayi 
                                WHEN B.bar_birimpntr = 2 THEN S.sto_birim2_katsayi 
                                WHEN B.bar_birimpntr = 3 THEN S.sto_birim3_katsayi 
                                WHEN B.bar_birimpntr = 4 THEN S.sto_birim4_katsayi 
                                ELSE 1 
                            END AS Multiplier
                        FROM BARKOD_TANIMLARI B WITH (NOLOCK)
                        INNER JOIN STOKLAR S ON S.sto_kod = B.bar_stokkodu
                        WHERE B.bar_stokkodu IN ('" + string.Join("','", stockCards.AsEnumerable().Select(r => r["Kod"].ToString().Replace("'", "''"))) + "')";

                        var barcodes = mikroService.ExecuteQuery(barcodeQuery);
                        AppendDebug($"✓ {barcodes.Rows.Count} barkod bulundu");

                        // 4b. Bu batch için fiyatları çek
                        AppendDebug($"► Fiyatlar getiriliyor...");
                        // Loads prices for this page's stocks from list 1 and every list numbered
                        // 100 or above. Store numbers above 100 are shifted by 900, so store 101
                        // becomes StoreId 1001 while store 5 stays 5.
                        string priceQuery = @"
                        SELECT 
                            sfiyat_stokkod AS StokKodu,
                            sfiyat_listesirano AS Ordr,
                            CASE WHEN sfiyat_deposirano > 100 THEN sfiyat_deposirano + 900 
                                 ELSE sfiyat_deposirano END AS StoreId,
                            sfiyat_fiyati AS Fiyat
                        FROM STOK_SATIS_FIYAT_LISTELERI F WITH (NOLOCK)
                        WHERE (sfiyat_listesirano = 1 OR sfiyat_listesirano >= 100)
                            AND sfiyat_stokkod IN ('" + string.Join("','", stockCards.AsEnumerable().Select(r => r["Kod"].ToString().Replace("'", "''"))) + "')";

                        var prices = mikroService.ExecuteQuery(priceQuery);
                        AppendDebug($"✓ {prices.Rows.Count} fiyat bulundu");

                        // 4c. Bu batch'teki stokları hazırla
                        foreach (DataRow stockRow in stockCards.Rows)
                        {
                            // İptal kontrolü
                            if (cancellationToken.IsCancellationRequested)
                            {
                                AppendDebug("⏹ Kullanıcı tarafından durduruldu!");
                                result.IsCancelled = true;
                                // break leaves only the row loop; the IsCancelled check after the
                                // loop also leaves the page loop.
                                break;
                            }

                            try
                            {
                                // A null or non-convertible tax pointer, rate or date throws here
                                // and lands in the catch, counting the row as one error.
                                var stokKod = stockRow["Kod"].ToString();
                                var vergiPntr = Convert.ToInt32(stockRow["VergiPntr"]);
                                var kdvOrani = Convert.ToDecimal(stockRow["KdvOrani"]);
                                var guncellenme = Convert.ToDateTime(stockRow["GuncellenmeTarihi"]);

                                // updatePos312StockCards select statement için lastUpdate belirle
                                if (guncellenme >= dateLastTimeStamp)
                                {
                                    // Rows arrive in ascending date and code order, so the cursor
                                    // ends on the page's last row. It advances before the
                                    // department check, so rows skipped for a missing mapping are
                                    // not read again on later pages.
                                    dateLastTimeStamp = guncellenme;
                                    lastKod = stokKod;
                                }

                                // The first mapping with the same tax pointer wins; if pointers
                                // are duplicated, later entries are never used.
                                var departmentMap = departmentMappings.FirstOrDefault(d =>
                                    d.MikroVergiPntr.HasValue && d.MikroVergiPntr.Value == vergiPntr);

                                // A mapping that is found but not marked IsMapped is treated the
                                // same as no mapping.
                                if (departmentMap == null || !departmentMap.IsMapped)
                                {
                                    result.ErrorCount++;
                                    AppendDebug($"  ✗ {stokKod} - VergiPntr={vergiPntr} (KDV %{kdvOrani}) için departman eşleşmesi bulunamadı!");
                                    continue;
                                }

                                var departmentId = departmentMap.Pos312DepartmentId;

                                // PrepareStockCard narrows the page-wide barcode and price tables
                                // down to this stock code.
                                var preparedStock = PrepareStockCard(stockRow, departmentId, barcodes, prices, mikroService);
                                // Only prepared stocks reach the send step. The LastUpdateDate
                                // kept just below is used only at the end, to require that at
                                // least one stock was prepared before saving the checkpoint.
                                allPreparedStocks.Add(preparedStock);

                                // LAST UPDATE TRACKING (MIN MAX)
                                if (guncellenme > (result.LastUpdateDate ?? DateTime.MinValue))
                                    result.LastUpdateDate = guncellenme;

                            }
                            catch (Exception stockEx)
                            {
                                // An exception affects only this row; the loop continues with the
                                // next row.
                                result.ErrorCount++;
                                var stokKodu = stockRow["Kod"]?.ToString() ?? "?";
                                AppendDebug($"  ✗ {stokKodu} - Hazırlama hatası: {stockEx.Message}");
                                Logger.Error($"Stok hazırlama hatası: {stokKodu}", stockEx);
                            }
                        }

                        if (result.IsCancelled)
                            break;
                    }

                    // Cancelling while reading returns before any request, so nothing is sent and
                    // no checkpoint is saved.
                    if (result.IsCancelled)
                    {
                        result.Duration = DateTime.Now - startTime;
                        return result;
                    }

                    // Config yoksa oluştur
                    if (Config.Sync == null)
                        Config.Sync = new SyncConfig();

                    // Config.Sync is created above when missing because accepted batches write
                    // their checkpoint into it.
                    AppendDebug($"✓ {allPreparedStocks.Count} stok kart hazırlandı");

                    // 5. Batch batch gönder
                    var batches = (int)Math.Ceiling((double)allPreparedStocks.Count / BATCH_SIZE);

                    // With no prepared stocks, batches is 0, the send loop does not run, and the
                    // final save is skipped because SuccessCount stays 0.
                    AppendDebug($"► {batches} batch halinde Syveza'ye aktarılıyor (Her batch {BATCH_SIZE} stok)...");

                    for (int i = 0; i < batches; i++)
                    {
                        // İptal kontrolü
                        if (cancellationToken.IsCancellationRequested)
                        {
                            AppendDebug("⏹ Kullanıcı tarafından durduruldu!");
                            result.IsCancelled = true;
                            break;
                        }

                        // Batch i takes items i*100 to i*100+99; with 250 items, batch i = 2 gets
                        // the last 50.
                        var batchStocks = allPreparedStocks.Skip(i * BATCH_SIZE).Take(BATCH_SIZE).ToList();

                        if (batchStocks.Count > 0)
                        {
                            AppendDebug("");
                        }

                        AppendDebug($"📦 BATCH {i + 1}/{batches} ({batchStocks.Count} stok)");

                        // Dynamic serialization
                        var requestJson = SimpleJson.Serialize(batchStocks);

                        // İlk stoku göster (debug) - Code ve Name property'lerini al
                        if (i == 0 || i == batches - 1)
                        {
                            // Only the first and last batch log sample stocks; Code and Name are
                            // read by reflection because the items are anonymous objects.
                            AppendDebug($"📤 İlk {Math.Min(2, batchStocks.Count)} stok:");
                            foreach (var stokItem in batchStocks.Take(2))
                            {
                                var stokType = stokItem.GetType();

                                var code = stokType.GetProperty("Code")?.GetValue(stokItem)?.ToString() ?? "?";
                                var name = stokType.GetProperty("Name")?.GetValue(stokItem)?.ToString() ?? "?";

                                AppendDebug($"  • {code} - {name}");
                            }
                        }


                        AppendDebug("");
                        AppendDebug($"📤 REQUEST JSON ({requestJson.Length} karakter):");
                        // The log shows at most the first 2000 characters of the request body; the
                        // full string is still sent.
                        if (requestJson.Length > 2000)
                        {
                            AppendDebug(requestJson.Substring(0, 2000) + "...");
                            AppendDebug($"  ... (toplam {requestJson.Length} karakter, ilk 2000 karakter gösteriliyor)");
                        }
                        else
                        {
                            AppendDebug(requestJson);
                        }

                        // The whole batch goes out as one JSON request and is counted as wholly
                        // accepted or wholly rejected below.
                        var response = await syveza.SetStocksAsync(requestJson);

                        AppendDebug("");
                        AppendDebug("📥 RESPONSE:");
                        AppendDebug($"  Success: {response.Success}");
                        AppendDebug($"  Message: {response.Message}");
                        if (response?.Data != null)
                        {
                            AppendDebug($"  Data: {response.Data}");
                        }

                        // On rejection, every public property of the batch's first stock is
                        // written to the debug log to help trace the rejected payload.
                        if (!response.Success)
                        {
                            AppendDebug("");
                            AppendDebug("❌ HATA DETAYI:");
                            AppendDebug($"  HTTP Status: {response.Message}");

                            // İlk stoku tüm detaylarıyla göster
                            if (batchStocks.Count > 0)
                            {
                                AppendDebug("");
                                AppendDebug("📋 İlk Stok Detayı:");
                                var firstStock = batchStocks[0];

                                var stockType = firstStock.GetType();

                                // Tüm property'leri listele
                                var properties = stockType.GetProperties();

                                foreach (var prop in properties)
                                {
                                    try
                                    {
                                        var value = prop.GetValue(firstStock);

                                        // List/Array objelerini tek satırda göster
                                        if (value is System.Collections.IEnumerable collection && !(value is string))
                                        {
                                            // Collections other than strings print at most their
                                            // first two items serialized, then a count of the
                                            // rest, and an empty one prints []; five barcodes give
                                            // two lines plus one line reporting the remaining 3.
                                            int itemCount = 0;
                                            foreach (var item in collection)
                                            {
                                                itemCount++;
                                                if (itemCount <= 2)
                                                {
                                                    AppendDebug($"    {prop.Name}[{itemCount - 1}]: {SimpleJson.Serialize(item)}");
                                                }
                                            }
                                            if (itemCount > 2)
                                            {
                                                AppendDebug($"    {prop.Name}: ... ve {itemCount - 2} tane daha");
                                            }
                                            else if (itemCount == 0)
                                            {
                                                AppendDebug($"    {prop.Name}: []");
                                            }
                                        }
                                        else
                                        {
                                            AppendDebug($"    {prop.Name}: {value}");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A property whose getter throws is logged with the
                                        // exception message instead of stopping the dump.
                                        AppendDebug($"    {prop.Name}: [Okunamadı: {ex.Message}]");
                                    }
                                }
                            }
                        }

                        if (response.Success)
                        {
                            result.SuccessCount += batchStocks.Count;
                            result.TotalProcessed += batchStocks.Count;
                            AppendDebug($"  ✓ Batch {i + 1} başarılı ({batchStocks.Count} stok)");

                            // Checkpoint: yalnızca bu batch ve öncekilerin hepsi kabul edildiyse ilerler,
                            // reddedilen batch'teki stoklar sonraki aktarımda yeniden gönderilir
                            var lastStock = batchStocks[batchStocks.Count - 1];
                            // UpdateDate is read by reflection from the batch's last item, which
                            // has the batch's latest date; if the property is missing the value is
                            // DateTime.MinValue, which never advances the checkpoint.
                            var lastUpdate = (DateTime)(lastStock.GetType().GetProperty("UpdateDate")?.GetValue(lastStock) ?? DateTime.MinValue);

                            // SuccessCount equals TotalProcessed only while every batch so far was
                            // accepted. After the first rejected batch, no later batch moves the
                            // checkpoint, so the next run resumes before the rejected stocks.
                            if (lastUpdate > currentLastUpdate && result.SuccessCount == result.TotalProcessed)
                            {
                                currentLastUpdate = lastUpdate;

                                // Save checkpoint immediately so UI/record reflects progress
                                Config.Sync.LastStockSync = currentLastUpdate;
                                // Saving after each accepted batch keeps that progress even if the
                                // run later stops through an exception or cancellation.
                                ConfigManager.Save();
                            }
                        }
                        else
                        {
                            // A rejected batch counts all its stocks as errors, on top of any rows
                            // already counted as errors while reading.
                            result.ErrorCount += batchStocks.Count;
                            result.TotalProcessed += batchStocks.Count;
                            AppendDebug($"  ✗ Batch {i + 1} başarısız: {response.Message}");
                        }

                        // Progress is measured against the prepared stock count, not the database
                        // count.
                        SafeUpdateProgress($"Batch {i + 1}/{batches} | {result.TotalProcessed}/{allPreparedStocks.Count} ({result.SuccessCount} başarılı)");

                        // Rate limiting
                        if (i < batches - 1)
                        {
                            AppendDebug("  ⏱ Rate limiting: 1 saniye bekleniyor...");
                            // There is no wait after the last batch. Because the token is passed,
                            // cancelling during the wait ends the method with an
                            // OperationCanceledException from Task.Delay instead of setting
                            // IsCancelled.
                            await Task.Delay(1000, cancellationToken);
                        }
                    }
                }
            }

            // The final save below runs only when the run was not cancelled, at least one batch
            // was accepted and at least one stock was prepared.
            result.Duration = DateTime.Now - startTime;

            // 10. Son senkronizasyon tarihini kaydet
            if (!result.IsCancelled && result.SuccessCount > 0 && result.LastUpdateDate.HasValue)
            {
                if (Config.Sync == null)
                    Config.Sync = new SyncConfig();

                // currentLastUpdate already holds the last checkpoint saved per batch, so this
                // repeats it together with status and message; if no batch could move it, the
                // value read at start is written, or the floor date when none existed.
                Config.Sync.LastStockSync = currentLastUpdate;
                Config.Sync.LastSyncStatus = "Başarılı";
                Config.Sync.LastSyncMessage = $"{result.SuccessCount} stok kart aktarıldı ({result.ErrorCount} hata)";
                Helpers.ConfigManager.Save();

                AppendDebug($"✓ Son senkronizasyon tarihi güncellendi: {currentLastUpdate:yyyy-MM-dd HH:mm:ss}");
            }

            // Reached on normal completion and on cancellation during sending, but not on the
            // early returns above.
            LogSyncEnd("STOK KARTLARI", result);

            return result;
        }

        #endregion

        #region STOK KARTI HAZIRLAMA

        /// <summary>
        /// Stok kartını Syveza formatına dönüştürür (JSON serialization için anonim tip)
        /// </summary>
        private object PrepareStockCard(
            DataRow stockRow,
            int departmentId,
            DataTable barcodes,
            DataTable prices,
            MikroERPDataService mikroService)
        {
            // Converts one stock row into the anonymous object sent to the API. SyncAsync reads
            // its UpdateDate, Code and Name properties by reflection, so renaming them breaks
            // checkpointing and logging without a compile error. Prices keep every price row for
            // this code, ordered by list number; each is marked inactive, carries the same value
            // as price and priceOld, and is valid from now to twelve years ahead.
            var stokKod = stockRow["Kod"].ToString();
            var ad = stockRow["Ad"].ToString();
            var kisaAd = stockRow["KisaAd"].ToString();
            var guncellenme = Convert.ToDateTime(stockRow["GuncellenmeTarihi"]);

            // Stok türü/Skala ayarları
            int unitType = 1;
            // unitType and isScale are captured by the barcode lambda, which ToList runs before
            // the object is built. The last barcode with Icerik of 1 or more decides them: above 1
            // gives unit type 1, exactly 1 gives unit type 2, and both mark the stock as a scale
            // item. Without such a barcode the stock stays unit type 1 and not a scale item.
            bool isScale = false; // Terazilik mi?

            // 🔥 Barkodları çek - Ana birim + Alt birimler
            // Alt birim barkodları PLU olarak hesap yapılır.
            var pluList = barcodes.AsEnumerable()
                .Where(b => b["StokKodu"].ToString() == stokKod)
                .Select(barcodeRow =>
                {
                    var barkodMultiplier = Convert.ToDecimal(barcodeRow["Multiplier"]);
                    // A zero or negative factor from the database becomes 1, so a PLU multiplier
                    // is never zero.
                    if (barkodMultiplier <= 0)
                        barkodMultiplier = 1;
                    var barkodIcerik = Convert.ToInt32(barcodeRow["Icerik"]);
                    
                    if (barkodIcerik > 1)
                    {
                        unitType = 1;
                        isScale = true;
                    }
                    else if(barkodIcerik == 1)
                    {
                        unitType = 2;
                        isScale = true;
                    }

                    // Each barcode becomes one PLU entry carrying the stock code and the unit
                    // factor.
                    return new
                    {
                        Plu = barcodeRow["Barkod"].ToString(),
                        Code = stokKod,
                        Multiplier = barkodMultiplier
                    };
                })
                .ToList();

            // 🔥 Fiyatları çek - Tüm depo fiyatları (Ordr >= 1)
            var storePrices = prices.AsEnumerable()
                .Where(p => p["StokKodu"].ToString() == stokKod)
                .Select(p => new
                {
                    code = stokKod,
                    active = false,
                    ordr = Convert.ToInt32(p["Ordr"]),
                    storeId = Convert.ToInt32(p["StoreId"]),
                    validDate = DateTime.Now,
                    validEndDate = DateTime.Now.AddYears(12),
                    price = Convert.ToDecimal(p["Fiyat"]),
                    priceOld = Convert.ToDecimal(p["Fiyat"]),
                    priceChange = false
                })
                .OrderBy(p => p.ordr)
                .ToList();

            // Anagrup → Stok Grubu
            int stockGroupId = 1; // Varsayılan
            // A numeric, positive main group code is used directly as stockGroupId; empty, DBNull,
            // non-numeric or non-positive codes fall back to 1.
            if (!string.IsNullOrEmpty(stockRow["AnaGrupKodu"]?.ToString()))
            {
                if (int.TryParse(stockRow["AnaGrupKodu"].ToString(), out int anaGrupKodu))
                {
                    // Direct mapping (Mikro'da anagrup = Syveza'de stock group ID)
                    if (anaGrupKodu > 0)
                        stockGroupId = anaGrupKodu;
                }
            }

            // Reyon → Menü Kategorisi
            int menuCategoryId = 1; // Varsayılan
            // The same rule applies to the aisle code as menuCategoryId: "12" gives 12, while "A1"
            // or "0" gives 1.
            if (!string.IsNullOrEmpty(stockRow["ReyonKodu"]?.ToString()))
            {
                if (int.TryParse(stockRow["ReyonKodu"].ToString(), out int reyonKodu))
                {
                    // Direct mapping (Mikro'da reyon = Syveza'de menu category ID)
                    if (reyonKodu > 0)
                        menuCategoryId = reyonKodu;
                }
            }

            // Üretici (Marka)
            string producer = "TANIMSIZ";
            // The brand code is sent as text without parsing; when it is empty, the placeholder
            // TANIMSIZ is used.
            if (!string.IsNullOrEmpty(stockRow["MarkaKodu"]?.ToString()))
            {
                producer = stockRow["MarkaKodu"].ToString();
            }

            // Anonymous object with all required properties
            return new
            {
                UpdateDate = guncellenme,
                Code = stokKod,
                Name = ad,
                ShortName = kisaAd,
                UnitType = unitType,
                Active = true,
                IsScale = isScale,
                TareValue = 0,
                IsTobacco = false,
                HasOrderDescription = false,
                HasRemoteUpdate = false,
                HasFreeChoice = 0,
                StockColor = 0,
                Layout = "00:00:00",
                ExpiredByOrderTime = 0,
                ExpiredByOrderTimeMinute = 0,
                ExpiredByOrderTimeActive = true,
                Producer = producer,
                Barcode = "",
                BarcodeMultiplier = (string)null,
                LanguageTag = "TR",
                Image = "",
                Image64 = "",
                Description = "",
                DescriptionEng = "",
                DescriptionTur = "",
                HappyHours = "2000-01-01T00:00:00",
                LastModifiedUser = "",
                SpecialFlag = (bool?)null,
                Plus = pluList,
                Departments = new[] { new { departmentId = departmentId, code = stokKod, isMain = 1 } },
                Menus = new[] { new { stockGroupId = stockGroupId, code = stokKod } },
                Prices = storePrices,
                MenuCategories = new[] { new { menuCategoryId = menuCategoryId, code = stokKod } },
                HappyHour = (object)null,
                ModifierGroupCodes = (object)null,
                StockPoint = (bool?)null,
                Note = (string)null,
                Weight = (decimal?)null,
                ExpirationDate = (DateTime?)null,
                ConsumptionDate = (DateTime?)null
            };
        }

        #endregion
    }
}
