/*
 * Checks which form the application opens at start, whether an AppConfig survives a save and
 * reload, and how SimpleJson reads sale data. The assembly attribute makes all tests in the
 * assembly run one after another. This matters because ConfigManager holds one process-wide
 * configuration that these and the other test classes reset, overwrite and reload. The
 * culture-sensitive tests switch the thread to tr-TR and restore it in finally blocks, so later
 * tests run under the original culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Syrorix.Forms;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Syrorix.Models.Syveza;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Syrorix.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_OpensWizardWhenNotConfigured_AndMainWindowWhenConfigured()
        {
            // Reset returns ConfigManager to the unconfigured state, so the wizard check does not
            // depend on what an earlier test saved.
            ConfigManager.Reset();
            Assert.False(ConfigManager.IsConfigured());
            using (var wizard = new FrmInitialSetup())
            {
                // Find with true also searches nested containers; indexing [0] throws if no label
                // has that name.
                var welcome = (System.Windows.Forms.Label)wizard.Controls.Find("lblWelcome", true)[0];
                Assert.Contains("Syveza REST API", welcome.Text);
            }

            var config = new AppConfig { IsConfigured = true };
            config.Syveza.BaseUrl = "http://127.0.0.1:9";
            // Update stores the settings and Load reads them back, so IsConfigured is checked
            // against the stored copy.
            ConfigManager.Update(config);
            ConfigManager.Load();
            Assert.True(ConfigManager.IsConfigured());
            using (var main = new FrmMain())
            {
                Assert.NotNull(main.Icon);
            }
        }

        [Fact]
        public void ConfigJson_RoundTripsThroughConfigManager_UnderTurkishCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // tr-TR writes decimals with a comma and cases i/I differently, so culture-dependent
            // formatting during save or load would change the values read back.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                // The 123 ms part makes the date round-trip to the millisecond, not just to the
                // second.
                var lastSales = new DateTime(2026, 12, 9, 23, 59, 58, 123);
                var config = new AppConfig { IsConfigured = true };
                // Embedded quote marks check that string values are escaped in the stored text.
                config.Syveza.BaseUrl = "http://127.0.0.1:9/\"api\"";
                config.MikroERP.Password = "gizli\\"; // ends with a backslash; the strings after it keep their spaces
                config.Sync.LastSalesSync = lastSales;
                config.Sync.SalesTransferMethod = SalesTransferMethod.GroupedByDateAndStore;
                config.Mapping.StoreToDepo.Add(new StoreMapping { Pos312StoreId = 1001, StoreName = "Merkez Mağaza", MikroDepoNo = 2, Aktif = false });
                config.Mapping.PaymentTypeMapping.Add(new PaymentMapping { Pos312PaymentId = 3, MikroPaymentType = "KREDI_KARTI", MikroPaymentCode = "B01" });
                config.Mapping.DepartmentMappings.Add(new DepartmentMapping { Pos312DepartmentId = 1, Pos312TaxValue = 20.5m, MikroVergiPntr = 4, MikroVergiYuzde = 10m });
                // MikroVergiPntr is left unset here, so it has to come back as null rather than 0.
                config.Mapping.DepartmentMappings.Add(new DepartmentMapping { Pos312DepartmentId = 2 });
                Assert.True(ConfigManager.Update(config));

                var loaded = ConfigManager.Load();

                // NotSame shows that Load built a new object from the stored data.
                Assert.NotSame(config, loaded);
                Assert.Equal("http://127.0.0.1:9/\"api\"", loaded.Syveza.BaseUrl);
                Assert.Equal("gizli\\", loaded.MikroERP.Password);
                Assert.Equal(lastSales, loaded.Sync.LastSalesSync);
                // LastCariSync was never set, so it has to load as null.
                Assert.Null(loaded.Sync.LastCariSync);
                Assert.Equal(SalesTransferMethod.GroupedByDateAndStore, loaded.Sync.SalesTransferMethod);
                var store = Assert.Single(loaded.Mapping.StoreToDepo);
                Assert.Equal(("Merkez Mağaza", 1001, 2, false), (store.StoreName, store.Pos312StoreId, store.MikroDepoNo, store.Aktif));
                Assert.Equal("B01", Assert.Single(loaded.Mapping.PaymentTypeMapping).MikroPaymentCode);
                Assert.Equal(20.5m, loaded.Mapping.DepartmentMappings[0].Pos312TaxValue);
                Assert.Equal(4, loaded.Mapping.DepartmentMappings[0].MikroVergiPntr);
                Assert.Null(loaded.Mapping.DepartmentMappings[1].MikroVergiPntr);
            }
            finally
            {
                // Runs even when an assert fails, so the thread does not stay in Turkish culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SimpleJson_ReadsSyvezaIsoDates_AndSkipsUnknownKeys()
        {
            // The key DATE is upper case but has to fill date. The nested object under extra has
            // to be skipped, and 2e1 checks exponent notation.
            var json = "[{\"id\":\"a1\",\"DATE\":\"2026-12-09T10:15:00\",\"endDate\":null,\"extra\":{\"x\":[1,2]}," +
                       "\"sales\":[{\"status\":true,\"quantity\":1.5,\"returnUnitPrice\":2e1,\"prepareStartTime\":\"2026-12-09T10:14:59.250\"}]}]";

            var sales = SimpleJson.Deserialize<List<Pos312Sale>>(json);

            var sale = Assert.Single(sales);
            Assert.Equal(new DateTime(2026, 12, 9, 10, 15, 0), sale.date);
            Assert.Null(sale.endDate);
            // 30 equals the line's quantity 1.5 times its returnUnitPrice 2e1 = 20.
            Assert.Equal(30m, sale.TotalAmount);
            // The fractional .250 in the ISO string has to come back as 250 ms.
            Assert.Equal(new DateTime(2026, 12, 9, 10, 14, 59, 250), sale.sales[0].prepareStartTime);
        }
    }
}
