/*
 * Checks that SimpleJson round-trips the configuration models, and reports results as PASS/FAIL
 * text on the console instead of throwing. RunTests calls four checks in a fixed order. The first
 * serializes a MappingConfig and checks that its lists come out as JSON arrays. The second
 * deserializes an inline JSON literal. The third serializes a full AppConfig to
 * test-config-output.json beside the executable, and the fourth deserializes a sample file found
 * four directories up. The checks share no state. A failed check only prints FAIL, while
 * exceptions propagate to Program, which shows them in a message box.
 */
using System;
using System.IO;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;

namespace Syrorix.Tests
{
    /// <summary>
    /// SimpleJson test program - Debug amaçlı
    /// List serialization/deserialization testleri
    /// </summary>
    public static class SimpleJsonTest
    {
        /// <summary>
        /// No check has its own try/catch, so an exception in one skips every later check.
        /// </summary>
        public static void RunTests()
        {
            Console.WriteLine("=== SimpleJson Test Suite ===\n");

            TestListSerialization();
            TestListDeserialization();
            TestCompleteConfigSerialization();
            TestCompleteConfigDeserialization();

            Console.WriteLine("\n=== All Tests Completed ===");
        }

        /// <summary>
        /// Calls Add straight after construction, so this relies on MappingConfig creating its
        /// lists as non-null.
        /// </summary>
        private static void TestListSerialization()
        {
            Console.WriteLine("TEST 1: List<StoreMapping> Serialization");
            Console.WriteLine("----------------------------------------");

            var config = new MappingConfig();

            config.StoreToDepo.Add(new StoreMapping
            {
                Pos312StoreId = 1001,
                StoreName = "Merkez Mağaza",
                StationCount = 6,
                MikroDepoNo = 1,
                DepoAdi = "Merkez Depo",
                SorumlulukMerkeziKodu = "SOM-001",
                SorumlulukMerkeziAdi = "Merkez",
                ProjeKodu = "PRJ-001",
                ProjeAdi = "Merkez Projesi",
                Aktif = true
            });

            config.PaymentTypeMapping.Add(new PaymentMapping
            {
                Pos312PaymentId = 0,
                Pos312PaymentType = 1,
                Pos312PaymentName = "NAKIT",
                MikroPaymentType = "NAKIT",
                MikroPaymentCode = "",
                MikroPaymentName = "",
                Aktif = true
            });

            var json = SimpleJson.Serialize(config);
            
            Console.WriteLine("Serialized JSON:");
            Console.WriteLine(json);
            Console.WriteLine();

            // Check format
            bool storeIsArray = json.Contains("\"StoreToDepo\":[");
            bool paymentIsArray = json.Contains("\"PaymentTypeMapping\":[");

            Console.WriteLine($"StoreToDepo array format: {(storeIsArray ? "PASS" : "FAIL")}");
            Console.WriteLine($"PaymentTypeMapping array format: {(paymentIsArray ? "PASS" : "FAIL")}");
            Console.WriteLine();
        }

        /// <summary>
        /// Feeds hand-written JSON with one store, one payment and an empty CustomMappings array,
        /// to check that list elements, empty strings and empty arrays all map back onto the model.
        /// </summary>
        private static void TestListDeserialization()
        {
            Console.WriteLine("TEST 2: List<StoreMapping> Deserialization");
            Console.WriteLine("------------------------------------------");

            // In a verbatim string, each doubled quote is a single quote in the JSON, so a line
            // with four quotes after the colon is an empty JSON string.
            string json = @"{
                ""StoreToDepo"": [
                    {
                        ""Pos312StoreId"": 1001,
                        ""StoreName"": ""Merkez Mağaza"",
                        ""StationCount"": 6,
                        ""MikroDepoNo"": 1,
                        ""DepoAdi"": ""Merkez Depo"",
                        ""SorumlulukMerkeziKodu"": ""SOM-001"",
                        ""SorumlulukMerkeziAdi"": ""Merkez"",
                        ""ProjeKodu"": ""PRJ-001"",
                        ""ProjeAdi"": ""Merkez Projesi"",
                        ""Aktif"": true
                    }
                ],
                ""PaymentTypeMapping"": [
                    {
                        ""Pos312PaymentId"": 0,
                        ""Pos312PaymentType"": 1,
                        ""Pos312PaymentName"": ""NAKIT"",
                        ""MikroPaymentType"": ""NAKIT"",
                        ""MikroPaymentCode"": """",
                        ""MikroPaymentName"": """",
                        ""Aktif"": true
                    }
                ],
                ""CustomMappings"": []
            }";

            var config = SimpleJson.Deserialize<MappingConfig>(json);

            Console.WriteLine($"StoreToDepo Count: {config.StoreToDepo.Count}");
            Console.WriteLine($"PaymentTypeMapping Count: {config.PaymentTypeMapping.Count}");
            // Reading Count here throws NullReferenceException if an empty JSON array is not
            // turned into a list object.
            Console.WriteLine($"CustomMappings Count: {config.CustomMappings.Count}");

