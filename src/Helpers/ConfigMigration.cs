/*
 * Converts legacy string-keyed payment mappings into PaymentMapping objects, and replaces null
 * mapping lists on a loaded AppConfig with empty ones. MigratePaymentMappings parses each key as
 * an int and splits its value on '|' into up to three Mikro fields. Entries that fail are logged
 * and skipped. CheckAndMigrate checks PaymentTypeMapping, StoreToDepo and CustomMappings in turn,
 * and calls ConfigManager.Save once, only if at least one list was created.
 */
using System;
using System.Collections.Generic;
using Syrorix.Models.Configuration;

namespace Syrorix.Helpers
{
    public static class ConfigMigration
    {
        /// <summary>
        /// Eski string dictionary'den yeni PaymentMapping listesine geçiş
        /// </summary>
        public static List<PaymentMapping> MigratePaymentMappings(Dictionary<string, string> oldMappings)
        {
            // Null or empty input returns a new empty list rather than null, so callers can assign
            // the result directly.
            if (oldMappings == null || oldMappings.Count == 0)
                return new List<PaymentMapping>();
                
            var newMappings = new List<PaymentMapping>();
            
            foreach (var oldMapping in oldMappings)
            {
                try
                {
                    // int.Parse throws on a non-numeric key such as "abc". The catch below logs
                    // it, and the loop moves on to the next entry.
                    var key = int.Parse(oldMapping.Key);
                    // Example: "NAKIT|100|Kasa" gives type "NAKIT", code "100" and name "Kasa".
                    // "KREDI" alone gives type "KREDI" with an empty code and name. A null value
                    // throws here and is caught below.
                    var values = oldMapping.Value.Split('|');
                    
                    var paymentMapping = new PaymentMapping
                    {
                        Pos312PaymentId = key,                    // Ödeme tipi ID'si
                        Pos312PaymentType = 0,                   // Varsayılan (bilinmiyor)
                        Pos312PaymentName = "",                  // Varsayılan (bilinmiyor)
                        MikroPaymentType = values.Length > 0 ? values[0] : "NAKIT",
                        MikroPaymentCode = values.Length > 1 ? values[1] : "",
                        MikroPaymentName = values.Length > 2 ? values[2] : "",
                        Aktif = true
                    };
                    
                    newMappings.Add(paymentMapping);
                }
                catch (Exception ex)
                {
                    // The raw key and value are logged, so a skipped entry can be found and
                    // corrected by hand.
                    Logger.Warning($"Payment mapping migration hatası: {oldMapping.Key} -> {oldMapping.Value}, Hata: {ex.Message}");
                }
            }
            
            // The count covers only entries that converted successfully, not every input entry.
            Logger.Info($"{newMappings.Count} payment mapping migrate edildi");
            return newMappings;
        }
        
        /// <summary>
        /// Config nesnesini kontrol edip gerekli migration'ları yapar
        /// </summary>
        public static void CheckAndMigrate(AppConfig config)
        {
            // Without a Mapping section nothing is created, and none of the lists are touched.
            if (config == null || config.Mapping == null)
                return;
                
            // Stays false when all three lists already exist, so an unchanged config is not saved.
            bool needsSave = false;
            
            // Payment mapping'leri kontrol et
            if (config.Mapping.PaymentTypeMapping == null)
            {
                Logger.Info("PaymentTypeMapping null, yeni liste oluşturuluyor");
                config.Mapping.PaymentTypeMapping = new List<PaymentMapping>();
                needsSave = true;
            }
            
            // Store mapping'leri kontrol et
            if (config.Mapping.StoreToDepo == null)
            {
                Logger.Info("StoreToDepo null, yeni liste oluşturuluyor");
                config.Mapping.StoreToDepo = new List<StoreMapping>();
                needsSave = true;
            }
            
            // Custom mapping'leri kontrol et
            if (config.Mapping.CustomMappings == null)
            {
                Logger.Info("CustomMappings null, yeni liste oluşturuluyor");
                config.Mapping.CustomMappings = new List<CustomMapping>();
                needsSave = true;
            }
            
            if (needsSave)
            {
                Logger.Info("Config migration tamamlandı, kaydediliyor");
                // Called at most once, after all three checks, even when several lists were
                // replaced.
                ConfigManager.Save();
            }
        }
    }
}
