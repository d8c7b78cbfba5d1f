/*
 * Shared base for the MikroERP pick-lists. A subclass supplies a title, a query run against a
 * MikroERPDataService, and a callback that copies fields out of the chosen DataRow. On Load the
 * query fills a read-only, single-select grid. Double-click, Enter and the Seç button all go
 * through one selection path, which hands the bound row to the callback and closes with OK. Esc or
 * İptal closes with Cancel and never calls the callback.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Services;

namespace Syrorix.Forms
{
    /// <summary>
    /// MikroERP kayıt seçim formlarının ortak tabanı (cari, kasa, banka)
    /// </summary>
    public class FrmMikroKayitSecim : Form
    {
        private DataGridView dgvKayitlar;
        private Button btnSec;
        private Button btnIptal;

        private readonly Func<MikroERPDataService, DataTable> _kayitlariGetir;
        private readonly Action<DataRow> _secimYap;

        protected FrmMikroKayitSecim(string baslik, Func<MikroERPDataService, DataTable> kayitlariGetir, Action<DataRow> secimYap)
        {
            _kayitlariGetir = kayitlariGetir;
            _secimYap = secimYap;
            InitializeComponent();
            Text = baslik;
            // The query runs on Load, not here, so the grid is filled only when the form is shown.
            Load += FrmMikroKayitSecim_Load;
        }

        private void FrmMikroKayitSecim_Load(object sender, EventArgs e)
        {
            try
            {
                using (var service = new MikroERPDataService(ConfigManager.Current.MikroERP))
                {
                    dgvKayitlar.DataSource = _kayitlariGetir(service);
                }
                Logger.Info($"{Text}: {dgvKayitlar.Rows.Count} kayıt listelendi");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"MikroERP kayıtları yüklenirken hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error($"{Text} yükleme hatası", ex);
            }
        }

        private void Sec()
        {
            // This is null when the grid has no current row, for example after an empty result or
            // a failed load, so the warning shows instead.
            if (!(dgvKayitlar.CurrentRow?.DataBoundItem is DataRowView secili))
            {
                MessageBox.Show("Lütfen bir kayıt seçiniz!", "Uyarı", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            _secimYap(secili.Row);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnSec_Click(object sender, EventArgs e) => Sec();

        private void dgvKayitlar_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for the column header, and a double-click there must not select
            // anything.
            if (e.RowIndex >= 0)
                Sec();
        }

        private void dgvKayitlar_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Marks Enter as handled so the grid does not also process the key.
                e.Handled = true;
                Sec();
            }
        }

        private void InitializeComponent()
        {
            dgvKayitlar = new DataGridView();
            btnSec = new Button();
            btnIptal = new Button();
            ((System.ComponentModel.ISupportInitialize)dgvKayitlar).BeginInit();
            SuspendLayout();
            // 
            // dgvKayitlar
            // 
            dgvKayitlar.AllowUserToAddRows = false;
            dgvKayitlar.AllowUserToDeleteRows = false;
            dgvKayitlar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvKayitlar.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvKayitlar.Location = new Point(12, 12);
            dgvKayitlar.MultiSelect = false;
            dgvKayitlar.Name = "dgvKayitlar";
            dgvKayitlar.ReadOnly = true;
            dgvKayitlar.RowHeadersVisible = false;
            dgvKayitlar.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvKayitlar.Size = new Size(520, 340);
            dgvKayitlar.TabIndex = 0;
            dgvKayitlar.CellDoubleClick += dgvKayitlar_CellDoubleClick;
            dgvKayitlar.KeyDown += dgvKayitlar_KeyDown;
            // 
            // btnSec
            // 
            btnSec.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSec.Location = new Point(346, 362);
            btnSec.Name = "btnSec";
            btnSec.Size = new Size(90, 30);
            btnSec.TabIndex = 1;
            btnSec.Text = "Seç";
            btnSec.UseVisualStyleBackColor = true;
            btnSec.Click += btnSec_Click;
            // 
            // btnIptal
            // 
            btnIptal.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnIptal.DialogResult = DialogResult.Cancel;
            btnIptal.Location = new Point(442, 362);
            btnIptal.Name = "btnIptal";
            btnIptal.Size = new Size(90, 30);
            btnIptal.TabIndex = 2;
            btnIptal.Text = "İptal";
            btnIptal.UseVisualStyleBackColor = true;
            // 
            // FrmMikroKayitSecim
            // 
            CancelButton = btnIptal;
            ClientSize = new Size(544, 404);
            Controls.Add(dgvKayitlar);
            Controls.Add(btnSec);
            Controls.Add(btnIptal);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)dgvKayitlar).EndInit();
            ResumeLayout(false);
        }
    }
}
