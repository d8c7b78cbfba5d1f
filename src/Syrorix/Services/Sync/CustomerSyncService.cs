/*
 * Copies customer account records changed since the last recorded sync from the MikroERP database
 * into Syveza, one record at a time. SyncAsync reads the watermark from Config.Sync.LastCariSync
 * and queries changed rows oldest first. It logs in to Syveza once, then for each row builds a
 * Pos312Customer with a phone, a fixed group and addresses fetched for that customer, and sends it
 * with AddCustomerAsync. Failures on a row are counted and logged without stopping the loop.
 * Afterwards the newest safe change date is written back to the configuration and saved, so the
 * next run starts from there.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syrorix.Models.Configuration;
using Syrorix.Models.Syveza;

namespace Syrorix.Services.Sync
{
    /// <summary>
    /// Cari kartları MikroERP'den Syveza'ye aktaran servis
    /// </summary>
    public class CustomerSyncService : BaseSyncService
    {
        /// <summary>
        /// Passes the configuration, callbacks and form to BaseSyncService unchanged; the two
        /// progress callbacks are optional and default to null.
        /// </summary>
        public CustomerSyncService(
            AppConfig config,
            Action<string> appendDebug,
            Action<string> updateProgress,
            Form parentForm,
            Action<int, int> updateMainProgress = null,
            Action<int, int> updateDetailProgress = null)
            : base(config, appendDebug, updateProgress, parentForm, updateMainProgress, updateDetailProgress)
        {
        }

        public override async Task<SyncResult> SyncAsync(CancellationToken cancellationToken)
        {
            // A null watermark, whether from a missing Sync section or no earlier run, drops the
            // date filter below, so that run loads every customer with a non-null GUID.
            var lastSync = Config.Sync?.LastCariSync;
            var startTime = DateTime.Now;
            var result = new SyncResult();

            LogSyncStart("CARI KARTLARI", lastSync);

            AppendDebug("MikroERP'den cari kartlar getiriliyor...");

            using (var mikroService = new MikroERPDataService(Config.MikroERP))
            {
                // The filter is strictly greater than the watermark, so a row whose change date
                // equals the saved value is not fetched again. Ascending order lets the watermark
                // advance in processing order.
                var query = $@"
                    SELECT
                        cari_Guid AS Id,
                        cari_kod AS Kod,
                        cari_unvan1 AS Unvan,
                        cari_vdaire_adi AS VergiDairesi,
                        cari_vdaire_no AS VergiNo,
                        cari_CepTel AS CepTel,
                        cari_efatura_fl AS EFatura,
                        cari_eirsaliye_fl AS EIrsaliye,
                        cari_satis_fk AS SatisFiyatKodu,
                        cari_lastup_date AS GuncellenmeTarihi
                    FROM CARI_HESAPLAR WITH (NOLOCK)
                    WHERE cari_Guid IS NOT NULL
                      {(lastSync.HasValue ? $"AND cari_lastup_date > '{lastSync.Value:yyyy-MM-ddTHH:mm:ss.fff}'" : "")}
                    ORDER BY cari_lastup_date ASC";

                var customers = mikroService.ExecuteQuery(query);

                // With no rows, this returns zero counts with only Duration set. It leaves the
                // configuration untouched and does not call LogSyncEnd.
                if (customers == null || customers.Rows.Count == 0)
                {
                    AppendDebug("Yeni güncellenmiş cari kart bulunamadı");
                    result.Duration = DateTime.Now - startTime;
                    return result;
                }

                AppendDebug($"{customers.Rows.Count} cari kart bulundu");

                // Syveza Login
                using (var pos312Client = await LoginPos312Async())
                {
                    AppendDebug($"Cari kartlar Syveza'ye aktarılıyor...");

                    // The same MikroERP service instance and Syveza client serve every row, and
                    // the address query for each customer runs on that service inside this loop.
                    foreach (DataRow row in customers.Rows)
                    {
                        // Cancellation is checked once per row before any work, so a row already
                        // in progress finishes. IsCancelled later keeps the watermark from being
                        // saved.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            AppendDebug("Kullanıcı tarafından durduruldu!");
                            result.IsCancelled = true;
                            break;
                        }

                        try
                        {
                            // The row is counted before validation, so rows rejected for a missing
                            // or malformed GUID still appear in the total and in the progress
                            // text.
                            result.TotalProcessed++;

                            SafeUpdateProgress($"İşleniyor: {result.TotalProcessed}/{customers.Rows.Count} " +
                                $"({result.SuccessCount} başarılı, {result.ErrorCount} hata)");

                            // ID kontrolü
                            if (row["Id"] == DBNull.Value || string.IsNullOrEmpty(row["Id"]?.ToString()))
                            {
                                result.ErrorCount++;
                                string tempKod = row["Kod"]?.ToString() ?? "?";
                                AppendDebug($"  ? {result.TotalProcessed}. {tempKod} - HATA: cari_Guid NULL!");
                                continue;
                            }

                            // A value that is present but does not parse as a GUID is rejected the
                            // same way as a null one.
                            if (!Guid.TryParse(row["Id"].ToString(), out Guid id))
                            {
                                result.ErrorCount++;
                                string tempKod = row["Kod"]?.ToString() ?? "?";
                                AppendDebug($"  ? {result.TotalProcessed}. {tempKod} - HATA: cari_Guid geçersiz!");
                                continue;
                            }

                            string kod = row["Kod"].ToString();
                            string unvan = row["Unvan"].ToString();
                            // The Convert calls here and in the initializer below throw on a
                            // DBNull value, and the general catch then counts the row as an error.
                            // PriceOrdr subtracts one from the sale price code, so code 1 becomes
                            // 0.
                            DateTime updateDate = Convert.ToDateTime(row["GuncellenmeTarihi"]);

                            // Syveza modeli
                            var pos312Customer = new Pos312Customer
                            {
                                Id = id,
                                Name = unvan,
                                CustomerCode = kod,
                                TaxOffice = row["VergiDairesi"]?.ToString() ?? "",
                                TaxNumber = row["VergiNo"]?.ToString() ?? "",
                                EInvoice = Convert.ToBoolean(row["EFatura"]),
                                EWaybill = Convert.ToBoolean(row["EIrsaliye"]),
                                Fsd = false,
                                Status = 1,
                                PriceOrdr = Convert.ToInt32(row["SatisFiyatKodu"]) - 1
                            };

                            // Telefon
                            var cepTel = row["CepTel"]?.ToString();
                            // Only a non-empty mobile number becomes a phone entry, at order 0.
                            // Every customer is also placed in group 1, named Genel.
                            if (!string.IsNullOrEmpty(cepTel))
                            {
                                pos312Customer.Phones.Add(new Pos312CustomerPhone
                                {
                                    Ordr = 0,
                                    Phone = cepTel
                                });
                            }

                            // Cariyi "Genel" grubuna ekle
                            pos312Customer.Groups.Add(new Pos312CustomerGroup
                            {
                                Id = 1,
                                Name = "Genel"
                            });

                            // Adresleri ekle
                            var adresQuery = $@"
                                SELECT
                                    adr_adres_no AS AdresNo,
                                    LTRIM(RTRIM(adr_cadde + ' ' + adr_mahalle + ' ' + adr_sokak + ' ' +
                                          adr_Apt_No + ' ' + adr_Daire_No + ' ' + adr_posta_kodu + ' ' +
                                          adr_ilce + ' ' + adr_il + ' ' + adr_ulke)) AS Adres
                                FROM CARI_HESAP_ADRESLERI WITH (NOLOCK)
                                WHERE adr_cari_kod = '{kod.Replace("'", "''")}' AND adr_iptal = 0
                                ORDER BY adr_adres_no";

                            // Single quotes in the code are doubled so the value stays inside the
                            // SQL string literal. Address rows whose adr_iptal is not 0 are
                            // excluded.
                            var adresler = mikroService.ExecuteQuery(adresQuery);

                            if (adresler != null && adresler.Rows.Count > 0)
                            {
                                // Ordr is AdresNo minus one, so address number 1 becomes order 0.
                                // Addresses keep the ascending order from the query.
                                foreach (DataRow adresRow in adresler.Rows)
                                {
                                    pos312Customer.Addresses.Add(new Pos312CustomerAddress
                                    {
                                        Ordr = Convert.ToInt32(adresRow["AdresNo"]) - 1,
                                        Address = adresRow["Adres"].ToString()
                                    });
                                }
                            }

                            // ADD
                            var addResult = await pos312Client.AddCustomerAsync(pos312Customer);

                            // A failed add counts as an error, and the loop moves on without
                            // retrying. After this, the watermark advances only while ErrorCount
                            // is still zero for the whole run. For example, take rows dated 10:00,
                            // 10:05 and 10:10 where 10:05 fails: the watermark stays at 10:00, and
                            // the next run fetches 10:05 and 10:10 again, including the 10:10
                            // customer that was already added.
                            if (addResult.Success)
                            {
                                result.SuccessCount++;
                                AppendDebug($"  ? {result.TotalProcessed}. {kod} - {unvan}");
                            }
                            else
                            {
                                result.ErrorCount++;
                                AppendDebug($"  ? {result.TotalProcessed}. {kod} - HATA: {addResult.Message}");
                            }

                            // Max tarih güncelle: hatalı bir carinin tarihini geçmesin (sonraki aktarımda yeniden gönderilsin)
                            if (result.ErrorCount == 0 && updateDate > (result.LastUpdateDate ?? DateTime.MinValue))
                                result.LastUpdateDate = updateDate;

                            // Rate limit
                            await ApplyRateLimitAsync(result.TotalProcessed, cancellationToken);
                        }
                        catch (OperationCanceledException)
                        {
                            // An OperationCanceledException thrown anywhere in the row ends the
                            // loop and marks the run cancelled instead of counting an error.
                            result.IsCancelled = true;
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Any other exception, including a conversion failure on a DBNull
                            // column, is counted, written to the debug output and the logger, and
                            // the loop continues with the next row.
                            result.ErrorCount++;
                            string kod = row["Kod"]?.ToString() ?? "?";
                            AppendDebug($"  ? {result.TotalProcessed}. {kod} - HATA: {ex.Message}");
                            Helpers.Logger.Error($"Cari aktarım hatası: {kod}", ex);
                        }
                    }
                }
            }

            // Duration covers the whole run, including the Syveza login and every per-row address
            // query.
            result.Duration = DateTime.Now - startTime;

            // Son sync tarihini kaydet
            if (!result.IsCancelled && result.SuccessCount > 0 && result.LastUpdateDate.HasValue)
            {
                // The watermark is saved only when the run was not cancelled, at least one
                // customer was added and a date was recorded. Otherwise the next run fetches again
                // from the old value. A missing Sync section is created first.
                if (Config.Sync == null)
                    Config.Sync = new SyncConfig();

                // The status is set to Başarılı even when ErrorCount is non-zero; the message
                // carries both counts. ConfigManager.Save then writes the configuration.
                Config.Sync.LastCariSync = result.LastUpdateDate.Value;
                Config.Sync.LastSyncStatus = "Başarılı";
                Config.Sync.LastSyncMessage = $"{result.SuccessCount} cari kart aktarıldı ({result.ErrorCount} hata)";
                Helpers.ConfigManager.Save();

                AppendDebug($"Son senkronizasyon tarihi güncellendi: {result.LastUpdateDate.Value:yyyy-MM-dd HH:mm:ss.fff}");
            }

            // This is reached on both the normal and the cancelled path, but not on the early
            // return for an empty result.
            LogSyncEnd("CARI KARTLARI", result);
            return result;
        }
    }
}
