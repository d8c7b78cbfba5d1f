/*
 * Provides the shared base for sync services: each subclass implements SyncAsync and reuses
 * helpers for logging in to the remote API, reporting progress, pacing requests and writing start
 * and end banners to the debug log. The constructor stores one configuration and a set of
 * callbacks that every helper reads. Progress helpers marshal their callbacks onto the UI thread
 * of ParentForm when one is given. SyncResult carries the counts, timing and cancel or error state
 * that LogSyncEnd prints.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syrorix.Models.Configuration;

namespace Syrorix.Services.Sync
{
    /// <summary>
    /// Tüm senkronizasyon servisleri için temel sınıf
    /// </summary>
    public abstract class BaseSyncService
    {
        /// <summary>
        /// Required by the constructor; LoginPos312Async reads its Syveza section to build the API
        /// client.
        /// </summary>
        protected readonly AppConfig Config;
        /// <summary>
        /// Required and called directly on the caller's thread, unlike the progress callbacks,
        /// which go through the Safe* helpers.
        /// </summary>
        protected readonly Action<string> AppendDebug;
        protected readonly Action<string> UpdateProgress;
        protected readonly Action<int, int> UpdateMainProgress;
        protected readonly Action<int, int> UpdateDetailProgress;
        /// <summary>
        /// Optional; when null, the Safe* helpers run their callbacks on whichever thread calls
        /// them.
        /// </summary>
        protected readonly Form ParentForm;

        /// <summary>
        /// Only config and appendDebug are checked for null; the remaining callbacks may be null
        /// and their Safe* helpers then do nothing.
        /// </summary>
        protected BaseSyncService(
            AppConfig config,
            Action<string> appendDebug,
            Action<string> updateProgress,
            Form parentForm,
            Action<int, int> updateMainProgress = null,
            Action<int, int> updateDetailProgress = null)
        {
            Config = config ?? throw new ArgumentNullException(nameof(config));
            AppendDebug = appendDebug ?? throw new ArgumentNullException(nameof(appendDebug));
            UpdateProgress = updateProgress;
            ParentForm = parentForm;
            UpdateMainProgress = updateMainProgress;
            UpdateDetailProgress = updateDetailProgress;
        }

        /// <summary>
        /// Senkronizasyon işlemini gerçekleştirir
        /// </summary>
        /// <param name="cancellationToken">İptal token'ı</param>
        /// <returns>Senkronizasyon sonucu</returns>
        public abstract Task<SyncResult> SyncAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Syveza API client'ını oluşturur ve login yapar
        /// </summary>
        protected async Task<Pos312ApiClient> LoginPos312Async()
        {
            AppendDebug("Syveza'ye login yapılıyor...");
            var pos312Client = new Pos312ApiClient(Config.Syveza);
            // The returned client is left logged in and is not disposed here, so disposing it
            // falls to the caller.
            var loginResult = await pos312Client.LoginAsync();

            // A failed login is logged and then raised as a plain Exception, so subclasses never
            // get back a client that is not logged in.
            if (!loginResult.Success)
            {
                AppendDebug("Syveza login başarısız: " + loginResult.Message);
                throw new Exception("Syveza login başarısız: " + loginResult.Message);
            }

            AppendDebug("Syveza login başarılı");
            return pos312Client;
        }

        /// <summary>
        /// Thread-safe progress güncelleme
        /// </summary>
        protected void SafeUpdateProgress(string message)
        {
            if (UpdateProgress == null) return;

            // Control.Invoke blocks the worker until the UI thread has run the callback, so
            // progress updates arrive in order.
            if (ParentForm != null && ParentForm.InvokeRequired)
            {
                ParentForm.Invoke(new Action(() => UpdateProgress(message)));
            }
            else
            {
                UpdateProgress(message);
            }
        }

        /// <summary>
        /// Thread-safe main progress güncelleme
        /// </summary>
        protected void SafeUpdateMainProgress(int current, int total)
        {
            if (UpdateMainProgress == null) return;

            if (ParentForm != null && ParentForm.InvokeRequired)
            {
                ParentForm.Invoke(new Action(() => UpdateMainProgress(current, total)));
            }
            else
            {
                UpdateMainProgress(current, total);
            }
        }

        /// <summary>
        /// Thread-safe detail progress güncelleme
        /// </summary>
        protected void SafeUpdateDetailProgress(int current, int total)
        {
            if (UpdateDetailProgress == null) return;

            if (ParentForm != null && ParentForm.InvokeRequired)
            {
                ParentForm.Invoke(new Action(() => UpdateDetailProgress(current, total)));
            }
            else
            {
                UpdateDetailProgress(current, total);
            }
        }

        /// <summary>
        /// Rate limit uygular (Syveza için 5 istek/saniye limiti)
        /// </summary>
        protected async Task ApplyRateLimitAsync(int processedCount, CancellationToken cancellationToken)
        {
            // The tenth call (and the first, when processedCount is 0) waits 500 ms and the others
            // wait 100 ms, so ten calls add 9×100+500 = 1400 ms. Cancelling the token ends the
            // wait with a TaskCanceledException.
            int delayMs = (processedCount % 10 == 0) ? 500 : 100;
            await Task.Delay(delayMs, cancellationToken);
        }

        /// <summary>
        /// Senkronizasyon başlangıç bilgisini loglar
        /// </summary>
        protected void LogSyncStart(string syncName, DateTime? lastSync)
        {
            AppendDebug("".PadRight(60, '='));
            AppendDebug($"{syncName} AKTARIM BAŞLATILIYOR...");
            AppendDebug("".PadRight(60, '='));
            // A null lastSync prints a fixed "not yet done" text in place of a timestamp.
            AppendDebug("Son senkronizasyon: " +
                (lastSync.HasValue ? lastSync.Value.ToString("yyyy-MM-dd HH:mm:ss") : "Henüz yapılmadı"));
        }

        /// <summary>
        /// Senkronizasyon sonuç bilgisini loglar
        /// </summary>
        protected void LogSyncEnd(string syncName, SyncResult result)
        {
            AppendDebug("".PadRight(60, '='));
            AppendDebug(result.IsCancelled
                ? $"{syncName} AKTARIM DURDURULDU"
                : $"{syncName} AKTARIM TAMAMLANDI");
            AppendDebug("".PadRight(60, '='));
            AppendDebug($"Toplam işlenen: {result.TotalProcessed}");
            AppendDebug($"Başarılı: {result.SuccessCount}");
            // The error line is printed only when ErrorCount is above zero.
            if (result.ErrorCount > 0)
                AppendDebug($"Hata: {result.ErrorCount}");
            // F2 rounds to two decimals, e.g. 3.456 seconds prints as 3.46.
            AppendDebug($"İşlem süresi: {result.Duration.TotalSeconds:F2} saniye");
        }
    }

    /// <summary>
    /// Senkronizasyon sonucu
    /// </summary>
    public class SyncResult
    {
        /// <summary>
        /// Toplam işlenen kayıt sayısı
        /// </summary>
        public int TotalProcessed { get; set; }

        /// <summary>
        /// Başarılı işlenen kayıt sayısı
        /// </summary>
        public int SuccessCount { get; set; }

        /// <summary>
        /// Hata alan kayıt sayısı
        /// </summary>
        public int ErrorCount { get; set; }

        /// <summary>
        /// Son güncelleme tarihi
        /// </summary>
        public DateTime? LastUpdateDate { get; set; }

        /// <summary>
        /// İşlem süresi
        /// </summary>
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// İşlem iptal edildi mi?
        /// </summary>
        public bool IsCancelled { get; set; }

        /// <summary>
        /// Hata mesajı (varsa)
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// İşlem başarılı mı?
        /// </summary>
        public bool IsSuccess => !IsCancelled && string.IsNullOrEmpty(ErrorMessage);
    }
}
