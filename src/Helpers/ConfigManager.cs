/*
 * Keeps one shared AppConfig for the whole process, read from and written to config.json. Current
 * loads it lazily on first use; Load parses the JSON with SimpleJson, replaces missing sections,
 * resets an invalid SalesTransferMethod and then runs ConfigMigration, or writes a default file
 * when none exists. Save serializes the config, re-indents it with FormatJson and writes it back,
 * while Update and Reset swap the in-memory object and then save. Every public entry point holds
 * the same lock, and they call each other while holding it (Current→Load→Save, Update→Save,
 * Reset→Save), which works because C# lock is re-entrant on the same thread.
 */
using System;
using System.IO;
using Syrorix.Models.Configuration;

namespace Syrorix.Helpers
{
    public static class ConfigManager
    {
        /// <summary>
        /// Resolved against the application base directory, not the current working directory, so
        /// the file sits beside the executable whatever folder the process was started from.
        /// </summary>
        private static readonly string ConfigFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json");
        /// <summary>
        /// Single monitor guarding both _currentConfig and the file, so a read and a save can't
        /// interleave.
        /// </summary>
        private static readonly object _lockObject = new object();
        
        /// <summary>
        /// Null until the first Load, and Load never leaves it null. Update(null) does clear it,
        /// though, and the next Current call then re-reads the file.
        /// </summary>
        private static AppConfig _currentConfig;

        public static AppConfig Current
        {
            get
            {
                lock (_lockObject)
                {
                    // The null test sits inside the lock, so concurrent first readers trigger only
                    // one Load.
                    if (_currentConfig == null)
                    {
                        Load();
                    }
                    return _currentConfig;
                }
            }
        }

