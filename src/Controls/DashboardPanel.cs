/*
 * A WinForms user control that shows three count cards (stock, customers, today's sales), the
 * connection state of the MikroERP database and the Syveza API, and the last sync times. When the
 * control loads outside the designer, RefreshDashboard runs three steps one after another on a
 * thread-pool thread: counts, connection check, then sync info. Each step changes labels only
 * through Invoke, which runs the change on the UI thread. All settings come from
 * ConfigManager.Current. Most failures are caught and shown as placeholder text, such as "-" or
 * "Hata", instead of being thrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Services;

namespace Syrorix.Controls
{
    public class DashboardPanel : UserControl
    {
        private GroupBox groupBoxGenel;
        private Panel panelStokCard;
        private Label lblStokTitle;
        private Label lblStokCount;
        private Panel panelCariCard;
        private Label lblCariCount;
        private Label lblCariTitle;
        private Panel panelSatisCard;
        private Label lblSatisCount;
        private Label lblSatisTitle;
        private GroupBox groupBoxSync;
        private Label lblCariSync;
        private Label lblStokSync;
        private Label lblSatisSync;
        private Label lblSonrakiSync;
        private GroupBox groupBoxConnection;
        private Label lblPos312Status;
        private Label lblMikroERPStatus;
        /// <summary>
        /// Disposed in Dispose together with the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DashboardPanel()
        {
            InitializeComponent();
        }

        private void DashboardPanel_Load(object sender, EventArgs e)
        {
            // The designer also runs Load, so without this guard opening the control in the
            // designer would try to reach the services.
            if (this.DesignMode) return;
            // The returned Task is not awaited, so Load returns at once; any exception stays
            // inside that Task and is not seen here.
            RefreshDashboard();
        }

        /// <summary>
        /// Task.Run keeps the blocking service calls off the UI thread. That is why every label
        /// write below goes through Invoke. Each step is awaited, so the steps never overlap.
        /// </summary>
        public async System.Threading.Tasks.Task RefreshDashboard()
        {
            // Arka planda çalıştır (hata, panel kapandıktan sonraki Invoke dahil, dönen Task'ta kalır)
            await System.Threading.Tasks.Task.Run(async () =>
            {
                await LoadDashboardStats();
                await CheckConnectionStatus();
                LoadLastSyncInfo();
            });
        }

        private async System.Threading.Tasks.Task LoadDashboardStats()
        {
            try
            {
                // Without configuration no service is contacted, and all three cards show "-".
                if (!ConfigManager.IsConfigured())
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        lblStokCount.Text = "-";
                        lblCariCount.Text = "-";
                        lblSatisCount.Text = "-";
                    }));
                    return;
                }

                // MikroERP'ten stok ve cari say
                using (var service = new MikroERPDataService(ConfigManager.Current.MikroERP))
                {
                    // These calls are synchronous; an exception from either skips the sales lookup
                    // and reaches the outer catch, which marks all three cards "Hata".
                    int stokCount = service.GetStockCount();
                    int cariCount = service.GetCustomerCount();

                    this.Invoke((MethodInvoker)(() =>
                    {
                        // "N0" adds group separators and no decimals, for example 12345 becomes
                        // "12,345" under en-US or "12.345" under tr-TR.
                        lblStokCount.Text = stokCount.ToString("N0");
                        lblCariCount.Text = cariCount.ToString("N0");
                    }));
                }

                // Syveza'den bugünkü satış sayısını al
                try
                {
                    // Sales errors are caught here, so they reset only the sales card and leave
                    // the stock and customer counts shown. A failed login or an unsuccessful
                    // result leaves the sales label unchanged.
                    using (var client = new Pos312ApiClient(ConfigManager.Current.Syveza))
                    {
                        var loginResult = await client.LoginAsync();
                        if (loginResult.Success)
                        {
                            var today = DateTime.Today;
                            // The range covers today from 00:00:00 to 23:59:59, one second before
                            // the next midnight.
                            var salesResult = await client.GetSalesAsync(today, today.AddDays(1).AddSeconds(-1));

                            if (salesResult.Success && salesResult.Data != null)
                            {
                                // This counts the returned sale records; it does not sum amounts.
                                int salesCount = salesResult.Data.Count;
                                this.Invoke((MethodInvoker)(() =>
                                {
                                    lblSatisCount.Text = salesCount.ToString("N0");
                                }));
                            }
                        }
                    }
                }
                catch
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        lblSatisCount.Text = "-";
                    }));
                }
            }
            catch
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    lblStokCount.Text = "Hata";
                    lblCariCount.Text = "Hata";
                    lblSatisCount.Text = "Hata";
                }));
            }
        }

        /// <summary>
        /// Each backend is probed in its own try, so a failure on one still lets the other report.
        /// Both labels are then set in one Invoke.
        /// </summary>
        private async System.Threading.Tasks.Task CheckConnectionStatus()
        {
            try
            {
                if (!ConfigManager.IsConfigured())
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        lblPos312Status.Text = "• Syveza API:   ?? Yapılandırılmamış";
                        lblMikroERPStatus.Text = "• MikroERP SQL: ?? Yapılandırılmamış";
                    }));
                    return;
                }

                // MikroERP bağlantısı
                bool mikroERPOk = false;
                string mikroERPDb = "";
                try
                {
                    using (var service = new MikroERPDataService(ConfigManager.Current.MikroERP))
                    {
                        string message;
                        mikroERPOk = service.TestConnection(out message);
                        // The database name is read only after the test returns, and it is shown
                        // only when the test succeeded.
                        mikroERPDb = ConfigManager.Current.MikroERP.Database;
                    }
                }
                catch { }

                // Syveza bağlantısı
                bool pos312Ok = false;
                try
                {
                    using (var client = new Pos312ApiClient(ConfigManager.Current.Syveza))
                    {
                        var result = await client.LoginAsync();
                        // The API counts as connected when a fresh login succeeds; this login is
                        // separate from the one used for the sales count.
                        pos312Ok = result.Success;
                    }
                }
                catch { }

                // UI güncelle
                this.Invoke((MethodInvoker)(() =>
                {
                    lblPos312Status.Text = pos312Ok
                        ? "• Syveza API:   ?? Bağlı"
                        : "• Syveza API:   ?? Bağlantı Hatası";

                    lblMikroERPStatus.Text = mikroERPOk
                        ? "• MikroERP SQL: ?? Bağlı (" + mikroERPDb + ")"
                        : "• MikroERP SQL: ?? Bağlantı Hatası";
                }));
            }
            catch { }
        }

        /// <summary>
        /// The whole body runs inside Invoke, so the config is read on the UI thread.
        /// </summary>
        private void LoadLastSyncInfo()
        {
            try
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    // With no sync settings, all four labels are reset to their "not yet"
                    // defaults.
                    if (ConfigManager.Current.Sync == null)
                    {
                        lblCariSync.Text = "• Cari: Henüz yapılmadı";
                        lblStokSync.Text = "• Stok: Henüz yapılmadı";
                        lblSatisSync.Text = "• Satış: Henüz yapılmadı";
                        lblSonrakiSync.Text = "• Sonraki: -";
                    }
                    else
                    {
                        var sync = ConfigManager.Current.Sync;

                        // Son cari ve stok senkronizasyon zamanları varsa göster
                        if (sync.LastCariSync.HasValue)
                        {
                            // Uses a 24-hour format. When no value exists, the label keeps its
                            // current text.
                            lblCariSync.Text = "• Cari: " + sync.LastCariSync.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        }

                        if (sync.LastStockSync.HasValue)
                        {
                            lblStokSync.Text = "• Stok: " + sync.LastStockSync.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        }

                        // The sales and next-sync lines are fixed here whatever the settings hold.
                        lblSatisSync.Text = "• Satış: Henüz yapılmadı";
                        lblSonrakiSync.Text = "• Sonraki: Manuel";
                    }
                }));
            }
            catch { }
        }

        /// <summary>
        /// Disposes the component container, then lets the base class dispose the control and its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Three 180x48 cards sit at x=20, 220 and 420 in the top group, the
        /// sync group sits below at y=89, and the connection group sits to the right at x=630.
        /// SuspendLayout and ResumeLayout batch the layout work, and the Load handler is attached
        /// at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxGenel = new System.Windows.Forms.GroupBox();
            this.panelSatisCard = new System.Windows.Forms.Panel();
            this.lblSatisCount = new System.Windows.Forms.Label();
            this.lblSatisTitle = new System.Windows.Forms.Label();
            this.panelCariCard = new System.Windows.Forms.Panel();
            this.lblCariCount = new System.Windows.Forms.Label();
            this.lblCariTitle = new System.Windows.Forms.Label();
            this.panelStokCard = new System.Windows.Forms.Panel();
            this.lblStokCount = new System.Windows.Forms.Label();
            this.lblStokTitle = new System.Windows.Forms.Label();
            this.groupBoxSync = new System.Windows.Forms.GroupBox();
            this.lblSonrakiSync = new System.Windows.Forms.Label();
            this.lblSatisSync = new System.Windows.Forms.Label();
            this.lblStokSync = new System.Windows.Forms.Label();
            this.lblCariSync = new System.Windows.Forms.Label();
            this.groupBoxConnection = new System.Windows.Forms.GroupBox();
            this.lblMikroERPStatus = new System.Windows.Forms.Label();
            this.lblPos312Status = new System.Windows.Forms.Label();
            this.groupBoxGenel.SuspendLayout();
            this.panelSatisCard.SuspendLayout();
            this.panelCariCard.SuspendLayout();
            this.panelStokCard.SuspendLayout();
            this.groupBoxSync.SuspendLayout();
            this.groupBoxConnection.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxGenel
            // 
            this.groupBoxGenel.Controls.Add(this.panelSatisCard);
            this.groupBoxGenel.Controls.Add(this.panelCariCard);
            this.groupBoxGenel.Controls.Add(this.panelStokCard);
            this.groupBoxGenel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.groupBoxGenel.Location = new System.Drawing.Point(3, 3);
            this.groupBoxGenel.Name = "groupBoxGenel";
            this.groupBoxGenel.Size = new System.Drawing.Size(620, 80);
            this.groupBoxGenel.TabIndex = 0;
            this.groupBoxGenel.TabStop = false;
            this.groupBoxGenel.Text = "?? GENEL DURUM";
            // 
            // panelSatisCard
            // 
            this.panelSatisCard.BackColor = System.Drawing.Color.FromArgb(255, 245, 230);
            this.panelSatisCard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSatisCard.Controls.Add(this.lblSatisCount);
            this.panelSatisCard.Controls.Add(this.lblSatisTitle);
            this.panelSatisCard.Location = new System.Drawing.Point(420, 22);
            this.panelSatisCard.Name = "panelSatisCard";
            this.panelSatisCard.Size = new System.Drawing.Size(180, 48);
            this.panelSatisCard.TabIndex = 2;
            // 
            // lblSatisCount
            // 
            this.lblSatisCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSatisCount.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblSatisCount.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblSatisCount.Location = new System.Drawing.Point(0, 18);
            this.lblSatisCount.Name = "lblSatisCount";
            this.lblSatisCount.Size = new System.Drawing.Size(178, 28);
            this.lblSatisCount.TabIndex = 1;
            this.lblSatisCount.Text = "-";
            this.lblSatisCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSatisTitle
            // 
            this.lblSatisTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSatisTitle.Font = new System.Drawing.Font("Tahoma", 8F);
            this.lblSatisTitle.ForeColor = System.Drawing.Color.Gray;
            this.lblSatisTitle.Location = new System.Drawing.Point(0, 0);
            this.lblSatisTitle.Name = "lblSatisTitle";
            this.lblSatisTitle.Size = new System.Drawing.Size(178, 18);
            this.lblSatisTitle.TabIndex = 0;
            this.lblSatisTitle.Text = "?? SATIŞLAR (Bugün)";
            this.lblSatisTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelCariCard
            // 
            this.panelCariCard.BackColor = System.Drawing.Color.FromArgb(230, 245, 255);
            this.panelCariCard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCariCard.Controls.Add(this.lblCariCount);
            this.panelCariCard.Controls.Add(this.lblCariTitle);
            this.panelCariCard.Location = new System.Drawing.Point(220, 22);
            this.panelCariCard.Name = "panelCariCard";
            this.panelCariCard.Size = new System.Drawing.Size(180, 48);
            this.panelCariCard.TabIndex = 1;
            // 
            // lblCariCount
            // 
            this.lblCariCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCariCount.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblCariCount.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lblCariCount.Location = new System.Drawing.Point(0, 18);
            this.lblCariCount.Name = "lblCariCount";
            this.lblCariCount.Size = new System.Drawing.Size(178, 28);
            this.lblCariCount.TabIndex = 1;
            this.lblCariCount.Text = "-";
            this.lblCariCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCariTitle
            // 
            this.lblCariTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCariTitle.Font = new System.Drawing.Font("Tahoma", 8F);
            this.lblCariTitle.ForeColor = System.Drawing.Color.Gray;
            this.lblCariTitle.Location = new System.Drawing.Point(0, 0);
            this.lblCariTitle.Name = "lblCariTitle";
            this.lblCariTitle.Size = new System.Drawing.Size(178, 18);
            this.lblCariTitle.TabIndex = 0;
            this.lblCariTitle.Text = "?? CARİLER (Toplam)";
            this.lblCariTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelStokCard
            // 
            this.panelStokCard.BackColor = System.Drawing.Color.FromArgb(230, 255, 230);
            this.panelStokCard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelStokCard.Controls.Add(this.lblStokCount);
            this.panelStokCard.Controls.Add(this.lblStokTitle);
            this.panelStokCard.Location = new System.Drawing.Point(20, 22);
            this.panelStokCard.Name = "panelStokCard";
            this.panelStokCard.Size = new System.Drawing.Size(180, 48);
            this.panelStokCard.TabIndex = 0;
            // 
            // lblStokCount
            // 
            this.lblStokCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStokCount.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblStokCount.ForeColor = System.Drawing.Color.ForestGreen;
            this.lblStokCount.Location = new System.Drawing.Point(0, 18);
            this.lblStokCount.Name = "lblStokCount";
            this.lblStokCount.Size = new System.Drawing.Size(178, 28);
            this.lblStokCount.TabIndex = 1;
            this.lblStokCount.Text = "-";
            this.lblStokCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblStokTitle
            // 
            this.lblStokTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblStokTitle.Font = new System.Drawing.Font("Tahoma", 8F);
            this.lblStokTitle.ForeColor = System.Drawing.Color.Gray;
            this.lblStokTitle.Location = new System.Drawing.Point(0, 0);
            this.lblStokTitle.Name = "lblStokTitle";
            this.lblStokTitle.Size = new System.Drawing.Size(178, 18);
            this.lblStokTitle.TabIndex = 0;
            this.lblStokTitle.Text = "?? STOKLAR (Toplam)";
            this.lblStokTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBoxSync
            // 
            this.groupBoxSync.Controls.Add(this.lblSonrakiSync);
            this.groupBoxSync.Controls.Add(this.lblSatisSync);
            this.groupBoxSync.Controls.Add(this.lblStokSync);
            this.groupBoxSync.Controls.Add(this.lblCariSync);
            this.groupBoxSync.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.groupBoxSync.Location = new System.Drawing.Point(3, 89);
            this.groupBoxSync.Name = "groupBoxSync";
            this.groupBoxSync.Size = new System.Drawing.Size(620, 65);
            this.groupBoxSync.TabIndex = 1;
            this.groupBoxSync.TabStop = false;
            this.groupBoxSync.Text = "?? SON SENKRONİZASYONLAR";
            // 
            // lblSonrakiSync
            // 
            this.lblSonrakiSync.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblSonrakiSync.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblSonrakiSync.Location = new System.Drawing.Point(420, 40);
            this.lblSonrakiSync.Name = "lblSonrakiSync";
            this.lblSonrakiSync.Size = new System.Drawing.Size(190, 18);
            this.lblSonrakiSync.TabIndex = 3;
            this.lblSonrakiSync.Text = "• Sonraki: -";
            // 
            // lblSatisSync
            // 
            this.lblSatisSync.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblSatisSync.Location = new System.Drawing.Point(420, 18);
            this.lblSatisSync.Name = "lblSatisSync";
            this.lblSatisSync.Size = new System.Drawing.Size(190, 18);
            this.lblSatisSync.TabIndex = 2;
            this.lblSatisSync.Text = "• Satış: Henüz yapılmadı";
            // 
            // lblStokSync
            // 
            this.lblStokSync.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblStokSync.Location = new System.Drawing.Point(10, 40);
            this.lblStokSync.Name = "lblStokSync";
            this.lblStokSync.Size = new System.Drawing.Size(380, 18);
            this.lblStokSync.TabIndex = 1;
            this.lblStokSync.Text = "• Stok: Henüz yapılmadı";
            // 
            // lblCariSync
            // 
            this.lblCariSync.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblCariSync.Location = new System.Drawing.Point(10, 18);
            this.lblCariSync.Name = "lblCariSync";
            this.lblCariSync.Size = new System.Drawing.Size(380, 18);
            this.lblCariSync.TabIndex = 0;
            this.lblCariSync.Text = "• Cari: Henüz yapılmadı";
            // 
            // groupBoxConnection
            // 
            this.groupBoxConnection.Controls.Add(this.lblMikroERPStatus);
            this.groupBoxConnection.Controls.Add(this.lblPos312Status);
            this.groupBoxConnection.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.groupBoxConnection.Location = new System.Drawing.Point(630, 3);
            this.groupBoxConnection.Name = "groupBoxConnection";
            this.groupBoxConnection.Size = new System.Drawing.Size(300, 80);
            this.groupBoxConnection.TabIndex = 2;
            this.groupBoxConnection.TabStop = false;
            this.groupBoxConnection.Text = "?? BAĞLANTI DURUMU";
            // 
            // lblMikroERPStatus
            // 
            this.lblMikroERPStatus.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblMikroERPStatus.Location = new System.Drawing.Point(10, 45);
            this.lblMikroERPStatus.Name = "lblMikroERPStatus";
            this.lblMikroERPStatus.Size = new System.Drawing.Size(280, 20);
            this.lblMikroERPStatus.TabIndex = 1;
            this.lblMikroERPStatus.Text = "• MikroERP SQL: ? Kontrol ediliyor...";
            // 
            // lblPos312Status
            // 
            this.lblPos312Status.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblPos312Status.Location = new System.Drawing.Point(10, 22);
            this.lblPos312Status.Name = "lblPos312Status";
            this.lblPos312Status.Size = new System.Drawing.Size(280, 20);
            this.lblPos312Status.TabIndex = 0;
            this.lblPos312Status.Text = "• Syveza API:   ? Kontrol ediliyor...";
            // 
            // DashboardPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.groupBoxConnection);
            this.Controls.Add(this.groupBoxSync);
            this.Controls.Add(this.groupBoxGenel);
            this.Name = "DashboardPanel";
            this.Size = new System.Drawing.Size(940, 160);
            this.Load += new System.EventHandler(this.DashboardPanel_Load);
            this.groupBoxGenel.ResumeLayout(false);
            this.panelSatisCard.ResumeLayout(false);
            this.panelCariCard.ResumeLayout(false);
            this.panelStokCard.ResumeLayout(false);
            this.groupBoxSync.ResumeLayout(false);
            this.groupBoxConnection.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