            if (config.StoreToDepo.Count > 0)
            {
                var store = config.StoreToDepo[0];
                Console.WriteLine($"\nFirst Store:");
                Console.WriteLine($"  Pos312StoreId: {store.Pos312StoreId}");
                Console.WriteLine($"  StoreName: {store.StoreName}");
                Console.WriteLine($"  MikroDepoNo: {store.MikroDepoNo}");
                Console.WriteLine($"  DepoAdi: {store.DepoAdi}");
            }

            if (config.PaymentTypeMapping.Count > 0)
            {
                var payment = config.PaymentTypeMapping[0];
                Console.WriteLine($"\nFirst Payment:");
                Console.WriteLine($"  Pos312PaymentId: {payment.Pos312PaymentId}");
                Console.WriteLine($"  Pos312PaymentName: {payment.Pos312PaymentName}");
                Console.WriteLine($"  MikroPaymentType: {payment.MikroPaymentType}");
            }

            // Only the store count decides PASS; the payment and custom counts are printed for
            // inspection but not judged.
            Console.WriteLine($"\n? Deserialization: {(config.StoreToDepo.Count > 0 ? "PASS" : "FAIL")}");
            Console.WriteLine();
        }

        /// <summary>
        /// Builds a nested AppConfig with both connection sections and one store. Store fields that
        /// are not set keep their defaults, which checks how unset values serialize.
        /// </summary>
        private static void TestCompleteConfigSerialization()
        {
            Console.WriteLine("TEST 3: Complete AppConfig Serialization");
            Console.WriteLine("----------------------------------------");

            var config = new AppConfig
            {
                IsConfigured = true,
                Syveza = new Pos312Config
                {
                    BaseUrl = "https://api.syveza.com",
                    Username = "test",
                    Password = "test123",
                    TimeoutSeconds = 30,
                    IsConnected = true
                },
                MikroERP = new MikroERPConfig
                {
                    Server = "localhost",
                    Database = "MIKRO_DB",
                    Version = "V17",
                    UseWindowsAuth = true,
                    IsConnected = true
                },
                Mapping = new MappingConfig()
            };

            config.Mapping.StoreToDepo.Add(new StoreMapping
            {
                Pos312StoreId = 1001,
                StoreName = "Test Store",
                StationCount = 3,
                MikroDepoNo = 1,
                DepoAdi = "Test Depo",
                Aktif = true
            });

            var json = SimpleJson.Serialize(config);
            
            // Write to file
            string testFile = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "test-config-output.json");
            
            File.WriteAllText(testFile, json);
            
            Console.WriteLine($"Config written to: {testFile}");
            // File.WriteAllText writes UTF-8 without a BOM by default. The byte size can therefore
            // exceed json.Length when the text holds non-ASCII characters.
            Console.WriteLine($"File size: {new FileInfo(testFile).Length} bytes");
            Console.WriteLine();
        }

        private static void TestCompleteConfigDeserialization()
        {
            Console.WriteLine("TEST 4: Complete AppConfig Deserialization");
            Console.WriteLine("------------------------------------------");

            // Read from sample file
            string sampleFile = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "..", "..", "..", "..",
                "test-data", "sample-config.json");

            // A missing sample file is reported and skipped, not counted as FAIL, so this check is
            // silent on machines without the test data.
            if (!File.Exists(sampleFile))
            {
                Console.WriteLine($"Sample config not found: {sampleFile}");
                Console.WriteLine();
                return;
            }

            var json = File.ReadAllText(sampleFile);
            // The lines below read Syveza, MikroERP and Mapping directly, so each of them must be
            // non-null after deserialization, even if the file leaves one out.
            var config = SimpleJson.Deserialize<AppConfig>(json);

            Console.WriteLine($"IsConfigured: {config.IsConfigured}");
            Console.WriteLine($"Syveza.BaseUrl: {config.Syveza.BaseUrl}");
            Console.WriteLine($"MikroERP.Server: {config.MikroERP.Server}");
            Console.WriteLine($"Mapping.StoreToDepo.Count: {config.Mapping.StoreToDepo.Count}");
            Console.WriteLine($"Mapping.PaymentTypeMapping.Count: {config.Mapping.PaymentTypeMapping.Count}");

            if (config.Mapping.StoreToDepo.Count > 0)
            {
                Console.WriteLine("\nStores:");
                foreach (var store in config.Mapping.StoreToDepo)
                {
                    Console.WriteLine($"  {store.Pos312StoreId} - {store.StoreName} -> Depo {store.MikroDepoNo}");
                }
            }

            if (config.Mapping.PaymentTypeMapping.Count > 0)
            {
                Console.WriteLine("\nPayments:");
                foreach (var payment in config.Mapping.PaymentTypeMapping)
                {
                    Console.WriteLine($"  {payment.Pos312PaymentId} - {payment.Pos312PaymentName} -> {payment.MikroPaymentType}");
                }
            }

            // As in the second check, only the store list decides the result; payment entries are
            // listed but do not affect it.
            Console.WriteLine($"\n? Complete Deserialization: {(config.Mapping.StoreToDepo.Count > 0 ? "PASS" : "FAIL")}");
            Console.WriteLine();
        }
    }
}