        /// <summary>
        /// Config dosyasını JSON formatında yükler
        /// </summary>
        public static AppConfig Load()
        {
            lock (_lockObject)
            {
                try
                {
                    Logger.Info("Config dosyası aranıyor: " + ConfigFilePath);
                    
                    if (File.Exists(ConfigFilePath))
                    {
                        string jsonString = File.ReadAllText(ConfigFilePath);
                        Logger.Info("Config dosyası okundu, uzunluk: " + jsonString.Length + " karakter");
                        Logger.Debug("Config içeriği okundu (hassas bilgiler loglanmaz)");
                        
                        // Use SimpleJson (Newtonsoft.Json yerine)
                        _currentConfig = SimpleJson.Deserialize<AppConfig>(jsonString);
                        
                        // A null from SimpleJson gets a bare AppConfig, and the section repairs
                        // below are skipped in that case.
                        if (_currentConfig == null)
                        {
                            Logger.Warning("Config deserialize sonucu null, yeni config oluşturuluyor.");
                            _currentConfig = new AppConfig();
                        }
                        else
                        {
                            Logger.Info("Config başarıyla yüklendi. IsConfigured: " + _currentConfig.IsConfigured);
                            
                            // Null check for nested objects
                            if (_currentConfig.Syveza == null)
                            {
                                Logger.Warning("Syveza config null, yeni instance oluşturuluyor.");
                                _currentConfig.Syveza = new Pos312Config();
                            }
                            if (_currentConfig.MikroERP == null)
                            {
                                Logger.Warning("MikroERP config null, yeni instance oluşturuluyor.");
                                _currentConfig.MikroERP = new MikroERPConfig();
                            }
                            if (_currentConfig.Mapping == null)
                            {
                                Logger.Warning("Mapping config null, yeni instance oluşturuluyor.");
                                _currentConfig.Mapping = new MappingConfig();
                            }
                            // Sync is repaired before the SalesTransferMethod check because that
                            // check dereferences Sync.
                            if (_currentConfig.Sync == null)
                            {
                                Logger.Warning("Sync config null, yeni instance oluşturuluyor.");
                                _currentConfig.Sync = new SyncConfig();
                            }
                            
                            // Fix invalid SalesTransferMethod values
                            if (_currentConfig.Sync.SalesTransferMethod == 0 || 
                                !Enum.IsDefined(typeof(SalesTransferMethod), _currentConfig.Sync.SalesTransferMethod))
                            {
                                // Only the defined values 1 (IndividualSale) and 2
                                // (GroupedByDateAndStore) pass; for example 0 or 5 is replaced
                                // with IndividualSale. ConfigMigration runs after these repairs,
                                // so it sees non-null sections.
                                Logger.Warning($"SalesTransferMethod geçersiz ({_currentConfig.Sync.SalesTransferMethod}), varsayılan değer atanıyor: IndividualSale");
                                _currentConfig.Sync.SalesTransferMethod = SalesTransferMethod.IndividualSale; // ID=1, Her satış ayrı fatura
                            }
                            
                            // Migration işlemlerini kontrol et
                            ConfigMigration.CheckAndMigrate(_currentConfig);
                        }
                    }
                    else
                    {
                        Logger.Warning("Config dosyası bulunamadı. Varsayılan ayarlar oluşturuluyor.");
                        _currentConfig = new AppConfig();
                        // Writes the defaults so the next start finds a file. The bool from Save
                        // is ignored, so if the write fails the defaults live only in memory.
                        Save();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Config dosyası yüklenirken hata oluştu.", ex);
                    // Any read or parse error yields defaults in memory without overwriting the
                    // file, so the same file is read again on the next Load.
                    _currentConfig = new AppConfig();
                }

                return _currentConfig;
            }
        }

        /// <summary>
        /// Config nesnesini JSON dosyasına kaydeder (JSON formatında, düzgün indented)
        /// </summary>
        public static bool Save()
        {
            lock (_lockObject)
            {
                try
                {
                    Logger.Info("Config kaydediliyor - Yol: " + ConfigFilePath);
                    // Save is public and dereferences _currentConfig directly; if it is still
                    // null, the exception lands in the catch below and Save returns false.
                    Logger.Info("IsConfigured: " + _currentConfig.IsConfigured);
                    
                    // Use SimpleJson.Serialize
                    string jsonString = SimpleJson.Serialize(_currentConfig);
                    Logger.Debug("Kaydedilecek config hazırlandı (hassas bilgiler loglanmaz)");
                    
                    // Additional formatting to ensure proper indentation
                    jsonString = FormatJson(jsonString);
                    
                    // Dizini kontrol et ve oluştur
                    string directory = Path.GetDirectoryName(ConfigFilePath);
                    // Path.Combine with the base directory gives a non-empty directory, so this
                    // normally only matters if that folder has been removed.
                    if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                        Logger.Info("Config dizini oluşturuldu: " + directory);
                    }
                    
                    // Dosyaya yaz
                    File.WriteAllText(ConfigFilePath, jsonString);
                    Logger.Info("Config dosyası başarıyla kaydedildi: " + ConfigFilePath);
                    // Reads the size back from disk after writing, purely for the log.
                    Logger.Info($"Dosya boyutu: {new FileInfo(ConfigFilePath).Length} byte");
                    
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Error("Config dosyası kaydedilirken hata oluştu. Yol: " + ConfigFilePath, ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// JSON'u düzgün şekilde indent eder (manuel olarak)
        /// </summary>
        private static string FormatJson(string json)
        {
            // Single-pass state machine: quoted tracks whether the cursor is inside a JSON string,
            // and indent counts open brackets, with two spaces per level. Example: {"a":[1,2]}
            // becomes the lines {, then   "a":[, then     1, then     2, then   ], then }. An
            // empty {} yields a line holding only spaces between the braces.
            int indent = 0;
            bool quoted = false;
            var sb = new System.Text.StringBuilder();
            
            for (int i = 0; i < json.Length; i++)
            {
                char ch = json[i];
                
                switch (ch)
                {
                    case '"':
                        // Every quote not consumed by the escape branch below flips the in-string
                        // state.
                        quoted = !quoted;
                        sb.Append(ch);
                        break;
                    case '\\':
                        // Kaçış karakteri: ardındaki karakter (\" ya da \\) metnin parçasıdır
                        sb.Append(ch);
                        // Copying the escaped character here keeps \" from toggling quoted.
                        // Outside a string a backslash is copied on its own.
                        if (quoted && i + 1 < json.Length)
                            sb.Append(json[++i]);
                        break;
                    case '{':
                    case '[':
                        if (!quoted)
                        {
                            sb.Append(ch);
                            sb.Append(Environment.NewLine);
                            sb.Append(new string(' ', ++indent * 2));
                        }
                        else
                            sb.Append(ch);
                        break;
                    case '}':
                    case ']':
                        if (!quoted)
                        {
                            sb.Append(Environment.NewLine);
                            // Balanced brackets keep indent at zero or above. An extra closer
                            // would make new string throw, which Save reports as a failed save.
                            sb.Append(new string(' ', --indent * 2));
                            sb.Append(ch);
                        }
                        else
                            sb.Append(ch);
                        break;
                    case ',':
                        if (!quoted)
                        {
                            sb.Append(ch);
                            sb.Append(Environment.NewLine);
                            sb.Append(new string(' ', indent * 2));
                        }
                        else
                            sb.Append(ch);
                        break;
                    // Whitespace outside strings is dropped so the serializer's own layout is
                    // discarded, which also means no space follows a colon; tabs are not in this
                    // list and are kept.
                    case ' ':
                    case '\r':
                    case '\n':
                        if (quoted)
                            sb.Append(ch);
                        break;
                    default:
                        // Colons, digits, letters and all characters inside strings pass through
                        // unchanged.
                        sb.Append(ch);
                        break;
                }
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Yeni config değerlerini kaydeder ve memory'deki nesneyi günceller
        /// </summary>
        public static bool Update(AppConfig newConfig)
        {
            lock (_lockObject)
            {
                // The caller's instance becomes the shared config, so later edits to that object
                // show up in Current. It is also kept when Save fails, leaving memory ahead of the
                // file.
                _currentConfig = newConfig;
                return Save();
            }
        }

        /// <summary>
        /// Konfigürasyon sıfırlanır (Config dosyasını silerek veya varsayılan değerlerle üzerine yazarak).
        /// </summary>
        public static void Reset()
        {
            lock (_lockObject)
            {
                try
                {
                    if (File.Exists(ConfigFilePath))
                    {
                        // If the delete throws, the catch runs before the defaults are assigned,
                        // so the old config stays in memory.
                        File.Delete(ConfigFilePath);
                        Logger.Info("Config dosyası silindi.");
                    }
                    
                    _currentConfig = new AppConfig();
                    // Recreates the file with defaults; its result is ignored, so a failed write
                    // is visible only in the log.
                    Save();
                }
                catch (Exception ex)
                {
                    Logger.Error("Config dosyası silinirken hata oluştu.", ex);
                }
            }
        }
        
        /// <summary>
        /// Config dosyasının yolunu döndürür
        /// </summary>
        public static string GetConfigPath() => ConfigFilePath;

        /// <summary>
        /// Config yapılandırılmış mı, kontrol eder.
        /// </summary>
        public static bool IsConfigured()
        {
            // Goes through Current, so calling this first triggers the lazy Load.
            return Current.IsConfigured;
        }
    }
}
