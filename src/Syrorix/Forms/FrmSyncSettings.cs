/*
 * Shows and edits the sync section of the shared configuration held in ConfigManager.Current. On
 * Load, LoadSyncSettings copies timestamps, status text and options into the controls. Each reset
 * button asks for confirmation, clears one or all timestamps, saves through ConfigManager.Save and
 * then reloads the form. Save copies the control values back into config.Sync, persists them and
 * closes with OK. The sales transfer method combo holds typed items, and each change of selection
 * refreshes the read-only description box beside it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;

namespace Syrorix.Forms
{
    public class FrmSyncSettings : Form
    {
        /// <summary>
        /// Outer container for the dates, status and options groups; LoadSyncSettings disables it
        /// as a whole when config.Sync is null, so none of the reset buttons or options inside can
        /// be used in that state.
        /// </summary>
        private GroupBox grpSyncData;
        /// <summary>
        /// Added straight to the form rather than into grpSyncData, so it can be shown while the
        /// group beneath it is disabled.
        /// </summary>
        private Label lblNoData;
        private GroupBox grpDates;
        private Label lblLastCariSync;
        private Label lblLastCariSyncValue;
        private Button btnResetCariDate;
        private Label lblLastStockSync;
        private Label lblLastStockSyncValue;
        private Button btnResetStockDate;
        private Label lblLastPriceSync;
        private Label lblLastPriceSyncValue;
        private Button btnResetPriceDate;
        private Label lblLastSalesSync;
        private Label lblLastSalesSyncValue;
        private Button btnResetSalesDate;
        private Label lblLastSuccessfulSync;
        private Label lblLastSuccessfulSyncValue;
        private Button btnResetAllDates;
        private GroupBox grpStatus;
        private Label lblLastSyncStatus;
        private Label lblLastSyncStatusValue;
        private Label lblLastSyncMessage;
        private TextBox txtLastSyncMessage;
        private GroupBox grpAutoSync;
        private CheckBox chkAutoSync;
        private NumericUpDown numIntervalMinutes;
        private Label lblIntervalMinutes;
        private GroupBox grpSyncOptions;
        private CheckBox chkSyncSales;
        private CheckBox chkSyncStock;
        private CheckBox chkSyncPrice;
        private CheckBox chkSyncProducts;
        private Button btnSave;
        private Button btnCancel;

        // Satış Aktarım Yöntemi
        private GroupBox grpSalesTransferMethod;
        private TextBox txtSalesTransferMethodDescription;
        private Label lblSalesTransferMethodDescTitle;
        private ComboBox cmbSalesTransferMethod;
        private Label lblSalesTransferMethodTitle;

        /// <summary>
        /// Dispose releases this container only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FrmSyncSettings()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent so every control exists by the time
            // LoadSyncSettings fills them.
            Load += FrmSyncSettings_Load;
        }

        private void FrmSyncSettings_Load(object sender, EventArgs e)
        {
            LoadSyncSettings();
        }

        /// <summary>
        /// Fills every control from config.Sync and is also called again after each reset, so it
        /// must rebuild state from scratch rather than assume a fresh form.
        /// </summary>
        private void LoadSyncSettings()
        {
            try
            {
                // Without a configuration the dialog warns and closes at once; no controls are
                // read or written.
                if (!ConfigManager.IsConfigured())
                {
                    MessageBox.Show("Henüz yapılandırma yapılmamış!", "Uyarı", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Close();
                    return;
                }

                var config = ConfigManager.Current;
                var sync = config.Sync;

                // Returning here skips filling the combo, so it stays empty and Save later falls
                // back to the default method.
                if (sync == null)
                {
                    lblNoData.Visible = true;
                    grpSyncData.Enabled = false;
                    return;
                }

                lblNoData.Visible = false;
                grpSyncData.Enabled = true;

                // Load values
                lblLastCariSyncValue.Text = sync.LastCariSync.HasValue ? sync.LastCariSync.Value.ToString("yyyy-MM-dd HH:mm:ss") : "Henüz yapılmadı";
                // Each nullable timestamp is shown with a four-digit year down to seconds on a
                // 24-hour clock, or the placeholder text when it has no value.
                lblLastStockSyncValue.Text = sync.LastStockSync.HasValue ? sync.LastStockSync.Value.ToString("yyyy-MM-dd HH:mm:ss") : "Henüz yapılmadı";
                lblLastPriceSyncValue.Text = sync.LastPriceSync.HasValue ? sync.LastPriceSync.Value.ToString("yyyy-MM-dd HH:mm:ss") : "Henüz yapılmadı";
                lblLastSalesSyncValue.Text = sync.LastSalesSync.HasValue ? sync.LastSalesSync.Value.ToString("yyyy-MM-dd HH:mm:ss") : "Henüz yapılmadı";
                lblLastSuccessfulSyncValue.Text = sync.LastSuccessfulSync.HasValue ? sync.LastSuccessfulSync.Value.ToString("yyyy-MM-dd HH:mm:ss") : "Henüz yapılmadı";
                // IsNullOrEmpty maps both null and the empty strings written by a full reset to
                // the placeholder text.
                lblLastSyncStatusValue.Text = string.IsNullOrEmpty(sync.LastSyncStatus) ? "Bilgi yok" : sync.LastSyncStatus;
                txtLastSyncMessage.Text = string.IsNullOrEmpty(sync.LastSyncMessage) ? "Mesaj yok" : sync.LastSyncMessage;

                // Sync options
                chkAutoSync.Checked = sync.AutoSync;
                // The NumericUpDown Value setter throws when the stored value lies outside 1–1440.
                // For example, 0 would throw and land in the catch below, leaving the controls
                // after this line unfilled.
                numIntervalMinutes.Value = sync.IntervalMinutes;
                chkSyncSales.Checked = sync.SyncSales;
                chkSyncStock.Checked = sync.SyncStock;
                chkSyncPrice.Checked = sync.SyncPrice;
                chkSyncProducts.Checked = sync.SyncProducts;

                // Satış Aktarım Yöntemi - ComboBox'ı doldur
                cmbSalesTransferMethod.Items.Clear();
                cmbSalesTransferMethod.Items.Add(new ComboBoxItem<SalesTransferMethod>(
                    SalesTransferMethod.IndividualSale,
                    "Her Satış Ayrı Fatura ve Tahsilat Makbuzu"));
                cmbSalesTransferMethod.Items.Add(new ComboBoxItem<SalesTransferMethod>(
                    SalesTransferMethod.GroupedByDateAndStore,
                    "Tarih+Mağaza Bazlı Gruplanmış"));

                // Eğer tanımsız veya geçersiz bir değer varsa, varsayılan değeri (IndividualSale) kullan
                SalesTransferMethod currentMethod = sync.SalesTransferMethod;
                // A stored 0 or a number that is no defined member becomes IndividualSale, and it
                // is saved at once. Merely opening the dialog can therefore change the persisted
                // configuration.
                if (currentMethod == 0 || 
                    !Enum.IsDefined(typeof(SalesTransferMethod), currentMethod))
                {
                    currentMethod = SalesTransferMethod.IndividualSale;
                    sync.SalesTransferMethod = currentMethod;  // Config'e de yaz
                    ConfigManager.Save();
                    Logger.Info("SalesTransferMethod tanımsız olduğu için varsayılan değer atandı ve kaydedildi: IndividualSale");
                }

                // After Clear the selection is empty, so setting SelectedItem here raises
                // SelectedIndexChanged, which updates the description.
                bool methodFound = false;
                foreach (ComboBoxItem<SalesTransferMethod> item in cmbSalesTransferMethod.Items)
                {
                    if (item.Value == currentMethod)
                    {
                        cmbSalesTransferMethod.SelectedItem = item;
                        methodFound = true;
                        break;
                    }
                }
                Logger.Info($"SalesTransferMethod yüklendi: {currentMethod}");
                
                // currentMethod is always a defined member by this point, so the fallback applies
                // only to a member that is not one of the two listed items.
                if (!methodFound && cmbSalesTransferMethod.Items.Count > 0)
                {
                    cmbSalesTransferMethod.SelectedIndex = 0;
                }

                // Açıklamayı yüklemek
                UpdateSalesTransferMethodDescription();

                Logger.Info("Senkronizasyon ayarları yüklendi");
            }
            catch (Exception ex)
            {
                // The form stays open with whatever controls were filled before the exception.
                MessageBox.Show($"Ayarlar yüklenirken hata oluştu!\n\n{ex.Message}",
                    "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Senkronizasyon ayarları yüklenirken hata", ex);
            }
        }

        /// <summary>
        /// Clears all five timestamps and blanks the status and message. A missing SyncConfig is
        /// created first so a reset also works from the no-data state, and the reload then finds a
        /// non-null Sync and re-enables the group.
        /// </summary>
        private void btnResetAllDates_Click(object sender, EventArgs e)
        {
            // Only a Yes answer proceeds; closing the box or answering No changes nothing.
            if (MessageBox.Show("Tüm senkronizasyon tarihleri sıfırlanacak!\n\nBu işlem sonrası bir sonraki senkronizasyonda TÜM VERILER yeniden aktarılacaktır.\n\nEmin misiniz?",
                "Onay", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                try
                {
                    var config = ConfigManager.Current;
                    if (config.Sync == null)
                        config.Sync = new SyncConfig();

                    config.Sync.LastCariSync = null;
                    config.Sync.LastStockSync = null;
                    config.Sync.LastPriceSync = null;
                    config.Sync.LastSalesSync = null;
                    config.Sync.LastSuccessfulSync = null;
                    config.Sync.LastSyncStatus = "";
                    config.Sync.LastSyncMessage = "";

                    ConfigManager.Save();
                    Logger.Info("Tüm senkronizasyon tarihleri sıfırlandı");
                    MessageBox.Show("Tüm senkronizasyon tarihleri sıfırlandı!", "Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    LoadSyncSettings();
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Tarihler sıfırlanırken hata oluştu!\n\n{ex.Message}",
                        "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Logger.Error("Senkronizasyon tarihleri sıfırlanırken hata", ex);
                }
            }
        }

        private void btnResetCariDate_Click(object sender, EventArgs e)
        {
            // Each per-category handler only asks for confirmation with its own text and delegates
            // the actual reset to ResetDate.
            if (MessageBox.Show("Cari kartları senkronizasyon tarihi sıfırlanacak!\n\nBu işlem sonrası bir sonraki senkronizasyonda TÜM CARİ KARTLAR yeniden aktarılacaktır.\n\nEmin misiniz?",
                "Onay", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                ResetDate(SyncDateType.Cari);
            }
        }

        private void btnResetStockDate_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Stok kartları senkronizasyon tarihi sıfırlanacak!\n\nBu işlem sonrası bir sonraki senkronizasyonda TÜM STOK KARTLARI yeniden aktarılacaktır.\n\nEmin misiniz?",
                "Onay", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                ResetDate(SyncDateType.Stock);
            }
        }

        private void btnResetPriceDate_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Fiyat senkronizasyon tarihi sıfırlanacak!\n\nBu işlem sonrası bir sonraki senkronizasyonda TÜM FİYATLAR yeniden aktarılacaktır.\n\nEmin misiniz?",
                "Onay", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                ResetDate(SyncDateType.Price);
            }
        }

        private void btnResetSalesDate_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Satış senkronizasyon tarihi sıfırlanacak!\n\nEmin misiniz?",
                "Onay", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                ResetDate(SyncDateType.Sales);
            }
        }

        /// <summary>
        /// Clears only the timestamp selected by dateType and leaves LastSuccessfulSync, status and
        /// message unchanged. The success box shows the enum member name, for example Stock.
        /// </summary>
        private void ResetDate(SyncDateType dateType)
        {
            try
            {
                var config = ConfigManager.Current;
                // Creating the section here means that a reset made while Sync was null makes the
                // next LoadSyncSettings show the full form.
                if (config.Sync == null)
                    config.Sync = new SyncConfig();

                switch (dateType)
                {
                    case SyncDateType.Cari:
                        config.Sync.LastCariSync = null;
                        Logger.Info("Cari senkronizasyon tarihi sıfırlandı");
                        break;
                    case SyncDateType.Stock:
                        config.Sync.LastStockSync = null;
                        Logger.Info("Stok senkronizasyon tarihi sıfırlandı");
                        break;
                    case SyncDateType.Price:
                        config.Sync.LastPriceSync = null;
                        Logger.Info("Fiyat senkronizasyon tarihi sıfırlandı");
                        break;
                    case SyncDateType.Sales:
                        config.Sync.LastSalesSync = null;
                        Logger.Info("Satış senkronizasyon tarihi sıfırlandı");
                        break;
                }

                ConfigManager.Save();
                MessageBox.Show($"{dateType} senkronizasyon tarihi sıfırlandı!", "Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The reload shows the cleared timestamp as its placeholder text.
                LoadSyncSettings();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Tarih sıfırlanırken hata oluştu!\n\n{ex.Message}",
                    "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error($"{dateType} senkronizasyon tarihi sıfırlanırken hata", ex);
            }
        }

        /// <summary>
        /// Writes only the options and the transfer method; timestamps and status remain as they
        /// are in config.Sync. On an exception, DialogResult is not set and the dialog stays open.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                var config = ConfigManager.Current;
                if (config.Sync == null)
                    config.Sync = new SyncConfig();

                config.Sync.AutoSync = chkAutoSync.Checked;
                // The control has no decimal places and is bounded to 1–1440, so the cast yields a
                // whole number of minutes in that range.
                config.Sync.IntervalMinutes = (int)numIntervalMinutes.Value;
                config.Sync.SyncSales = chkSyncSales.Checked;
                config.Sync.SyncStock = chkSyncStock.Checked;
                config.Sync.SyncPrice = chkSyncPrice.Checked;
                config.Sync.SyncProducts = chkSyncProducts.Checked;

                // Satış Aktarım Yöntemi ayarla
                if (cmbSalesTransferMethod.SelectedItem != null)
                {
                    var selectedItem = (ComboBoxItem<SalesTransferMethod>)cmbSalesTransferMethod.SelectedItem;
                    config.Sync.SalesTransferMethod = selectedItem.Value;
                    Logger.Info($"Satış aktarım yöntemi kaydedildi: {selectedItem.Value} ({selectedItem.Text})");
                }
                else
                {
                    // Eğer hiçbir şey seçilmediyse varsayılan değeri ata
                    config.Sync.SalesTransferMethod = SalesTransferMethod.IndividualSale;
                    Logger.Info("Satış aktarım yöntemi seçilmediği için varsayılan değer atandı: IndividualSale");
                }

                ConfigManager.Save();

                Logger.Info("Senkronizasyon ayarları kaydedildi");
                MessageBox.Show("Ayarlar kaydedildi!", "Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Gives a ShowDialog caller OK to mark the save; Close also ends the form when it
                // was opened with Show.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Ayarlar kaydedilirken hata oluştu!\n\n{ex.Message}",
                    "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Senkronizasyon ayarları kaydedilirken hata", ex);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel undoes nothing that was persisted earlier: resets and the load-time method
            // fallback were already saved.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void cmbSalesTransferMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSalesTransferMethodDescription();
        }

        /// <summary>
        /// The cast depends on LoadSyncSettings adding only ComboBoxItem&lt;SalesTransferMethod&gt;
        /// entries; the text comes from the selected value's GetDetailedDescription.
        /// </summary>
        private void UpdateSalesTransferMethodDescription()
        {
            if (cmbSalesTransferMethod.SelectedItem != null)
            {
                var selectedItem = (ComboBoxItem<SalesTransferMethod>)cmbSalesTransferMethod.SelectedItem;
                txtSalesTransferMethodDescription.Text = selectedItem.Value.GetDetailedDescription();
            }
            else
            {
                txtSalesTransferMethodDescription.Text = "Lütfen bir yöntem seçiniz.";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout with layout suspended until every property is set, and wires the
        /// button and combo events. The checkbox defaults (all checked) and the interval default of
        /// 15 minutes apply only until LoadSyncSettings overwrites them from a non-null Sync.
        /// </summary>
        private void InitializeComponent()
        {
            grpSyncData = new GroupBox();
            grpSyncOptions = new GroupBox();
            chkSyncSales = new CheckBox();
            chkSyncStock = new CheckBox();
            chkSyncPrice = new CheckBox();
            chkSyncProducts = new CheckBox();
            grpAutoSync = new GroupBox();
            chkAutoSync = new CheckBox();
            numIntervalMinutes = new NumericUpDown();
            lblIntervalMinutes = new Label();
            grpStatus = new GroupBox();
            lblLastSyncStatus = new Label();
            lblLastSyncStatusValue = new Label();
            lblLastSyncMessage = new Label();
            txtLastSyncMessage = new TextBox();
            grpDates = new GroupBox();
            btnResetAllDates = new Button();
            lblLastSuccessfulSync = new Label();
            lblLastSuccessfulSyncValue = new Label();
            lblLastCariSync = new Label();
            lblLastCariSyncValue = new Label();
            btnResetCariDate = new Button();
            lblLastStockSync = new Label();
            lblLastStockSyncValue = new Label();
            btnResetStockDate = new Button();
            lblLastPriceSync = new Label();
            lblLastPriceSyncValue = new Label();
            btnResetPriceDate = new Button();
            lblLastSalesSync = new Label();
            lblLastSalesSyncValue = new Label();
            btnResetSalesDate = new Button();
            lblNoData = new Label();
            btnSave = new Button();
            btnCancel = new Button();
            grpSalesTransferMethod = new GroupBox();
            lblSalesTransferMethodTitle = new Label();
            cmbSalesTransferMethod = new ComboBox();
            lblSalesTransferMethodDescTitle = new Label();
            txtSalesTransferMethodDescription = new TextBox();
            grpSyncData.SuspendLayout();
            grpSyncOptions.SuspendLayout();
            grpAutoSync.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numIntervalMinutes).BeginInit();
            grpStatus.SuspendLayout();
            grpDates.SuspendLayout();
            grpSalesTransferMethod.SuspendLayout();
            SuspendLayout();
            //
            // grpSyncData
            //
            grpSyncData.Controls.Add(grpSyncOptions);
            grpSyncData.Controls.Add(grpStatus);
            grpSyncData.Controls.Add(grpDates);
            grpSyncData.Location = new Point(12, 12);
            grpSyncData.Name = "grpSyncData";
            grpSyncData.Size = new Size(760, 610);
            grpSyncData.TabIndex = 0;
            grpSyncData.TabStop = false;
            grpSyncData.Text = "Senkronizasyon Verileri";
            //
            // grpSyncOptions
            //
            grpSyncOptions.Controls.Add(grpSalesTransferMethod);
            grpSyncOptions.Controls.Add(grpAutoSync);
            grpSyncOptions.Controls.Add(chkSyncSales);
            grpSyncOptions.Controls.Add(chkSyncStock);
            grpSyncOptions.Controls.Add(chkSyncPrice);
            grpSyncOptions.Controls.Add(chkSyncProducts);
            grpSyncOptions.Location = new Point(15, 421);
            grpSyncOptions.Name = "grpSyncOptions";
            grpSyncOptions.Size = new Size(730, 174);
            grpSyncOptions.TabIndex = 3;
            grpSyncOptions.TabStop = false;
            grpSyncOptions.Text = "Senkronizasyon Seçenekleri";
            //
            // chkSyncSales
            //
            chkSyncSales.AutoSize = true;
            chkSyncSales.Checked = true;
            chkSyncSales.CheckState = CheckState.Checked;
            chkSyncSales.Location = new Point(183, 119);
            chkSyncSales.Name = "chkSyncSales";
            chkSyncSales.Size = new Size(128, 17);
            chkSyncSales.TabIndex = 0;
            chkSyncSales.Text = "Satışları senkronize et";
            chkSyncSales.UseVisualStyleBackColor = true;
            //
            // chkSyncStock
            //
            chkSyncStock.AutoSize = true;
            chkSyncStock.Checked = true;
            chkSyncStock.CheckState = CheckState.Checked;
            chkSyncStock.Location = new Point(6, 119);
            chkSyncStock.Name = "chkSyncStock";
            chkSyncStock.Size = new Size(127, 17);
            chkSyncStock.TabIndex = 1;
            chkSyncStock.Text = "Stokları senkronize et";
            chkSyncStock.UseVisualStyleBackColor = true;
            //
            // chkSyncPrice
            //
            chkSyncPrice.AutoSize = true;
            chkSyncPrice.Checked = true;
            chkSyncPrice.CheckState = CheckState.Checked;
            chkSyncPrice.Location = new Point(183, 144);
            chkSyncPrice.Name = "chkSyncPrice";
            chkSyncPrice.Size = new Size(127, 17);
            chkSyncPrice.TabIndex = 2;
            chkSyncPrice.Text = "Fiyatları senkronize et";
            chkSyncPrice.UseVisualStyleBackColor = true;
            //
            // chkSyncProducts
            //
            chkSyncProducts.AutoSize = true;
            chkSyncProducts.Checked = true;
            chkSyncProducts.CheckState = CheckState.Checked;
            chkSyncProducts.Location = new Point(6, 144);
            chkSyncProducts.Name = "chkSyncProducts";
            chkSyncProducts.Size = new Size(128, 17);
            chkSyncProducts.TabIndex = 3;
            chkSyncProducts.Text = "Ürünleri senkronize et";
            chkSyncProducts.UseVisualStyleBackColor = true;
            //
            // grpAutoSync
            //
            grpAutoSync.Controls.Add(chkAutoSync);
            grpAutoSync.Controls.Add(numIntervalMinutes);
            grpAutoSync.Controls.Add(lblIntervalMinutes);
            grpAutoSync.Location = new Point(6, 19);
            grpAutoSync.Name = "grpAutoSync";
            grpAutoSync.Size = new Size(268, 80);
            grpAutoSync.TabIndex = 2;
            grpAutoSync.TabStop = false;
            grpAutoSync.Text = "Otomatik Senkronizasyon";
            //
            // chkAutoSync
            //
            chkAutoSync.AutoSize = true;
            chkAutoSync.Location = new Point(23, 25);
            chkAutoSync.Name = "chkAutoSync";
            chkAutoSync.Size = new Size(197, 17);
            chkAutoSync.TabIndex = 0;
            chkAutoSync.Text = "Otomatik senkronizasyonu etkinleştir";
            chkAutoSync.UseVisualStyleBackColor = true;
            //
            // numIntervalMinutes
            //
            numIntervalMinutes.Location = new Point(170, 48);
            numIntervalMinutes.Maximum = 1440;
            numIntervalMinutes.Minimum = 1;
            numIntervalMinutes.Name = "numIntervalMinutes";
            numIntervalMinutes.Size = new Size(80, 20);
            numIntervalMinutes.TabIndex = 2;
            numIntervalMinutes.Value = 15;
            //
            // lblIntervalMinutes
            //
            lblIntervalMinutes.AutoSize = true;
            lblIntervalMinutes.Location = new Point(20, 50);
            lblIntervalMinutes.Name = "lblIntervalMinutes";
            lblIntervalMinutes.Size = new Size(137, 13);
            lblIntervalMinutes.TabIndex = 1;
            lblIntervalMinutes.Text = "Senkronizasyon Aralığı (dk):";
            //
            // grpStatus
            //
            grpStatus.Controls.Add(lblLastSyncStatus);
            grpStatus.Controls.Add(lblLastSyncStatusValue);
            grpStatus.Controls.Add(lblLastSyncMessage);
            grpStatus.Controls.Add(txtLastSyncMessage);
            grpStatus.Location = new Point(15, 275);
            grpStatus.Name = "grpStatus";
            grpStatus.Size = new Size(730, 140);
            grpStatus.TabIndex = 1;
            grpStatus.TabStop = false;
            grpStatus.Text = "Son Senkronizasyon Durumu";
            //
            // lblLastSyncStatus
            //
            lblLastSyncStatus.AutoSize = true;
            lblLastSyncStatus.Location = new Point(20, 27);
            lblLastSyncStatus.Name = "lblLastSyncStatus";
            lblLastSyncStatus.Size = new Size(41, 13);
            lblLastSyncStatus.TabIndex = 0;
            lblLastSyncStatus.Text = "Durum:";
            //
            // lblLastSyncStatusValue
            //
            lblLastSyncStatusValue.AutoSize = true;
            lblLastSyncStatusValue.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            lblLastSyncStatusValue.Location = new Point(100, 27);
            lblLastSyncStatusValue.Name = "lblLastSyncStatusValue";
            lblLastSyncStatusValue.Size = new Size(61, 15);
            lblLastSyncStatusValue.TabIndex = 1;
            lblLastSyncStatusValue.Text = "Bilgi yok";
            //
            // lblLastSyncMessage
            //
            lblLastSyncMessage.AutoSize = true;
            lblLastSyncMessage.Location = new Point(20, 50);
            lblLastSyncMessage.Name = "lblLastSyncMessage";
            lblLastSyncMessage.Size = new Size(71, 13);
            lblLastSyncMessage.TabIndex = 2;
            lblLastSyncMessage.Text = "Detay Mesajı:";
            //
            // txtLastSyncMessage
            //
            txtLastSyncMessage.Location = new Point(23, 70);
            txtLastSyncMessage.Multiline = true;
            txtLastSyncMessage.Name = "txtLastSyncMessage";
            txtLastSyncMessage.ReadOnly = true;
            txtLastSyncMessage.ScrollBars = ScrollBars.Vertical;
            txtLastSyncMessage.Size = new Size(687, 55);
            txtLastSyncMessage.TabIndex = 3;
            //
            // grpDates
            //
            grpDates.Controls.Add(btnResetAllDates);
            grpDates.Controls.Add(lblLastSuccessfulSync);
            grpDates.Controls.Add(lblLastSuccessfulSyncValue);
            grpDates.Controls.Add(lblLastCariSync);
            grpDates.Controls.Add(lblLastCariSyncValue);
            grpDates.Controls.Add(btnResetCariDate);
            grpDates.Controls.Add(lblLastStockSync);
            grpDates.Controls.Add(lblLastStockSyncValue);
            grpDates.Controls.Add(btnResetStockDate);
            grpDates.Controls.Add(lblLastPriceSync);
            grpDates.Controls.Add(lblLastPriceSyncValue);
            grpDates.Controls.Add(btnResetPriceDate);
            grpDates.Controls.Add(lblLastSalesSync);
            grpDates.Controls.Add(lblLastSalesSyncValue);
            grpDates.Controls.Add(btnResetSalesDate);
            grpDates.Location = new Point(15, 25);
            grpDates.Name = "grpDates";
            grpDates.Size = new Size(730, 240);
            grpDates.TabIndex = 0;
            grpDates.TabStop = false;
            grpDates.Text = "Senkronizasyon Tarihleri";
            //
            // btnResetAllDates
            //
            btnResetAllDates.BackColor = Color.FromArgb(255, 128, 128);
            btnResetAllDates.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            btnResetAllDates.Location = new Point(23, 195);
            btnResetAllDates.Name = "btnResetAllDates";
            btnResetAllDates.Size = new Size(687, 30);
            btnResetAllDates.TabIndex = 8;
            btnResetAllDates.Text = "?? TÜM TARİHLERİ SIFIRLA (Dikkat: Tüm veriler yeniden senkronize edilecek!)";
            btnResetAllDates.UseVisualStyleBackColor = false;
            btnResetAllDates.Click += btnResetAllDates_Click;
            //
            // lblLastSuccessfulSync
            //
            lblLastSuccessfulSync.AutoSize = true;
            lblLastSuccessfulSync.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            lblLastSuccessfulSync.Location = new Point(20, 27);
            lblLastSuccessfulSync.Name = "lblLastSuccessfulSync";
            lblLastSuccessfulSync.Size = new Size(171, 13);
            lblLastSuccessfulSync.TabIndex = 0;
            lblLastSuccessfulSync.Text = "Son Başarılı Senkronizasyon:";
            //
            // lblLastSuccessfulSyncValue
            //
            lblLastSuccessfulSyncValue.AutoSize = true;
            lblLastSuccessfulSyncValue.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            lblLastSuccessfulSyncValue.ForeColor = Color.Green;
            lblLastSuccessfulSyncValue.Location = new Point(220, 27);
            lblLastSuccessfulSyncValue.Name = "lblLastSuccessfulSyncValue";
            lblLastSuccessfulSyncValue.Size = new Size(114, 15);
            lblLastSuccessfulSyncValue.TabIndex = 0;
            lblLastSuccessfulSyncValue.Text = "Henüz yapılmadı";
            //
            // lblLastCariSync
            //
            lblLastCariSync.AutoSize = true;
            lblLastCariSync.Location = new Point(20, 57);
            lblLastCariSync.Name = "lblLastCariSync";
            lblLastCariSync.Size = new Size(169, 13);
            lblLastCariSync.TabIndex = 0;
            lblLastCariSync.Text = "Son Cari Kartları Senkronizasyonu:";
            //
            // lblLastCariSyncValue
            //
            lblLastCariSyncValue.AutoSize = true;
            lblLastCariSyncValue.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            lblLastCariSyncValue.Location = new Point(220, 57);
            lblLastCariSyncValue.Name = "lblLastCariSyncValue";
            lblLastCariSyncValue.Size = new Size(114, 15);
            lblLastCariSyncValue.TabIndex = 0;
            lblLastCariSyncValue.Text = "Henüz yapılmadı";
            //
            // btnResetCariDate
            //
            btnResetCariDate.Location = new Point(600, 53);
            btnResetCariDate.Name = "btnResetCariDate";
            btnResetCariDate.Size = new Size(110, 23);
            btnResetCariDate.TabIndex = 1;
            btnResetCariDate.Text = "Tarihi Sıfırla";
            btnResetCariDate.UseVisualStyleBackColor = true;
            btnResetCariDate.Click += btnResetCariDate_Click;
            //
            // lblLastStockSync
            //
            lblLastStockSync.AutoSize = true;
            lblLastStockSync.Location = new Point(20, 92);
            lblLastStockSync.Name = "lblLastStockSync";
            lblLastStockSync.Size = new Size(173, 13);
            lblLastStockSync.TabIndex = 2;
            lblLastStockSync.Text = "Son Stok Kartları Senkronizasyonu:";
            //
            // lblLastStockSyncValue
            //
            lblLastStockSyncValue.AutoSize = true;
            lblLastStockSyncValue.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            lblLastStockSyncValue.Location = new Point(220, 92);
            lblLastStockSyncValue.Name = "lblLastStockSyncValue";
            lblLastStockSyncValue.Size = new Size(114, 15);
            lblLastStockSyncValue.TabIndex = 3;
            lblLastStockSyncValue.Text = "Henüz yapılmadı";
            //
            // btnResetStockDate
            //
            btnResetStockDate.Location = new Point(600, 88);
            btnResetStockDate.Name = "btnResetStockDate";
            btnResetStockDate.Size = new Size(110, 23);
            btnResetStockDate.TabIndex = 4;
            btnResetStockDate.Text = "Tarihi Sıfırla";
            btnResetStockDate.UseVisualStyleBackColor = true;
            btnResetStockDate.Click += btnResetStockDate_Click;
            //
            // lblLastPriceSync
            //
            lblLastPriceSync.AutoSize = true;
            lblLastPriceSync.Location = new Point(20, 127);
            lblLastPriceSync.Name = "lblLastPriceSync";
            lblLastPriceSync.Size = new Size(138, 13);
            lblLastPriceSync.TabIndex = 2;
            lblLastPriceSync.Text = "Son Fiyat Senkronizasyonu:";
            //
            // lblLastPriceSyncValue
            //
            lblLastPriceSyncValue.AutoSize = true;
            lblLastPriceSyncValue.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            lblLastPriceSyncValue.Location = new Point(220, 127);
            lblLastPriceSyncValue.Name = "lblLastPriceSyncValue";
            lblLastPriceSyncValue.Size = new Size(114, 15);
            lblLastPriceSyncValue.TabIndex = 3;
            lblLastPriceSyncValue.Text = "Henüz yapılmadı";
            //
            // btnResetPriceDate
            //
            btnResetPriceDate.Location = new Point(600, 123);
            btnResetPriceDate.Name = "btnResetPriceDate";
            btnResetPriceDate.Size = new Size(110, 23);
            btnResetPriceDate.TabIndex = 4;
            btnResetPriceDate.Text = "Tarihi Sıfırla";
            btnResetPriceDate.UseVisualStyleBackColor = true;
            btnResetPriceDate.Click += btnResetPriceDate_Click;
            //
            // lblLastSalesSync
            //
            lblLastSalesSync.AutoSize = true;
            lblLastSalesSync.Location = new Point(20, 162);
            lblLastSalesSync.Name = "lblLastSalesSync";
            lblLastSalesSync.Size = new Size(139, 13);
            lblLastSalesSync.TabIndex = 5;
            lblLastSalesSync.Text = "Son Satış Senkronizasyonu:";
            //
            // lblLastSalesSyncValue
            //
            lblLastSalesSyncValue.AutoSize = true;
            lblLastSalesSyncValue.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            lblLastSalesSyncValue.Location = new Point(220, 162);
            lblLastSalesSyncValue.Name = "lblLastSalesSyncValue";
            lblLastSalesSyncValue.Size = new Size(114, 15);
            lblLastSalesSyncValue.TabIndex = 6;
            lblLastSalesSyncValue.Text = "Henüz yapılmadı";
            //
            // btnResetSalesDate
            //
            btnResetSalesDate.Location = new Point(600, 158);
            btnResetSalesDate.Name = "btnResetSalesDate";
            btnResetSalesDate.Size = new Size(110, 23);
            btnResetSalesDate.TabIndex = 7;
            btnResetSalesDate.Text = "Tarihi Sıfırla";
            btnResetSalesDate.UseVisualStyleBackColor = true;
            btnResetSalesDate.Click += btnResetSalesDate_Click;
            //
            // lblNoData
            //
            lblNoData.AutoSize = true;
            lblNoData.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            lblNoData.ForeColor = Color.Red;
            lblNoData.Location = new Point(220, 300);
            lblNoData.Name = "lblNoData";
            lblNoData.Size = new Size(338, 20);
            lblNoData.TabIndex = 0;
            lblNoData.Text = "Henüz senkronizasyon verisi bulunmuyor!";
            lblNoData.Visible = false;
            //
            // btnSave
            //
            btnSave.BackColor = Color.FromArgb(0, 192, 0);
            btnSave.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            btnSave.ForeColor = Color.White;
            btnSave.Location = new Point(580, 635);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(100, 35);
            btnSave.TabIndex = 1;
            btnSave.Text = "Kaydet";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += btnSave_Click;
            //
            // btnCancel
            //
            btnCancel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(162)));
            btnCancel.Location = new Point(686, 635);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(86, 35);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "İptal";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            //
            // grpSalesTransferMethod
            //
            grpSalesTransferMethod.Controls.Add(txtSalesTransferMethodDescription);
            grpSalesTransferMethod.Controls.Add(lblSalesTransferMethodDescTitle);
            grpSalesTransferMethod.Controls.Add(cmbSalesTransferMethod);
            grpSalesTransferMethod.Controls.Add(lblSalesTransferMethodTitle);
            grpSalesTransferMethod.Location = new Point(368, 13);
            grpSalesTransferMethod.Name = "grpSalesTransferMethod";
            grpSalesTransferMethod.Size = new Size(342, 148);
            grpSalesTransferMethod.TabIndex = 4;
            grpSalesTransferMethod.TabStop = false;
            grpSalesTransferMethod.Text = "Satış Aktarım Yöntemi";
            //
            // lblSalesTransferMethodTitle
            //
            lblSalesTransferMethodTitle.AutoSize = true;
            lblSalesTransferMethodTitle.Location = new Point(16, 16);
            lblSalesTransferMethodTitle.Name = "lblSalesTransferMethodTitle";
            lblSalesTransferMethodTitle.Size = new Size(86, 13);
            lblSalesTransferMethodTitle.TabIndex = 0;
            lblSalesTransferMethodTitle.Text = "Aktarım Yöntemi:";
            //
            // cmbSalesTransferMethod
            //
            cmbSalesTransferMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSalesTransferMethod.FormattingEnabled = true;
            cmbSalesTransferMethod.Location = new Point(19, 32);
            cmbSalesTransferMethod.Name = "cmbSalesTransferMethod";
            cmbSalesTransferMethod.Size = new Size(317, 21);
            cmbSalesTransferMethod.TabIndex = 1;
            cmbSalesTransferMethod.SelectedIndexChanged += cmbSalesTransferMethod_SelectedIndexChanged;
            //
            // lblSalesTransferMethodDescTitle
            //
            lblSalesTransferMethodDescTitle.AutoSize = true;
            lblSalesTransferMethodDescTitle.Location = new Point(16, 59);
            lblSalesTransferMethodDescTitle.Name = "lblSalesTransferMethodDescTitle";
            lblSalesTransferMethodDescTitle.Size = new Size(53, 13);
            lblSalesTransferMethodDescTitle.TabIndex = 2;
            lblSalesTransferMethodDescTitle.Text = "Açıklama:";
            //
            // txtSalesTransferMethodDescription
            //
            txtSalesTransferMethodDescription.Location = new Point(19, 75);
            txtSalesTransferMethodDescription.Multiline = true;
            txtSalesTransferMethodDescription.Name = "txtSalesTransferMethodDescription";
            txtSalesTransferMethodDescription.ReadOnly = true;
            txtSalesTransferMethodDescription.ScrollBars = ScrollBars.Vertical;
            txtSalesTransferMethodDescription.Size = new Size(317, 56);
            txtSalesTransferMethodDescription.TabIndex = 3;
            //
            // FrmSyncSettings
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(787, 682);
            Controls.Add(btnCancel);
            Controls.Add(btnSave);
            Controls.Add(lblNoData);
            Controls.Add(grpSyncData);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmSyncSettings";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Senkronizasyon Ayarları";
            grpSyncData.ResumeLayout(false);
            grpSyncOptions.ResumeLayout(false);
            grpSyncOptions.PerformLayout();
            grpAutoSync.ResumeLayout(false);
            grpAutoSync.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numIntervalMinutes).EndInit();
            grpStatus.ResumeLayout(false);
            grpStatus.PerformLayout();
            grpDates.ResumeLayout(false);
            grpDates.PerformLayout();
            grpSalesTransferMethod.ResumeLayout(false);
            grpSalesTransferMethod.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        // Helper class for ComboBox items
        private class ComboBoxItem<T>
        {
            /// <summary>
            /// Holds the enum value read back by Save and by the description update, next to its
            /// display text.
            /// </summary>
            public T Value { get; set; }
            public string Text { get; set; }

            public ComboBoxItem(T value, string text)
            {
                Value = value;
                Text = text;
            }

            /// <summary>
            /// No DisplayMember is set, so the ComboBox draws each item with ToString; this decides
            /// the visible label.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Selects which single timestamp ResetDate clears; the member name also appears in the
        /// success message and the error log.
        /// </summary>
        private enum SyncDateType
        {
            Cari,
            Stock,
            Price,
            Sales
        }
    }
}
