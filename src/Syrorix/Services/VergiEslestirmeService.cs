/*
 * Builds a table that pairs each of the 21 tax pointers (0 to 20) from the database read by
 * MikroERPDataService with the API department that carries the same tax rate.
 * GetVergiEslestirmeleri reads the database first, then logs in and fetches departments, then
 * matches each pointer by exact rate equality and keeps unmatched pointers in the list. The static
 * helpers take that list and look up in either direction, from pointer or rate to department id
 * and back, and GetEslestirmeRaporu turns it into a text report. Any failure in the database read,
 * the login or the department fetch propagates as an exception, and no partial list is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Syrorix.Models.Syveza;
using Syrorix.Models.Sync;

namespace Syrorix.Services
{
    /// <summary>
    /// Vergi yüzdelerini eşleştiren servis
    /// MikroERP'deki 21 farklı vergi oranını Syveza'deki departman oranlarıyla eşleştirir
    /// </summary>
    public class VergiEslestirmeService
    {
        private readonly MikroERPConfig _mikroConfig;
        private readonly Pos312Config _pos312Config;

        public VergiEslestirmeService(MikroERPConfig mikroConfig, Pos312Config pos312Config)
        {
            // Both configurations are required; the database read uses the first and the API
            // client uses the second.
            _mikroConfig = mikroConfig ?? throw new ArgumentNullException(nameof(mikroConfig));
            _pos312Config = pos312Config ?? throw new ArgumentNullException(nameof(pos312Config));
        }

        /// <summary>
        /// MikroERP ve Syveza vergi oranlarını otomatik eşleştirir
        /// </summary>
        /// <returns>Eşleştirilmiş vergi listesi</returns>
        public async Task<List<VergiEslestirme>> GetVergiEslestirmeleri()
        {
            var eslestirmeler = new List<VergiEslestirme>();

            // 1. MikroERP'den vergi oranlarını al
            var mikroVergiListesi = GetMikroERPVergiYuzdeleri();

            // 2. Syveza'den departman vergi oranlarını al
            var pos312Departmanlar = await GetPos312Departmanlar();

            // 3. Her MikroERP vergisi için Syveza departmanını eşleştir
            foreach (var mikroVergi in mikroVergiListesi)
            {
                var eslestirme = new VergiEslestirme
                {
                    MikroVergiPntr = mikroVergi.Key,
                    MikroVergiYuzde = mikroVergi.Value
                };

                // Tam eşleşme ara (yüzde bazında)
                var eslesenDept = pos312Departmanlar.FirstOrDefault(d => d.taxValue == mikroVergi.Value);

                // An unmatched pointer is still added, with its department fields left unset, so
                // the list always has one entry per pointer that was read.
                if (eslesenDept != null)
                {
                    eslestirme.Pos312DepartmentId = eslesenDept.id;
                    eslestirme.Pos312DepartmentName = eslesenDept.name;
                    eslestirme.Pos312TaxValue = eslesenDept.taxValue;
                }

                eslestirmeler.Add(eslestirme);
            }

            Logger.Info($"Vergi eşleştirme tamamlandı. Toplam: {eslestirmeler.Count}, " +
                       $"Eşleşen: {eslestirmeler.Count(e => e.IsEslesti)}");

            return eslestirmeler;
        }

        /// <summary>
        /// MikroERP'den benzersiz vergi yüzdelerini çeker
        /// </summary>
        private Dictionary<int, decimal> GetMikroERPVergiYuzdeleri()
        {
            // Keyed by tax pointer; the indexer assignment below lets a repeated pointer overwrite
            // the earlier row, not throw.
            var result = new Dictionary<int, decimal>();

            // Disposing the data service at the end of the block closes its work once the rows are
            // copied into the dictionary.
            using (var mikroService = new MikroERPDataService(_mikroConfig))
            {
                // MikroERP'de 21 farklı vergi kuralı var (0-20 arası)
                string query = @"
                    SELECT 0 as VergiPntr, dbo.fn_VergiYuzde(0) as VergiYuzde
                    UNION ALL SELECT 1, dbo.fn_VergiYuzde(1)
                    UNION ALL SELECT 2, dbo.fn_VergiYuzde(2)
                    UNION ALL SELECT 3, dbo.fn_VergiYuzde(3)
                    UNION ALL SELECT 4, dbo.fn_VergiYuzde(4)
                    UNION ALL SELECT 5, dbo.fn_VergiYuzde(5)
                    UNION ALL SELECT 6, dbo.fn_VergiYuzde(6)
                    UNION ALL SELECT 7, dbo.fn_VergiYuzde(7)
                    UNION ALL SELECT 8, dbo.fn_VergiYuzde(8)
                    UNION ALL SELECT 9, dbo.fn_VergiYuzde(9)
                    UNION ALL SELECT 10, dbo.fn_VergiYuzde(10)
                    UNION ALL SELECT 11, dbo.fn_VergiYuzde(11)
                    UNION ALL SELECT 12, dbo.fn_VergiYuzde(12)
                    UNION ALL SELECT 13, dbo.fn_VergiYuzde(13)
                    UNION ALL SELECT 14, dbo.fn_VergiYuzde(14)
                    UNION ALL SELECT 15, dbo.fn_VergiYuzde(15)
                    UNION ALL SELECT 16, dbo.fn_VergiYuzde(16)
                    UNION ALL SELECT 17, dbo.fn_VergiYuzde(17)
                    UNION ALL SELECT 18, dbo.fn_VergiYuzde(18)
                    UNION ALL SELECT 19, dbo.fn_VergiYuzde(19)
                    UNION ALL SELECT 20, dbo.fn_VergiYuzde(20)
                    ORDER BY VergiPntr";

                var dt = mikroService.ExecuteQuery(query);

                // A null or empty table leaves the dictionary empty, and the caller then builds an
                // empty list without error.
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        int vergiPntr = Convert.ToInt32(row["VergiPntr"]);
                        // Convert.ToDecimal throws on a DBNull value, so a null rate from the
                        // function aborts the whole read.
                        decimal vergiYuzde = Convert.ToDecimal(row["VergiYuzde"]);
                        result[vergiPntr] = vergiYuzde;
                    }
                }
            }

            Logger.Info($"MikroERP'den {result.Count} vergi yüzdesi çekildi");
            return result;
        }

        /// <summary>
        /// Syveza'den departman listesini çeker
        /// </summary>
        private async Task<List<Pos312Department>> GetPos312Departmanlar()
        {
            // The client is disposed when the block exits, including on the exceptions below, so
            // it is never handed to the caller.
            using (var client = new Pos312ApiClient(_pos312Config))
            {
                // Login
                var loginResult = await client.LoginAsync();
                if (!loginResult.Success)
                {
                    throw new Exception($"Syveza login başarısız: {loginResult.Message}");
                }

                // Departmanları al
                var deptResult = await client.GetDepartmentsAsync();

                // A reply that reports success but has no Data is treated as a failure too.
                if (!deptResult.Success || deptResult.Data == null)
                {
                    throw new Exception($"Syveza departmanlar alınamadı: {deptResult.Message}");
                }

                Logger.Info($"Syveza'den {deptResult.Data.Count} departman çekildi");
                return deptResult.Data;
            }
        }

        /// <summary>
        /// MikroERP vergi kodu için Syveza departmanını bulur
        /// </summary>
        public static int? GetPos312DepartmentId(List<VergiEslestirme> eslestirmeler, int mikroVergiPntr)
        {
            // A linear scan that returns the department of the first entry for the pointer. It
            // yields null both when the pointer is absent and when its entry has no department.
            var eslestirme = eslestirmeler.FirstOrDefault(e => e.MikroVergiPntr == mikroVergiPntr);
            return eslestirme?.Pos312DepartmentId;
        }

        /// <summary>
        /// MikroERP vergi yüzdesi için Syveza departmanını bulur
        /// </summary>
        public static int? GetPos312DepartmentIdByYuzde(List<VergiEslestirme> eslestirmeler, decimal kdvYuzde)
        {
            // Several pointers can share one rate, so this returns the department of the first
            // such entry in list order.
            var eslestirme = eslestirmeler.FirstOrDefault(e => e.MikroVergiYuzde == kdvYuzde);
            return eslestirme?.Pos312DepartmentId;
        }

        /// <summary>
        /// Syveza departman ID'si için MikroERP vergi kodunu bulur
        /// </summary>
        public static int? GetMikroVergiPntr(List<VergiEslestirme> eslestirmeler, int pos312DepartmentId)
        {
            // Because several pointers can map to the same department, this returns only the first
            // matching pointer in list order.
            var eslestirme = eslestirmeler.FirstOrDefault(e => e.Pos312DepartmentId == pos312DepartmentId);
            return eslestirme?.MikroVergiPntr;
        }

        /// <summary>
        /// Syveza departman ID'si için KDV yüzdesini bulur
        /// </summary>
        public static decimal? GetMikroVergiYuzde(List<VergiEslestirme> eslestirmeler, int pos312DepartmentId)
        {
            // Yields null when no entry carries this department id.
            var eslestirme = eslestirmeler.FirstOrDefault(e => e.Pos312DepartmentId == pos312DepartmentId);
            return eslestirme?.MikroVergiYuzde;
        }

        /// <summary>
        /// Eşleştirme sonuçlarını rapor için formatlar
        /// </summary>
        public static string GetEslestirmeRaporu(List<VergiEslestirme> eslestirmeler)
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine("".PadRight(60, '='));
            sb.AppendLine("?? VERGİ EŞLEŞTIRME RAPORU");
            sb.AppendLine("".PadRight(60, '-'));

            // The matched and unmatched counts always add up to the list's length.
            int eslesenSayisi = eslestirmeler.Count(e => e.IsEslesti);
            int eslesmeyenSayisi = eslestirmeler.Count - eslesenSayisi;

            // Sorting by pointer makes the report order independent of the order in which the list
            // was built.
            foreach (var eslestirme in eslestirmeler.OrderBy(e => e.MikroVergiPntr))
            {
                if (eslestirme.IsEslesti)
                {
                    // The format widths left-align the pointer in 2 characters and the rate in 5
                    // characters, so the rows line up in columns.
                    sb.AppendLine($"  MikroVergiPntr {eslestirme.MikroVergiPntr,-2} ? " +
                                 $"KDV %{eslestirme.MikroVergiYuzde,-5} ? " +
                                 $"Syveza Dept {eslestirme.Pos312DepartmentId} ?");
                }
                else
                {
                    sb.AppendLine($"  MikroVergiPntr {eslestirme.MikroVergiPntr,-2} ? " +
                                 $"KDV %{eslestirme.MikroVergiYuzde,-5} ? " +
                                 $"? EŞLEŞME YOK!");
                }
            }

            sb.AppendLine("".PadRight(60, '-'));
            // Integer division truncates the percentage: 17 matched out of 21 gives 1700/21 = 80,
            // not 81. An empty list prints 0 because it never reaches the division.
            sb.AppendLine($"?? Toplam: {eslestirmeler.Count} | " +
                         $"Eşleşen: {eslesenSayisi} ({(eslestirmeler.Count > 0 ? eslesenSayisi * 100 / eslestirmeler.Count : 0)}%) | " +
                         $"Eşleşmeyen: {eslesmeyenSayisi}");
            sb.AppendLine("".PadRight(60, '='));

            return sb.ToString();
        }
    }
}
