/*
 * Shows, for one day, how many documents of each kind were sent to MikroERP per store, their
 * totals, and the best-selling products. Each Load or Yenile click opens a fresh
 * MikroERPDataService and asks it for a TransferSummaryReport, passing the configured
 * store-to-depo mapping. It then redraws both grids and the totals label from that report. The
 * grids are built in code from column tuples, so the values ShowReport adds to each row must
 * follow the column order set in InitializeComponent. On failure the grids keep what they last
 * showed, and only the status line and an error box change.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Syrorix.Models.MikroERP;
using Syrorix.Services;

namespace Syrorix.Forms
{
    /// <summary>
    /// Aktarım özeti: seçilen gün Mikro'ya aktarılan belgelerin mağaza bazlı özeti ve en çok satan ürünler
    /// </summary>
    public class FrmTransferSummary : Form
    {
        private readonly MikroERPConfig _config;
        private readonly DateTime _reportDate;

        private Label lblBaslik;
        private Label lblDurum;
        private GroupBox grpMagazalar;
        private DataGridView dgvMagazalar;
        private GroupBox grpToplamlar;
        private Label lblToplamlar;
        private GroupBox grpUrunler;
        private DataGridView dgvUrunler;
        private Button btnYenile;
        private Button btnKapat;

        public FrmTransferSummary(MikroERPConfig config, DateTime reportDate)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            // Drops the time part, so a value at 14:30 becomes 00:00 of the same day for both the
            // titles and the query.
            _reportDate = reportDate.Date;
            InitializeComponent();
            Text = $"Aktarım Özeti - {_reportDate:dd.MM.yyyy}";
            lblBaslik.Text = $"{_reportDate:dd.MM.yyyy} tarihinde MikroERP'e aktarılan belgeler";
            // The report loads on Load, so any load error appears once the form is shown.
            Load += FrmTransferSummary_Load;
        }

        private void FrmTransferSummary_Load(object sender, EventArgs e)
        {
            LoadReport();
        }

        private void btnYenile_Click(object sender, EventArgs e)
        {
            LoadReport();
        }

        private void LoadReport()
        {
            try
            {
                TransferSummaryReport report;
                using (var service = new MikroERPDataService(_config))
                {
                    // A null Mapping is replaced by an empty list, so the call still runs, with no
                    // store mappings.
                    report = service.GetTransferSummary(_reportDate, ConfigManager.Current.Mapping?.StoreToDepo ?? new System.Collections.Generic.List<StoreMapping>());
                }
                // Runs after the service is disposed; ShowReport only reads the report object.
                ShowReport(report);
                Logger.Info($"Aktarım özeti yüklendi: {_reportDate:yyyy-MM-dd}, {report.StoresSummary.Count} mağaza, {report.TopProducts.Count} ürün");
            }
            catch (Exception ex)
            {
                lblDurum.Text = "Aktarım özeti okunamadı!";
                MessageBox.Show($"Aktarım özeti yüklenirken hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Aktarım özeti yükleme hatası", ex);
            }
        }

        private void ShowReport(TransferSummaryReport report)
        {
            // Cleared first so that Yenile replaces the rows rather than appending to them.
            dgvMagazalar.Rows.Clear();
            foreach (var s in report.StoresSummary)
            {
                // Twelve values in the order of the grid's twelve columns: the store label, five
                // count/total pairs, then net sales. N2 gives two decimals with the current
                // culture's separators, for example 1234.5 shows as 1,234.50 under en-US.
                dgvMagazalar.Rows.Add($"{s.StoreId} - {s.StoreName}",
                    s.OpenSalesInvoiceCount, s.OpenSalesInvoiceTotal.ToString("N2"),
                    s.OpenAccountInvoiceCount, s.OpenAccountInvoiceTotal.ToString("N2"),
                    s.ReturnInvoiceCount, s.ReturnInvoiceTotal.ToString("N2"),
                    s.CollectionReceiptCount, s.CollectionReceiptTotal.ToString("N2"),
                    s.PaymentReceiptCount, s.PaymentReceiptTotal.ToString("N2"),
                    s.NetSales.ToString("N2"));
            }

            // Grand totals are taken from the report as given, not summed from the grid rows.
            lblToplamlar.Text =
                $"Satış Faturaları: {report.GrandTotalSales:N2} TL    İade Faturaları: {report.GrandTotalReturns:N2} TL    " +
                $"Net Satış: {report.NetTotal:N2} TL\r\n" +
                $"Tahsilat Makbuzları: {report.GrandTotalCollections:N2} TL    Tediye Makbuzları: {report.GrandTotalPayments:N2} TL";

            dgvUrunler.Rows.Clear();
            foreach (var p in report.TopProducts)
            {
                dgvUrunler.Rows.Add(p.Rank, p.StockCode, p.StockName, p.TotalQuantity.ToString("N2"), p.TotalRevenue.ToString("N2"));
            }

            // True when every store has zero sales, return, collection and payment counts. All is
            // also true on an empty list, so a report with no stores shows the not-found message.
            bool bos = report.StoresSummary.All(s => s.OpenSalesInvoiceCount + s.ReturnInvoiceCount +
                s.CollectionReceiptCount + s.PaymentReceiptCount == 0);
            lblDurum.Text = bos
                ? "Bu tarihte MikroERP'e aktarılmış belge bulunamadı."
                : $"{report.StoresSummary.Count} mağaza, {report.TopProducts.Count} ürün listelendi.";
        }

        /// <summary>
        /// Builds a read-only, full-row-select grid docked to fill its group box. It adds one text
        /// column for each (Name, Header, Width) tuple, in the given order.
        /// </summary>
        private static DataGridView CreateGrid(string name, params (string Name, string Header, int Width)[] columns)
        {
            var grid = new DataGridView
            {
                Name = name,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = true,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                Dock = DockStyle.Fill,
                BackgroundColor = Color.White
            };
            foreach (var column in columns)
            {
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = column.Name, HeaderText = column.Header, Width = column.Width });
            }
            return grid;
        }

        /// <summary>
        /// Positions are absolute in a fixed-size dialog. Kapat sets Cancel and closes on click,
        /// and as CancelButton it also answers Esc.
        /// </summary>
        private void InitializeComponent()
        {
            lblBaslik = new Label();
            lblDurum = new Label();
            grpMagazalar = new GroupBox();
            dgvMagazalar = CreateGrid("dgvMagazalar",
                ("colMagaza", "Mağaza", 150), ("colSatisAdet", "Satış Fat.", 70), ("colSatisTutar", "Satış Tutarı", 95),
                ("colAcikHesapAdet", "Açık Hesap", 75), ("colAcikHesapTutar", "Açık Hesap Tutarı", 110),
                ("colIadeAdet", "İade Fat.", 65), ("colIadeTutar", "İade Tutarı", 90),
                ("colTahsilatAdet", "Tahsilat", 65), ("colTahsilatTutar", "Tahsilat Tutarı", 100),
                ("colTediyeAdet", "Tediye", 60), ("colTediyeTutar", "Tediye Tutarı", 95), ("colNetSatis", "Net Satış", 95));
            grpToplamlar = new GroupBox();
            lblToplamlar = new Label();
            grpUrunler = new GroupBox();
            dgvUrunler = CreateGrid("dgvUrunler",
                ("colSira", "Sıra", 50), ("colStokKod", "Stok Kodu", 120), ("colStokAdi", "Stok Adı", 400),
                ("colMiktar", "Miktar", 100), ("colCiro", "Ciro (TL)", 120));
            btnYenile = new Button();
            btnKapat = new Button();
            grpMagazalar.SuspendLayout();
            grpToplamlar.SuspendLayout();
            grpUrunler.SuspendLayout();
            SuspendLayout();
            // 
            // lblBaslik
            // 
            lblBaslik.AutoSize = true;
            lblBaslik.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            lblBaslik.Location = new Point(12, 10);
            lblBaslik.Name = "lblBaslik";
            // 
            // lblDurum
            // 
            lblDurum.AutoSize = true;
            lblDurum.ForeColor = Color.DimGray;
            lblDurum.Location = new Point(14, 38);
            lblDurum.Name = "lblDurum";
            // 
            // grpMagazalar
            // 
            grpMagazalar.Controls.Add(dgvMagazalar);
            grpMagazalar.Location = new Point(12, 60);
            grpMagazalar.Name = "grpMagazalar";
            grpMagazalar.Size = new Size(1100, 170);
            grpMagazalar.Text = "Mağaza Bazlı Özet";
            // 
            // grpToplamlar
            // 
            grpToplamlar.Controls.Add(lblToplamlar);
            grpToplamlar.Location = new Point(12, 236);
            grpToplamlar.Name = "grpToplamlar";
            grpToplamlar.Size = new Size(1100, 70);
            grpToplamlar.Text = "Genel Toplamlar";
            // 
            // lblToplamlar
            // 
            lblToplamlar.Dock = DockStyle.Fill;
            lblToplamlar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            lblToplamlar.Name = "lblToplamlar";
            // 
            // grpUrunler
            // 
            grpUrunler.Controls.Add(dgvUrunler);
            grpUrunler.Location = new Point(12, 312);
            grpUrunler.Name = "grpUrunler";
            grpUrunler.Size = new Size(1100, 250);
            grpUrunler.Text = "En Çok Satan Ürünler (ilk 10)";
            // 
            // btnYenile
            // 
            btnYenile.Location = new Point(916, 572);
            btnYenile.Name = "btnYenile";
            btnYenile.Size = new Size(95, 30);
            btnYenile.Text = "Yenile";
            btnYenile.UseVisualStyleBackColor = true;
            btnYenile.Click += btnYenile_Click;
            // 
            // btnKapat
            // 
            btnKapat.DialogResult = DialogResult.Cancel;
            btnKapat.Location = new Point(1017, 572);
            btnKapat.Name = "btnKapat";
            btnKapat.Size = new Size(95, 30);
            btnKapat.Text = "Kapat";
            btnKapat.UseVisualStyleBackColor = true;
            btnKapat.Click += (s, e) => Close();
            // 
            // FrmTransferSummary
            // 
            CancelButton = btnKapat;
            ClientSize = new Size(1124, 614);
            Controls.Add(lblBaslik);
            Controls.Add(lblDurum);
            Controls.Add(grpMagazalar);
            Controls.Add(grpToplamlar);
            Controls.Add(grpUrunler);
            Controls.Add(btnYenile);
            Controls.Add(btnKapat);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "FrmTransferSummary";
            StartPosition = FormStartPosition.CenterScreen;
            grpMagazalar.ResumeLayout();
            grpToplamlar.ResumeLayout();
            grpUrunler.ResumeLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
