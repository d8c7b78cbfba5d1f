/*
 * Edits three sets of mappings between data fetched through Pos312ApiClient and data read through
 * MikroERPDataService, then writes them into ConfigManager.Current.Mapping. On Load it reads the
 * ERP lookup tables, binds the store grid's combo columns to them, and fills each of the three
 * grids from the saved config. The payment and department tabs can be refreshed from the API: the
 * handler snapshots the current grid rows, compares IDs with the fetched list, asks for
 * confirmation and rebuilds the grid while carrying existing choices over. Double-click or F10 on
 * a selection column opens a modal picker whose static Selected* values are copied into the row.
 * Save rebuilds all three lists from the grids, replaces the config lists and calls
 * ConfigManager.Save, closing with OK only when that returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Syrorix.Services;

namespace Syrorix.Forms
{
    /// <summary>
    /// The cached fields below are shared between handlers: the three DataTables are filled once on
    /// Load and read again by the store grid, the combo setup and Save, while the API lists and the
    /// tax dictionary are replaced on every refresh of their tab.
    /// </summary>
    public class FrmMappingSettings : Form
    {
        // MikroERP'den çekilecek veriler
        private DataTable _depolar;
        /// <summary>
        /// Filled by LoadMikroERPData; CreateSorumlulukMerkeziDataSource builds the combo from it
        /// and btnSave_Click looks up SomIsim here by SomKod to fill SorumlulukMerkeziAdi.
        /// </summary>
        private DataTable _sorumlulukMerkezleri;
        /// <summary>
        /// Filled by LoadMikroERPData; read by CreateProjeDataSource and by btnSave_Click, which
        /// copies ProIsim into ProjeAdi for the matching ProKod.
        /// </summary>
        private DataTable _projeler;

        // Syveza'den çekilen veriler (cache)
        private List<Models.Syveza.Pos312Payment> _pos312Payments;
        /// <summary>
        /// Set only after a successful GetDepartmentsAsync call; UpdateDepartmentGrid looks kept
        /// rows up in it again, so it must be assigned before that method runs.
        /// </summary>
        private List<Models.Syveza.Pos312Department> _pos312Departments;

        // MikroERP vergi yüzdeleri (cache) - fn_VergiYuzde() sonuçları
        private Dictionary<int, decimal> _mikroVergiYuzdeleri;

        /// <summary>
        /// Controls created in InitializeComponent; column Name values set there are the strings
        /// the handlers use with Cells[...] and Columns[...].Name, so renaming a column means
        /// changing every such string lookup too.
        /// </summary>
        private TabControl tabControl;
        private TabPage tabPageStoreMapping;
        private TabPage tabPagePaymentTypes;
        private TabPage tabPageDepartments;
        private DataGridView dgvStoreMapping;
        private DataGridViewTextBoxColumn colPos312StoreId;
        private DataGridViewTextBoxColumn colStoreName;
        private DataGridViewTextBoxColumn colStationCount;
        private DataGridViewComboBoxColumn colMikroDepoNo;
        private DataGridViewComboBoxColumn colSorumlulukMerkezi;
        private DataGridViewComboBoxColumn colProje;
        private DataGridViewTextBoxColumn colSatisEvrakSeri;
        private DataGridViewTextBoxColumn colIadeEvrakSeri;
        private DataGridViewTextBoxColumn colTahsilatEvrakSeri;
        private DataGridViewTextBoxColumn colSatisCariKod;
        private DataGridViewTextBoxColumn colIadeCariKod;
        private DataGridViewTextBoxColumn colTahsilatCariKod;
        private DataGridViewCheckBoxColumn colAktif;
        private Panel panelStoreButtons;
        private Button btnAddStore;
        private Button btnRemoveStore;
        private Panel panelPaymentTop;
        private Button btnGetPaymentTypes;
        private DataGridView dgvPaymentMapping;
        private DataGridViewTextBoxColumn colPaymentId;
        private DataGridViewTextBoxColumn colPaymentType;
        private DataGridViewTextBoxColumn colPaymentName;
        private DataGridViewComboBoxColumn colMikroPaymentType;
        private DataGridViewTextBoxColumn colMikroPaymentCode;
        private DataGridViewTextBoxColumn colMikroPaymentName;
        private DataGridViewCheckBoxColumn colPaymentActive;
        private DataGridView dgvDepartmentMapping;
        private DataGridViewTextBoxColumn colPos312DeptId;
        private DataGridViewTextBoxColumn colPos312DeptName;
        private DataGridViewTextBoxColumn colPos312TaxValue;
        private DataGridViewComboBoxColumn colMikroVergiPntr;
        private DataGridViewTextBoxColumn colMikroVergiYuzde;
        private DataGridViewCheckBoxColumn colDeptMapped;
        private Panel panelDepartmentTop;
        private Button btnGetDepartments;
        private Panel panelBottomButtons;
        private Button btnSave;
        private Button btnCancel;
        /// <summary>
        /// Held for the designer pattern; Dispose releases it only when it is not null.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Handlers for the store grid and the buttons are attached inside InitializeComponent,
        /// while the payment and department grid handlers are attached here after it.
        /// </summary>
        public FrmMappingSettings()
        {
            // Must run first: every control field is null until this call, so the subscriptions
            // below would throw without it.
            InitializeComponent();

            // DataGridView error handling
            dgvStoreMapping.DataError += DgvStoreMapping_DataError;
            // Suppressing DataError keeps the grid from showing its own error dialog when, for
            // example, a combo cell holds a value that is not among its items, such as a saved
            // type string not in colMikroPaymentType's fixed list.
            dgvPaymentMapping.DataError += DgvPaymentMapping_DataError;

            // Event handlers
            dgvPaymentMapping.CellClick += dgvPaymentMapping_CellClick;
            // CellClick only sets tooltips; CellDoubleClick and the F10 KeyDown are the two ways
            // to open a selection form for the Mikro code and name columns, which are read-only.
            dgvPaymentMapping.CellDoubleClick += dgvPaymentMapping_CellDoubleClick;
            // KeyDown is the grid's own key event, so F10 works only while the payment grid has
            // focus.
            dgvPaymentMapping.KeyDown += dgvPaymentMapping_KeyDown;

            // InitializeComponent always creates this grid, so the check only matters if that
            // changes; the other grids are used without a check.
            if (dgvDepartmentMapping != null)
            {
                // CellValueChanged fires for values set from code as well, so UpdateDepartmentGrid
                // and LoadDepartmentMappingsFromConfig trigger it each time they assign
                // colMikroVergiPntr.
                dgvDepartmentMapping.DataError += DgvDepartmentMapping_DataError;
                // VergiPntr değiştiğinde KDV'yi otomatik doldur
                dgvDepartmentMapping.CellValueChanged += dgvDepartmentMapping_CellValueChanged;
            }
        }

        #region DataGridView Error Handlers

        /// <summary>
        /// Each of the three error handlers logs the row, column and exception message and then
        /// clears ThrowException, so a bad cell value is dropped silently instead of raising an
        /// exception or a dialog.
        /// </summary>
        private void DgvStoreMapping_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Logger.Warning($"DataGridView hata: Satır={e.RowIndex}, Kolon={e.ColumnIndex}, Hata={e.Exception?.Message}");
            // With ThrowException false and Cancel false the grid neither throws nor keeps the
            // cell in edit mode; the failing value is simply not applied.
            e.ThrowException = false;
            e.Cancel = false;
        }

        /// <summary>
        /// Same policy as the store grid: log at warning level and let the grid continue.
        /// </summary>
        private void DgvPaymentMapping_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Logger.Warning($"Payment DataGridView hata: Satır={e.RowIndex}, Kolon={e.ColumnIndex}, Hata={e.Exception?.Message}");
            e.ThrowException = false;
            e.Cancel = false;
        }

        /// <summary>
        /// Same policy as the other grids; matters here because the VergiPntr combo can be left
        /// without a data source when tax rates fail to load, so any int value assigned to it can
        /// raise this event.
        /// </summary>
        private void DgvDepartmentMapping_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Logger.Warning($"Department DataGridView hata: Satır={e.RowIndex}, Kolon={e.ColumnIndex}, Hata={e.Exception?.Message}");
            e.ThrowException = false;
            e.Cancel = false;
        }

        /// <summary>
        /// Keeps colMikroVergiYuzde and colDeptMapped in step with the chosen VergiPntr. Writes to
        /// those two columns raise this event again, but the column-name check below makes them
        /// return without further work.
        /// </summary>
        private void dgvDepartmentMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report -1 for row or column, and Rows[-1] would throw.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            // Eğer VergiPntr değiştiyse, KDV yüzdesi otomatik güncelle
            if (dgvDepartmentMapping.Columns[e.ColumnIndex].Name == "colMikroVergiPntr")
            {
                // The combo's ValueMember is ComboBoxItem.Value, so the cell holds an int key or
                // null for the "- EŞLEŞME YOK -" entry.
                var vergiPntrValue = dgvDepartmentMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                // Going through ToString and TryParse accepts a boxed int or a numeric string;
                // null or a non-numeric value falls to the else branch and clears the row's
                // mapping.
                if (vergiPntrValue != null && int.TryParse(vergiPntrValue.ToString(), out int vergiPntr))
                {
                    // Dictionary'den o VergiPntr'e karşılık gelen yüzdeyi bul
                    if (_mikroVergiYuzdeleri != null && _mikroVergiYuzdeleri.ContainsKey(vergiPntr))
                    {
                        // Example: choosing key 3 while the dictionary holds 3 → 18 writes 18 to
                        // the percent cell and ticks colDeptMapped. A key that parses but is
                        // absent from the dictionary changes nothing, leaving the previous percent
                        // in place.
                        decimal vergiYuzde = _mikroVergiYuzdeleri[vergiPntr];
                        dgvDepartmentMapping.Rows[e.RowIndex].Cells["colMikroVergiYuzde"].Value = vergiYuzde;
                        // colDeptMapped is only display here; btnSave_Click does not read this
                        // cell and saves VergiPntr and percent only.
                        dgvDepartmentMapping.Rows[e.RowIndex].Cells["colDeptMapped"].Value = true;

                        Logger.Debug($"Departman {dgvDepartmentMapping.Rows[e.RowIndex].Cells["colPos312DeptId"].Value} için VergiPntr={vergiPntr}, KDV={vergiYuzde}% eşleştirildi");
                    }
                }
                else
                {
                    // Boş seçildi
                    dgvDepartmentMapping.Rows[e.RowIndex].Cells["colMikroVergiYuzde"].Value = null;
                    // Both the null entry and an unparsable value end here, so the saved
                    // DepartmentMapping gets null for both VergiPntr and percent.
                    dgvDepartmentMapping.Rows[e.RowIndex].Cells["colDeptMapped"].Value = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Order matters: lookup tables must be loaded before SetupComboBoxColumns binds them and
        /// before LoadStoreMappings, whose AddMappingToGrid checks saved depot numbers against
        /// _depolar.
        /// </summary>
        private void FrmMappingSettings_Load(object sender, EventArgs e)
        {
            try
            {
                Logger.Info("Mapping Settings formu yükleniyor...");

                // MikroERP'den verileri çek
                LoadMikroERPData();

                // ComboBox'ları ayarla
                SetupComboBoxColumns();

                // Config'ten eşleştirmeleri yükle
                LoadStoreMappings();
                // Payment and department grids are filled straight from config here; the API is
                // contacted only when their refresh buttons are pressed.
                LoadPaymentMappingsFromConfig();
                // This call loads tax rates itself and swallows a failure, so a missing ERP tax
                // function does not stop the form from opening.
                LoadDepartmentMappingsFromConfig();

                Logger.Info("Mapping Settings formu başarıyla yüklendi");
            }
            catch (Exception ex)
            {
                // Reached when LoadMikroERPData rethrows after its own message box, so the user
                // sees two error boxes in that case.
                MessageBox.Show($"Form yüklenirken hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Mapping Settings form load hatası", ex);

                // Eksik yüklenen (boş) grid'ler kayıtlı eşleştirmelerin üzerine yazılmasın
                btnSave.Enabled = false;
            }
        }

        // ==================== Mağaza - Depo Eşleştirme ====================

        #region DataGridView Cell Events

        private void dgvStoreMapping_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header clicks, where RowIndex or ColumnIndex is -1.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            DataGridViewColumn column = dgvStoreMapping.Columns[e.ColumnIndex];

            // Only the three read-only cari columns get the tooltip; those columns can be filled
            // only through OpenCariSecimFormu.
            if (column.Name == "colSatisCariKod" ||
                column.Name == "colIadeCariKod" ||
                column.Name == "colTahsilatCariKod")
            {
                // ToolTip göster
                dgvStoreMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText =
                    "F10: Cari Seç - Çift tıklayarak veya F10 tuşu ile cari seçim formunu açabilirsiniz";
            }
        }

        /// <summary>
        /// Double-click is one of the two paths into the cari picker; the other is F10 in
        /// dgvStoreMapping_KeyDown.
        /// </summary>
        private void dgvStoreMapping_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            DataGridViewColumn column = dgvStoreMapping.Columns[e.ColumnIndex];

            if (column.Name == "colSatisCariKod" ||
                column.Name == "colIadeCariKod" ||
                column.Name == "colTahsilatCariKod")
            {
                OpenCariSecimFormu(e.RowIndex, e.ColumnIndex);
            }
        }

        /// <summary>
        /// Acts on the current cell rather than a clicked one, so F10 targets whichever cari cell
        /// has focus; other keys pass through untouched.
        /// </summary>
        private void dgvStoreMapping_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F10)
            {
                DataGridViewCell currentCell = dgvStoreMapping.CurrentCell;
                if (currentCell != null)
                {
                    DataGridViewColumn column = dgvStoreMapping.Columns[currentCell.ColumnIndex];

                    if (column.Name == "colSatisCariKod" ||
                        column.Name == "colIadeCariKod" ||
                        column.Name == "colTahsilatCariKod")
                    {
                        OpenCariSecimFormu(currentCell.RowIndex, currentCell.ColumnIndex);
                        // Marked handled only when a picker was opened, so F10 on any other column
                        // keeps its default behaviour.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Writes only the selected code into the clicked cell; the unvan is shown and logged but
        /// not stored in the store grid. Because the same method serves all three cari columns,
        /// columnIndex decides which one is filled.
        /// </summary>
        private void OpenCariSecimFormu(int rowIndex, int columnIndex)
        {
            try
            {
                Logger.Info($"Cari seçim formu açılıyor... Satır: {rowIndex}, Kolon: {columnIndex}");

                using (var frm = new FrmMikroCariKartlar())
                {
                    // Any result other than OK, such as closing the picker, leaves the cell
                    // unchanged.
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        // The picker exposes its choice through static properties, read here after
                        // ShowDialog returns and before the using block disposes the form.
                        string cariKod = FrmMikroCariKartlar.SelectedCariKod;
                        string cariUnvan = FrmMikroCariKartlar.SelectedCariUnvan;

                        // DataGridView'e cari kodunu yaz
                        dgvStoreMapping.Rows[rowIndex].Cells[columnIndex].Value = cariKod;

                        Logger.Info($"Cari seçildi: {cariKod} - {cariUnvan}");

                        MessageBox.Show($"Cari seçildi:\n{cariKod} - {cariUnvan}",
                            "Bilgi",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Cari seçim formu açılırken hata oluştu!\n\n{ex.Message}",
                    "Hata",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Logger.Error("Cari seçim formu hatası", ex);
            }
        }

        #endregion

        #region Payment Cell Events

        /// <summary>
        /// Builds the tooltip from the row's current Mikro payment type, so it is recomputed on
        /// every click and follows changes to the type combo.
        /// </summary>
        private void dgvPaymentMapping_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            DataGridViewColumn column = dgvPaymentMapping.Columns[e.ColumnIndex];

            // Mikro Kod veya Mikro İsim kolonuna tıklandığında ToolTip göster
            if (column.Name == "colMikroPaymentCode" || column.Name == "colMikroPaymentName")
            {
                // Seçili ödeme tipini al
                string paymentType = dgvPaymentMapping.Rows[e.RowIndex].Cells["colMikroPaymentType"].Value?.ToString() ?? "";

                // An empty type, including a null cell turned into "" just above, yields the
                // prompt to choose a type first.
                string tooltipText = GetPaymentTypeTooltip(paymentType);
                dgvPaymentMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = tooltipText;
            }
        }

        /// <summary>
        /// Double-click on the Mikro code or name columns routes to OpenPaymentSelectionForm, which
        /// decides the picker from the row's type.
        /// </summary>
        private void dgvPaymentMapping_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            DataGridViewColumn column = dgvPaymentMapping.Columns[e.ColumnIndex];

            // Mikro Kod veya Mikro İsim kolonuna çift tıklandığında seçim formu aç
            if (column.Name == "colMikroPaymentCode" || column.Name == "colMikroPaymentName")
            {
                OpenPaymentSelectionForm(e.RowIndex, e.ColumnIndex);
            }
        }

        /// <summary>
        /// F10 follows the same rule as double-click but uses the current cell; e.Handled is set
        /// only when a picker was opened.
        /// </summary>
        private void dgvPaymentMapping_KeyDown(object sender, KeyEventArgs e)
        {
            // F10 tuşu ile ödeme seçim formu aç
            if (e.KeyCode == Keys.F10)
            {
                DataGridViewCell currentCell = dgvPaymentMapping.CurrentCell;
                if (currentCell != null)
                {
                    DataGridViewColumn column = dgvPaymentMapping.Columns[currentCell.ColumnIndex];

                    if (column.Name == "colMikroPaymentCode" || column.Name == "colMikroPaymentName")
                    {
                        OpenPaymentSelectionForm(currentCell.RowIndex, currentCell.ColumnIndex);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Must stay aligned with the switch in OpenPaymentSelectionForm: the four kasa types share
        /// one text, KREDI_KARTI uses the banka text and ACIK_HESAP the cari text.
        /// </summary>
        private string GetPaymentTypeTooltip(string paymentType)
        {
            switch (paymentType)
            {
                case "NAKIT":
                case "CEK":
                case "SENET":
                case "ODEME_SOZU":
                    return "F10: Kasa Seç - Çift tıklayarak veya F10 tuşu ile kasa seçim formunu açabilirsiniz";
                case "KREDI_KARTI":
                    return "F10: Banka Seç - Çift tıklayarak veya F10 tuşu ile banka seçim formunu açabilirsiniz";
                case "ACIK_HESAP":
                    return "F10: Cari Seç - Çift tıklayarak veya F10 tuşu ile cari seçim formunu açabilirsiniz";
                // Also covers HAVALE_SOZU, which the type combo offers but for which no picker
                // exists, so its tooltip asks for a type even though one is set.
                default:
                    return "Lütfen önce Mikro Ödeme Tipi'ni seçiniz";
            }
        }

        /// <summary>
        /// Dispatches on the row's Mikro payment type string: the four kasa types open the kasa
        /// picker with the matching KasaTipi, KREDI_KARTI the banka picker and ACIK_HESAP the cari
        /// picker. Every picker writes both colMikroPaymentCode and colMikroPaymentName, whichever
        /// of the two cells was clicked.
        /// </summary>
        private void OpenPaymentSelectionForm(int rowIndex, int columnIndex)
        {
            try
            {
                // Seçili ödeme tipini al
                DataGridViewCell paymentTypeCell = dgvPaymentMapping.Rows[rowIndex].Cells["colMikroPaymentType"];
                string paymentType = paymentTypeCell.Value?.ToString() ?? "";

                // A missing type stops here with a warning, so no picker opens for a row whose
                // type cell is empty.
                if (string.IsNullOrEmpty(paymentType))
                {
                    MessageBox.Show("Lütfen önce 'Mikro Ödeme Tipi' seçiniz!",
                        "Uyarı",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    return;
                }

                Logger.Info($"Ödeme seçim formu açılıyor... Satır: {rowIndex}, Tip: {paymentType}");

                // Strings compared here are the exact items of colMikroPaymentType; a new type
                // added to that list needs a case here and in GetPaymentTypeTooltip.
                switch (paymentType)
                {
                    case "NAKIT":
                        OpenKasaSecimFormu(rowIndex, columnIndex, Models.MikroERP.KasaTipi.NAKIT);
                        break;

                    case "CEK":
                        OpenKasaSecimFormu(rowIndex, columnIndex, Models.MikroERP.KasaTipi.CEK);
                        break;

                    case "SENET":
                        OpenKasaSecimFormu(rowIndex, columnIndex, Models.MikroERP.KasaTipi.SENET);
                        break;

                    case "ODEME_SOZU":
                        OpenKasaSecimFormu(rowIndex, columnIndex, Models.MikroERP.KasaTipi.ODEME_SOZU);
                        break;

                    case "KREDI_KARTI":
                        OpenBankaSecimFormu(rowIndex, columnIndex);
                        break;

                    case "ACIK_HESAP":
                        OpenCariSecimFormuForPayment(rowIndex, columnIndex);
                        break;

                    // Reached for HAVALE_SOZU or any other string, showing an information box and
                    // changing nothing.
                    default:
                        MessageBox.Show($"'{paymentType}' ödeme tipi için seçim formu tanımlı değil!",
                            "Bilgi",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Ödeme seçim formu açılırken hata oluştu!\n\n{ex.Message}",
                    "Hata",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Logger.Error("Ödeme seçim formu hatası", ex);
            }
        }

        /// <summary>
        /// The kasaTipi argument is passed into the picker's constructor so it can offer only that
        /// kind of kasa; the same value is echoed in the log and the confirmation box.
        /// </summary>
        private void OpenKasaSecimFormu(int rowIndex, int columnIndex, Models.MikroERP.KasaTipi kasaTipi)
        {
            try
            {
                Logger.Info($"Kasa seçim formu açılıyor... Tip: {kasaTipi}");

                using (var frm = new FrmMikroKasaKartlar(kasaTipi))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        // Both code and name are copied, so the saved PaymentMapping carries the
                        // name as shown at selection time.
                        string kasaKod = FrmMikroKasaKartlar.SelectedKasaKod;
                        string kasaIsim = FrmMikroKasaKartlar.SelectedKasaIsim;

                        // DataGridView'e değerleri yaz
                        dgvPaymentMapping.Rows[rowIndex].Cells["colMikroPaymentCode"].Value = kasaKod;
                        dgvPaymentMapping.Rows[rowIndex].Cells["colMikroPaymentName"].Value = kasaIsim;

                        Logger.Info($"Kasa seçildi: {kasaKod} - {kasaIsim} ({kasaTipi})");

                        MessageBox.Show($"Kasa seçildi:\n{kasaKod} - {kasaIsim}\n({kasaTipi})",
                            "Bilgi",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Kasa seçim formu açılırken hata oluştu!\n\n{ex.Message}",
                    "Hata",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Logger.Error("Kasa seçim formu hatası", ex);
            }
        }

        /// <summary>
        /// Same flow as the kasa picker without a type argument; columnIndex is unused because the
        /// code and name cells are addressed by name.
        /// </summary>
        private void OpenBankaSecimFormu(int rowIndex, int columnIndex)
        {
            try
            {
                Logger.Info($"Banka seçim formu açılıyor...");

                using (var frm = new FrmMikroBankaSec())
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        string bankaKod = FrmMikroBankaSec.SelectedBankaKod;
                        string bankaIsim = FrmMikroBankaSec.SelectedBankaIsim;

                        dgvPaymentMapping.Rows[rowIndex].Cells["colMikroPaymentCode"].Value = bankaKod;
                        dgvPaymentMapping.Rows[rowIndex].Cells["colMikroPaymentName"].Value = bankaIsim;

                        Logger.Info($"Banka seçildi: {bankaKod} - {bankaIsim}");

                        MessageBox.Show($"Banka seçildi:\n{bankaKod} - {bankaIsim}",
                            "Bilgi",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Banka seçim formu açılırken hata oluştu!\n\n{ex.Message}",
                    "Hata",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Logger.Error("Banka seçim formu hatası", ex);
            }
        }

        /// <summary>
        /// Unlike OpenCariSecimFormu for stores, this writes the unvan into colMikroPaymentName as
        /// well as the code into colMikroPaymentCode.
        /// </summary>
        private void OpenCariSecimFormuForPayment(int rowIndex, int columnIndex)
        {
            try
            {
                Logger.Info($"Cari seçim formu açılıyor... (Payment)");

                using (var frm = new FrmMikroCariKartlar())
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        string cariKod = FrmMikroCariKartlar.SelectedCariKod;
                        string cariUnvan = FrmMikroCariKartlar.SelectedCariUnvan;

                        // Overwrites both cells on every OK, so choosing a cari replaces any kasa
                        // or banka chosen earlier for the row.
                        dgvPaymentMapping.Rows[rowIndex].Cells["colMikroPaymentCode"].Value = cariKod;
                        dgvPaymentMapping.Rows[rowIndex].Cells["colMikroPaymentName"].Value = cariUnvan;

                        Logger.Info($"Cari seçildi: {cariKod} - {cariUnvan}");

                        MessageBox.Show($"Cari seçildi:\n{cariKod} - {cariUnvan}",
                            "Bilgi",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Cari seçim formu açılırken hata oluştu!\n\n{ex.Message}",
                    "Hata",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Logger.Error("Cari seçim formu hatası (Payment)", ex);
            }
        }

        #endregion

        /// <summary>
        /// Fills _depolar, _sorumlulukMerkezleri and _projeler from one MikroERPDataService built
        /// from ConfigManager.Current.MikroERP. A failure in any of the three calls shows a
        /// message, logs it and rethrows, so FrmMappingSettings_Load stops before any grid is
        /// filled.
        /// </summary>
        private void LoadMikroERPData()
        {
            try
            {
                Logger.Info("MikroERP verileri yükleniyor...");

                // The service is disposed after the three reads; the DataTables it returned stay
                // cached in the fields for the rest of the form's life.
                using (var service = new MikroERPDataService(ConfigManager.Current.MikroERP))
                {
                    // Depoları çek
                    _depolar = service.GetDepolar();
                    Logger.Info($"{_depolar.Rows.Count} depo yüklendi");

                    // Sorumluluk Merkezlerini çek
                    _sorumlulukMerkezleri = service.GetSorumlulukMerkezleri();
                    Logger.Info($"{_sorumlulukMerkezleri.Rows.Count} sorumluluk merkezi yüklendi");

                    // Projeleri çek
                    _projeler = service.GetProjeler();
                    Logger.Info($"{_projeler.Rows.Count} proje yüklendi");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"MikroERP verileri yüklenirken hata oluştu!\n\n{ex.Message}",
                    "Hata",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Logger.Error("MikroERP verileri yüklenemedi", ex);
                // Rethrowing lets the Load handler disable Save, so the empty grids cannot replace
                // the saved mappings.
                throw;
            }
        }

        /// <summary>
        /// Each store combo shows "code - name" but stores only the code, because DisplayMember and
        /// ValueMember point at ComboBoxItem.Display and ComboBoxItem.Value.
        /// </summary>
        private void SetupComboBoxColumns()
        {
            // Depo ComboBox
            colMikroDepoNo.DataSource = CreateDepoDataSource();
            // ValueMember is set after DataSource, and cell values assigned later by
            // AddMappingToGrid and btnAdd_Click must be of the same type as Value, an int for
            // depots and a string for the other two.
            colMikroDepoNo.DisplayMember = "Display";
            colMikroDepoNo.ValueMember = "Value";

            // Sorumluluk Merkezi ComboBox
            colSorumlulukMerkezi.DataSource = CreateSorumlulukMerkeziDataSource();
            colSorumlulukMerkezi.DisplayMember = "Display";
            colSorumlulukMerkezi.ValueMember = "Value";

            // Proje ComboBox
            colProje.DataSource = CreateProjeDataSource();
            colProje.DisplayMember = "Display";
            colProje.ValueMember = "Value";
        }

        /// <summary>
        /// Has no blank entry, so a depot cell can only hold one of the loaded DepoNo values or
        /// null when the table is empty. Convert.ToInt32 throws on a DBNull DepoNo.
        /// </summary>
        private List<ComboBoxItem> CreateDepoDataSource()
        {
            var items = new List<ComboBoxItem>();

            foreach (DataRow row in _depolar.Rows)
            {
                // Stored as int, which is why AddMappingToGrid and btnAdd_Click assign
                // Convert.ToInt32 results rather than raw column values.
                int depoNo = Convert.ToInt32(row["DepoNo"]);
                string depoAdi = row["DepoAdi"].ToString();
                items.Add(new ComboBoxItem
                {
                    Value = depoNo,
                    Display = $"{depoNo} - {depoAdi}"
                });
            }

            return items;
        }

        /// <summary>
        /// Starts with a "- BOŞ -" item whose value is "", the same value AddMappingToGrid writes
        /// when the saved code is null, so an unset code shows as that item instead of raising
        /// DataError.
        /// </summary>
        private List<ComboBoxItem> CreateSorumlulukMerkeziDataSource()
        {
            // A blank entry saved from the grid gives SorumlulukMerkeziKodu = "", which
            // btnSave_Click treats as no code and skips the name lookup.
            var items = new List<ComboBoxItem>
            {
                new ComboBoxItem { Value = "", Display = "- BOŞ -" }
            };

            foreach (DataRow row in _sorumlulukMerkezleri.Rows)
            {
                string somKod = row["SomKod"].ToString();
                string somIsim = row["SomIsim"].ToString();
                items.Add(new ComboBoxItem
                {
                    Value = somKod,
                    Display = $"{somKod} - {somIsim}"
                });
            }

            return items;
        }

        /// <summary>
        /// Same pattern as the sorumluluk combo: a "" first item and one "ProKod - ProIsim" entry
        /// per row of _projeler.
        /// </summary>
        private List<ComboBoxItem> CreateProjeDataSource()
        {
            var items = new List<ComboBoxItem>
            {
                new ComboBoxItem { Value = "", Display = "- BOŞ -" }
            };

            foreach (DataRow row in _projeler.Rows)
            {
                string proKod = row["ProKod"].ToString();
                string proIsim = row["ProIsim"].ToString();
                items.Add(new ComboBoxItem
                {
                    Value = proKod,
                    Display = $"{proKod} - {proIsim}"
                });
            }

            return items;
        }

        /// <summary>
        /// Rebuilds the store grid from ConfigManager.Current.Mapping.StoreToDepo, one row per
        /// saved mapping in list order.
        /// </summary>
        private void LoadStoreMappings()
        {
            // Grid'i temizle
            dgvStoreMapping.Rows.Clear();

            // Config'ten yükle - sadece StoreToDepo
            if (ConfigManager.Current.Mapping.StoreToDepo == null)
            {
                // A null list is replaced by an empty one in the live config so the loop and the
                // Count in the log below do not throw.
                ConfigManager.Current.Mapping.StoreToDepo = new List<StoreMapping>();
            }

            foreach (var mapping in ConfigManager.Current.Mapping.StoreToDepo)
            {
                AddMappingToGrid(mapping);
            }

            Logger.Info($"{ConfigManager.Current.Mapping.StoreToDepo.Count} mağaza eşleştirmesi yüklendi");
        }

        /// <summary>
        /// Copies one saved mapping into a new row, turning null strings into "" so combo and text
        /// cells never receive null, and choosing a depot value the combo can display.
        /// </summary>
        private void AddMappingToGrid(StoreMapping mapping)
        {
            // Rows.Add returns the new row's index; cells are then set by column Name.
            int rowIndex = dgvStoreMapping.Rows.Add();
            var row = dgvStoreMapping.Rows[rowIndex];

            row.Cells["colPos312StoreId"].Value = mapping.Pos312StoreId;
            row.Cells["colStoreName"].Value = mapping.StoreName;
            row.Cells["colStationCount"].Value = mapping.StationCount;

            // Depo değerini ComboBox'ta bul
            if (mapping.MikroDepoNo > 0)
            {
                // A saved depot is kept only if it still exists in the ERP table; otherwise the
                // combo would hold a value missing from its list and raise DataError.
                var depoExists = _depolar.AsEnumerable()
                    .Any(r => Convert.ToInt32(r["DepoNo"]) == mapping.MikroDepoNo);

                if (depoExists)
                {
                    row.Cells["colMikroDepoNo"].Value = mapping.MikroDepoNo;
                }
                else
                {
                    // Depo bulunamadı - ilk depo'yu seç
                    if (_depolar.Rows.Count > 0)
                    {
                        // Example: a saved MikroDepoNo of 7 that no longer exists in _depolar
                        // becomes the DepoNo of the table's first row, and Save will write that
                        // new value. With an empty table the cell stays null.
                        row.Cells["colMikroDepoNo"].Value = Convert.ToInt32(_depolar.Rows[0]["DepoNo"]);
                    }
                }
            }
            else if (_depolar.Rows.Count > 0)
            {
                // A MikroDepoNo of 0 or less, which btnSave_Click writes for an empty depot cell,
                // is also replaced by the first depot.
                row.Cells["colMikroDepoNo"].Value = Convert.ToInt32(_depolar.Rows[0]["DepoNo"]);
            }

            // ComboBox değerlerini ata
            row.Cells["colSorumlulukMerkezi"].Value = mapping.SorumlulukMerkeziKodu ?? "";
            row.Cells["colProje"].Value = mapping.ProjeKodu ?? "";

            // TextBox değerlerini ata
            row.Cells["colSatisEvrakSeri"].Value = mapping.SatisEvrakSeri ?? "";
            row.Cells["colIadeEvrakSeri"].Value = mapping.IadeEvrakSeri ?? "";
            row.Cells["colTahsilatEvrakSeri"].Value = mapping.TahsilatEvrakSeri ?? "";

            // ReadOnly kolonlar
            row.Cells["colSatisCariKod"].Value = mapping.SatisCariKod ?? "";
            row.Cells["colIadeCariKod"].Value = mapping.IadeCariKod ?? "";
            row.Cells["colTahsilatCariKod"].Value = mapping.TahsilatCariKod ?? "";

            // Aktif comes from the model unchanged; btnSave_Click reads the checkbox back with
            // true as the fallback for null.
            row.Cells["colAktif"].Value = mapping.Aktif;
        }

        /// <summary>
        /// Adds a row with a generated store ID and default text values; the user edits the row
        /// before saving.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Otomatik StoreId belirle
                int nextStoreId = 1001; // Varsayılan

                // Example: rows with IDs 1001 and 1005 give 1006. Rows whose ID cell is null are
                // skipped, and if all are null DefaultIfEmpty(1000) yields 1001, the same as an
                // empty grid. A non-numeric ID throws and the catch reports it.
                if (dgvStoreMapping.Rows.Count > 0)
                {
                    // En yüksek StoreId'yi bul
                    int maxStoreId = dgvStoreMapping.Rows.Cast<DataGridViewRow>()
                        .Where(r => r.Cells["colPos312StoreId"].Value != null)
                        .Select(r => Convert.ToInt32(r.Cells["colPos312StoreId"].Value))
                        .DefaultIfEmpty(1000)
                        .Max();

                    // The ID is one above the highest in the grid, so after deleting the top row
                    // the same ID can be generated again.
                    nextStoreId = maxStoreId + 1;
                }

                // Yeni satır ekle
                int rowIndex = dgvStoreMapping.Rows.Add();
                var row = dgvStoreMapping.Rows[rowIndex];

                // Varsayılan değerleri ata
                row.Cells["colPos312StoreId"].Value = nextStoreId; // Otomatik StoreId
                row.Cells["colStoreName"].Value = $"Mağaza {nextStoreId}"; // Otomatik isim
                // Also sets a default name "Mağaza {id}" from the same number; StationCount starts
                // at 1, which matches btnSave_Click's fallback for a null cell.
                row.Cells["colStationCount"].Value = 1; // Varsayılan istasyon sayısı

                // İlk depo değerini seç (eğer varsa)
                if (_depolar.Rows.Count > 0)
                {
                    row.Cells["colMikroDepoNo"].Value = Convert.ToInt32(_depolar.Rows[0]["DepoNo"]);
                }

                row.Cells["colSorumlulukMerkezi"].Value = "";
                row.Cells["colProje"].Value = "";
                // Default document series for sales, returns and collections; the cari codes start
                // empty and can be filled only through the cari picker.
                row.Cells["colSatisEvrakSeri"].Value = "SAT";
                row.Cells["colIadeEvrakSeri"].Value = "IAD";
                row.Cells["colTahsilatEvrakSeri"].Value = "TAH";
                row.Cells["colSatisCariKod"].Value = "";
                row.Cells["colIadeCariKod"].Value = "";
                row.Cells["colTahsilatCariKod"].Value = "";
                row.Cells["colAktif"].Value = true;

                Logger.Info($"Yeni mağaza eklendi: StoreId={nextStoreId}");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Satır eklenirken hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Yeni satır eklenemedi", ex);
            }
        }

        /// <summary>
        /// Removes every selected row after one confirmation. Removal only affects the grid; the
        /// config changes only when Save is pressed.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvStoreMapping.SelectedRows.Count == 0)
                {
                    MessageBox.Show("Lütfen silmek istediğiniz satırı seçin!", "Uyarı",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                var result = MessageBox.Show("Seçili satırı silmek istediğinize emin misiniz?",
                    "Onay", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                // Any answer other than Yes leaves the grid as it is.
                if (result == DialogResult.Yes)
                {
                    // Seçili satırları sil
                    foreach (DataGridViewRow row in dgvStoreMapping.SelectedRows)
                    {
                        dgvStoreMapping.Rows.Remove(row);
                    }

                    Logger.Info($"Seçili satır(lar) silindi");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Satır silinirken hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Satır silinemedi", ex);
            }
        }

        /// <summary>
        /// Rebuilds the three mapping lists from the grids, replaces them in
        /// ConfigManager.Current.Mapping and calls ConfigManager.Save. A conversion error or a
        /// false result from Save lands in the catch, which shows an error and leaves the form open
        /// with its grids intact.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Store Mapping'leri oluştur
                var storeMappings = new List<StoreMapping>();

                // Rows are saved in grid order, so the order shown becomes the order of
                // StoreToDepo.
                foreach (DataGridViewRow row in dgvStoreMapping.Rows)
                {
                    if (row.IsNewRow) continue;

                    // Null cells get fallbacks: ID 0, StationCount 1, MikroDepoNo 0 and Aktif
                    // true; string columns other than StoreName stay null when the cell is null.
                    var mapping = new StoreMapping
                    {
                        Pos312StoreId = Convert.ToInt32(row.Cells["colPos312StoreId"].Value ?? 0),
                        StoreName = row.Cells["colStoreName"].Value?.ToString() ?? "",
                        StationCount = Convert.ToInt32(row.Cells["colStationCount"].Value ?? 1),
                        MikroDepoNo = Convert.ToInt32(row.Cells["colMikroDepoNo"].Value ?? 0),
                        SorumlulukMerkeziKodu = row.Cells["colSorumlulukMerkezi"].Value?.ToString(),
                        ProjeKodu = row.Cells["colProje"].Value?.ToString(),
                        SatisEvrakSeri = row.Cells["colSatisEvrakSeri"].Value?.ToString(),
                        IadeEvrakSeri = row.Cells["colIadeEvrakSeri"].Value?.ToString(),
                        TahsilatEvrakSeri = row.Cells["colTahsilatEvrakSeri"].Value?.ToString(),
                        SatisCariKod = row.Cells["colSatisCariKod"].Value?.ToString(),
                        IadeCariKod = row.Cells["colIadeCariKod"].Value?.ToString(),
                        TahsilatCariKod = row.Cells["colTahsilatCariKod"].Value?.ToString(),
                        Aktif = Convert.ToBoolean(row.Cells["colAktif"].Value ?? true)
                    };

                    // Depo adı, Sorumluluk Merkezi adı ve Proje adı bilgilerini yüklenmiş tablolardan al
                    // Depo Adı
                    if (mapping.MikroDepoNo > 0 && _depolar != null)
                    {
                        // Names are looked up in the tables cached on Load; a code not found there
                        // leaves the matching name property unset.
                        var depoRow = _depolar.AsEnumerable()
                            .FirstOrDefault(r => Convert.ToInt32(r["DepoNo"]) == mapping.MikroDepoNo);
                        if (depoRow != null)
                        {
                            mapping.DepoAdi = depoRow["DepoAdi"].ToString();
                        }
                    }

                    // Sorumluluk Merkezi Adı
                    if (!string.IsNullOrEmpty(mapping.SorumlulukMerkeziKodu) && _sorumlulukMerkezleri != null)
                    {
                        var smRow = _sorumlulukMerkezleri.AsEnumerable()
                            .FirstOrDefault(r => r["SomKod"].ToString() == mapping.SorumlulukMerkeziKodu);
                        if (smRow != null)
                        {
                            mapping.SorumlulukMerkeziAdi = smRow["SomIsim"].ToString();
                        }
                    }

                    // Proje Adı
                    if (!string.IsNullOrEmpty(mapping.ProjeKodu) && _projeler != null)
                    {
                        var projeRow = _projeler.AsEnumerable()
                            .FirstOrDefault(r => r["ProKod"].ToString() == mapping.ProjeKodu);
                        if (projeRow != null)
                        {
                            mapping.ProjeAdi = projeRow["ProIsim"].ToString();
                        }
                    }

                    // Each mapping is added only after its three name lookups, so every saved
                    // entry carries names current as of this form's Load.
                    storeMappings.Add(mapping);
                }

                // Payment Mappings oluştur
                var paymentMappings = new List<PaymentMapping>();

                foreach (DataGridViewRow row in dgvPaymentMapping.Rows)
                {
                    if (row.IsNewRow) continue;

                    // MikroPaymentType falls back to "NAKIT" and Aktif to false when a cell is
                    // null; the type column itself is read from the grid, not from the API cache.
                    var mapping = new PaymentMapping
                    {
                        Pos312PaymentId = Convert.ToInt32(row.Cells["colPaymentId"].Value ?? 0),
                        Pos312PaymentType = Convert.ToInt32(row.Cells["colPaymentType"].Value ?? 0),
                        Pos312PaymentName = row.Cells["colPaymentName"].Value?.ToString() ?? "",
                        MikroPaymentType = row.Cells["colMikroPaymentType"].Value?.ToString() ?? "NAKIT",
                        MikroPaymentCode = row.Cells["colMikroPaymentCode"].Value?.ToString() ?? "",
                        MikroPaymentName = row.Cells["colMikroPaymentName"].Value?.ToString() ?? "",
                        Aktif = Convert.ToBoolean(row.Cells["colPaymentActive"].Value ?? false)
                    };

                    paymentMappings.Add(mapping);
                }

                // Department Mappings oluştur
                var departmentMappings = new List<DepartmentMapping>();
                // With no department grid the list stays empty and the saved department mappings
                // are replaced by an empty list.
                if (dgvDepartmentMapping != null)
                {
                    foreach (DataGridViewRow row in dgvDepartmentMapping.Rows)
                    {
                        if (row.IsNewRow) continue;

                        // Both VergiPntr and percent are saved as nullable values; a null or
                        // DBNull cell gives null, so a row without a match is saved with no
                        // VergiPntr.
                        var mapping = new DepartmentMapping
                        {
                            Pos312DepartmentId = Convert.ToInt32(row.Cells["colPos312DeptId"].Value ?? 0),
                            Pos312DepartmentName = row.Cells["colPos312DeptName"].Value?.ToString() ?? "",
                            Pos312TaxValue = Convert.ToDecimal(row.Cells["colPos312TaxValue"].Value ?? 0m),
                            MikroVergiPntr = row.Cells["colMikroVergiPntr"].Value != null && row.Cells["colMikroVergiPntr"].Value != DBNull.Value
                                ? Convert.ToInt32(row.Cells["colMikroVergiPntr"].Value)
                                : (int?)null,
                            MikroVergiYuzde = row.Cells["colMikroVergiYuzde"].Value != null && row.Cells["colMikroVergiYuzde"].Value != DBNull.Value
                                ? Convert.ToDecimal(row.Cells["colMikroVergiYuzde"].Value)
                                : (decimal?)null
                        };

                        departmentMappings.Add(mapping);
                    }
                }

                // Config'e kaydet
                ConfigManager.Current.Mapping.StoreToDepo = storeMappings;
                // All three lists are replaced before Save is called, so ConfigManager.Current
                // already holds the new lists even if the save below fails.
                ConfigManager.Current.Mapping.PaymentTypeMapping = paymentMappings;
                ConfigManager.Current.Mapping.DepartmentMappings = departmentMappings;

                // ConfigManager ile config dosyasını güncelle
                var saved = ConfigManager.Save();

                // Save reports failure as false instead of throwing, so it is turned into an
                // exception to reach the shared catch and its message box.
                if (!saved)
                {
                    throw new Exception("Config dosyası kaydedilemedi!");
                }

                Logger.Info($"{storeMappings.Count} mağaza eşleştirmesi kaydedildi");
                Logger.Info($"{paymentMappings.Count} ödeme türü eşleştirmesi kaydedildi");
                Logger.Info($"{departmentMappings.Count} departman eşleştirmesi kaydedildi");

                // Counts in the message are read from the saved lists: active payment rows by
                // Aktif and matched departments by the model's IsMapped.
                MessageBox.Show($"Eşleştirmeler başarıyla kaydedildi!\n\n" +
                    $"Mağaza: {storeMappings.Count}\n" +
                    $"Ödeme Türü: {paymentMappings.Count} ({paymentMappings.Count(p => p.Aktif)} aktif)\n" +
                    $"Departman (KDV): {departmentMappings.Count} ({departmentMappings.Count(d => d.IsMapped)} eşleşti)",
                    "Bilgi", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Setting DialogResult before Close lets a caller using ShowDialog see OK only
                // after a successful save.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Kaydetme sırasında hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Eşleştirmeler kaydedilemedi", ex);
            }
        }

        /// <summary>
        /// The designer also sets btnCancel.DialogResult to Cancel, so this handler only repeats
        /// that result and closes; nothing is written to config.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        // ==================== Ödeme Türleri ====================

        private async void btnGetPaymentTypes_Click(object sender, EventArgs e)
        {
            // The button is disabled while awaiting so a second click cannot start a parallel
            // refresh; the finally block restores it on every exit path, including the early
            // returns.
            btnGetPaymentTypes.Enabled = false;
            btnGetPaymentTypes.Text = "Yükleniyor...";

            try
            {
                // Client settings come from ConfigManager.Current.Syveza; the client is disposed
                // when the using block ends, after all awaits inside it.
                using (var client = new Pos312ApiClient(ConfigManager.Current.Syveza))
                {
                    // Önce login
                    var loginResult = await client.LoginAsync();
                    // A failed login returns before any payment call; the grid and _pos312Payments
                    // stay as they were.
                    if (!loginResult.Success)
                    {
                        MessageBox.Show($"Syveza login başarısız!\n\n{loginResult.Message}",
                            "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Logger.Error("Syveza login başarısız", null);
                        return;
                    }

                    Logger.Info("Syveza login başarılı, ödeme türleri getiriliyor...");

                    // GetPayments çağır
                    var result = await client.GetPaymentsAsync();

                    // Failure or null Data goes to the else branch; only a successful result
                    // replaces the cached list.
                    if (result.Success && result.Data != null)
                    {
                        // The cache is replaced before the user confirms, so declining the update
                        // still leaves _pos312Payments holding the fetched list.
                        _pos312Payments = result.Data;

                        Logger.Info($"{_pos312Payments.Count} ödeme türü getirildi");

                        // Mevcut eşleştirmeleri al
                        var currentMappings = new List<PaymentMapping>();
                        // Snapshots the grid, not the config, so unsaved edits in the grid are
                        // carried into the rebuilt rows.
                        foreach (DataGridViewRow row in dgvPaymentMapping.Rows)
                        {
                            if (row.IsNewRow) continue;

                            currentMappings.Add(new PaymentMapping
                            {
                                Pos312PaymentId = Convert.ToInt32(row.Cells["colPaymentId"].Value ?? 0),
                                Pos312PaymentName = row.Cells["colPaymentName"].Value?.ToString() ?? "",
                                MikroPaymentType = row.Cells["colMikroPaymentType"].Value?.ToString() ?? "",
                                MikroPaymentCode = row.Cells["colMikroPaymentCode"].Value?.ToString() ?? "",
                                MikroPaymentName = row.Cells["colMikroPaymentName"].Value?.ToString() ?? "",
                                Aktif = Convert.ToBoolean(row.Cells["colPaymentActive"].Value ?? false)
                            });
                        }

                        // Delta hesapla
                        var existingIds = currentMappings.Select(m => m.Pos312PaymentId).ToList();
                        // Matching is by payment id only; a payment whose name or type changed
                        // under the same id counts as kept.
                        var newIds = _pos312Payments.Select(p => p.id).ToList();

                        // Example: grid ids {1, 2, 3} and API ids {2, 3, 4} give toAdd {4},
                        // toRemove {1} and toKeep {2, 3}.
                        var toAdd = _pos312Payments.Where(p => !existingIds.Contains(p.id)).ToList();
                        var toRemove = currentMappings.Where(m => !newIds.Contains(m.Pos312PaymentId)).ToList();
                        var toKeep = currentMappings.Where(m => newIds.Contains(m.Pos312PaymentId)).ToList();

                        // Hiç değişiklik yoksa uyarı ver ve çık
                        if (toAdd.Count == 0 && toRemove.Count == 0 && currentMappings.Count > 0)
                        {
                            // Reached only when the grid already has rows and the id sets match,
                            // so renamed payments are not refreshed in that case. An empty grid
                            // with an empty API list goes on to the confirmation instead.
                            Logger.Info("Syveza ödeme türlerinde değişiklik yok, güncelleme atlandı");
                            MessageBox.Show($"Ödeme türleri güncel!\n\n" +
                                            $"Syveza'den {_pos312Payments.Count} ödeme Türü kontrol edildi.\n" +
                                            $"Tüm ödeme türleri zaten listede mevcut.\n\n" +
                                            $"Yeni bir değişiklik bulunmadı.",
                                            "Bilgi", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // Kullanıcıdan onay al
                        string confirmMessage = $"Syveza'den gelen ödeme türleri ile güncelleme yapılacak:\n\n";

                        // A first load lists only the total count, since every fetched payment
                        // will be added.
                        if (currentMappings.Count == 0)
                        {
                            // İlk kez
                            confirmMessage += $"{_pos312Payments.Count} ödeme türü eklenecek\n\n";
                            confirmMessage += $"Tüm ödeme türleri listeye eklenecektir.\n\n";
                        }
                        else
                        {
                            // Güncelleme
                            if (toKeep.Count > 0)
                                confirmMessage += $"{toKeep.Count} mevcut eşleştirme korunacak\n";

                            if (toAdd.Count > 0)
                            {
                                confirmMessage += $"{toAdd.Count} yeni ödeme türü eklenecek:\n";
                                // At most five ids are listed per section; example: 8 additions
                                // show five lines and "... ve 3 tane daha".
                                foreach (var p in toAdd.Take(5))
                                {
                                    confirmMessage += $"   • {p.id} - {p.name}\n";
                                }
                                // The overflow line appears only when more than five exist, giving
                                // the count of those not listed.
                                if (toAdd.Count > 5)
                                    confirmMessage += $"   ... ve {toAdd.Count - 5} tane daha\n";
                                confirmMessage += "\n";
                            }

                            if (toRemove.Count > 0)
                            {
                                confirmMessage += $"{toRemove.Count} ödeme türü listeden çıkarılacak:\n";
                                foreach (var m in toRemove.Take(5))
                                {
                                    confirmMessage += $"   • {m.Pos312PaymentId} - {m.Pos312PaymentName}\n";
                                }
                                if (toRemove.Count > 5)
                                    confirmMessage += $"   ... ve {toRemove.Count - 5} tane daha\n";
                                confirmMessage += "\n";
                            }
                        }

                        confirmMessage += "Devam etmek istiyor musunuz?";

                        var confirmResult = MessageBox.Show(confirmMessage,
                            "Ödeme Türleri Güncelleme Onayı",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question);

                        // Declining ends here with a message; the grid is untouched although the
                        // cache already holds the new list.
                        if (confirmResult != DialogResult.Yes)
                        {
                            Logger.Info("Kullanıcı ödeme türleri güncellemeyi iptal etti");
                            MessageBox.Show("Güncelleme iptal edildi.",
                                "İptal", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // Grid'i güncelle (grid'deki kaydedilmemiş eşleştirmeler korunur)
                        LoadPaymentMappings(currentMappings);

                        // LoadPaymentMappings, called just above, returns without touching the
                        // grid when the fetched list is empty, so these counts may describe a
                        // change that was not applied to the grid.
                        Logger.Info($"Ödeme türleri güncellendi: {toKeep.Count} korundu, {toAdd.Count} eklendi, {toRemove.Count} çıkarıldı");
                        MessageBox.Show(
                            $"Ödeme türleri başarıyla güncellendi!\n\n" +
                            $"Toplam: {_pos312Payments.Count} ödeme türü\n" +
                            $"Korunan: {toKeep.Count}\n" +
                            $"Eklenen: {toAdd.Count}\n" +
                            $"Çıkarılan: {toRemove.Count}",
                            "Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // Reached when GetPaymentsAsync reports failure or returns no data; its
                        // message is shown and logged.
                        MessageBox.Show($"Ödeme türleri getirilemedi!\n\n{result.Message}",
                            "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Logger.Error($"GetPayments başarısız: {result.Message}", null);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("GetPaymentTypes hatası", ex);
            }
            finally
            {
                // Restores the button's enabled state and label, the label text matching the one
                // set in InitializeComponent.
                btnGetPaymentTypes.Enabled = true;
                btnGetPaymentTypes.Text = "Syveza - GetPaymentTypes";
            }
        }

        /// <summary>
        /// Fills the payment grid straight from the saved PaymentTypeMapping list without
        /// contacting the API; a null or empty list leaves the grid empty.
        /// </summary>
        private void LoadPaymentMappingsFromConfig()
        {
            // Grid'i temizle
            dgvPaymentMapping.Rows.Clear();

            // Config'ten eşleştirmeleri al
            var savedMappings = ConfigManager.Current.Mapping.PaymentTypeMapping;

            // The grid is cleared before this check, so an empty config always produces an empty
            // grid.
            if (savedMappings == null || savedMappings.Count == 0)
            {
                Logger.Info("Config'te kayıtlı ödeme türü eşleştirmesi yok");
                return;
            }

            Logger.Info($"{savedMappings.Count} ödeme türü eşleştirmesi config'ten yükleniyor...");

            // Config'ten gelen eşleştirmeleri yükle
            foreach (var mapping in savedMappings)
            {
                int rowIndex = dgvPaymentMapping.Rows.Add();
                var row = dgvPaymentMapping.Rows[rowIndex];

                row.Cells["colPaymentId"].Value = mapping.Pos312PaymentId;
                row.Cells["colPaymentType"].Value = mapping.Pos312PaymentType;
                row.Cells["colPaymentName"].Value = mapping.Pos312PaymentName ?? "";
                // A null type becomes "NAKIT", one of the combo's items, so the cell does not
                // raise DataError; a saved string missing from the list still would.
                row.Cells["colMikroPaymentType"].Value = mapping.MikroPaymentType ?? "NAKIT";
                row.Cells["colMikroPaymentCode"].Value = mapping.MikroPaymentCode ?? "";
                row.Cells["colMikroPaymentName"].Value = mapping.MikroPaymentName ?? "";
                row.Cells["colPaymentActive"].Value = mapping.Aktif;
            }

            Logger.Info($"{savedMappings.Count} ödeme türü eşleştirmesi grid'e yüklendi");
        }

        /// <summary>
        /// Rebuilds the grid with one row per fetched payment, in API order, carrying Mikro type,
        /// code, name and active flag over from the snapshot row with the same id. Snapshot rows
        /// whose id is not among the fetched payments get no row, which is how removals take
        /// effect.
        /// </summary>
        private void LoadPaymentMappings(List<PaymentMapping> savedMappings)
        {
            // Guard runs before Clear, so an empty fetched list keeps the existing rows.
            if (_pos312Payments == null || _pos312Payments.Count == 0)
            {
                Logger.Warning("Syveza payments boş, grid doldurulamadı");
                return;
            }

            // Grid'i temizle
            dgvPaymentMapping.Rows.Clear();

            Logger.Info($"Syveza'den gelen {_pos312Payments.Count} ödeme türü ile grid'deki {savedMappings.Count} eşleştirme birleştiriliyor...");

            // Syveza payment'lardan hareket et, grid'de eşleşenleri doldur
            foreach (var payment in _pos312Payments)
            {
                // Rows come from the API list, so the grid's row count always equals
                // _pos312Payments.Count after this method.
                int rowIndex = dgvPaymentMapping.Rows.Add();
                var row = dgvPaymentMapping.Rows[rowIndex];

                // Syveza değerleri her zaman güncel
                row.Cells["colPaymentId"].Value = payment.id;
                // Id, type and name always come from the fetched payment, so changed names or
                // types are refreshed for kept rows.
                row.Cells["colPaymentType"].Value = payment.type;
                row.Cells["colPaymentName"].Value = payment.name;

                // Grid'de bu ödeme türü için eşleştirme var mı?
                var savedMapping = savedMappings.FirstOrDefault(m => m.Pos312PaymentId == payment.id);

                // FirstOrDefault takes the first snapshot row with the same id if the grid ever
                // held duplicates.
                if (savedMapping != null)
                {
                    // Kaydedilmiş eşleştirmeyi yükle
                    row.Cells["colMikroPaymentType"].Value = savedMapping.MikroPaymentType ?? "NAKIT";
                    row.Cells["colMikroPaymentCode"].Value = savedMapping.MikroPaymentCode ?? "";
                    row.Cells["colMikroPaymentName"].Value = savedMapping.MikroPaymentName ?? "";
                    row.Cells["colPaymentActive"].Value = savedMapping.Aktif;

                    Logger.Debug($"Payment {payment.id} - {payment.name}: Mevcut eşleştirme yüklendi ({savedMapping.MikroPaymentType})");
                }
                else
                {
                    // Yeni ödeme türü - varsayılan değerler
                    row.Cells["colMikroPaymentType"].Value = "NAKIT"; // Default
                    row.Cells["colMikroPaymentCode"].Value = "";
                    row.Cells["colMikroPaymentName"].Value = "";
                    // New payments start active with type NAKIT and empty code and name; they stay
                    // incomplete until a picker fills the code.
                    row.Cells["colPaymentActive"].Value = true; // Default TRUE (aktif başlasın)

                    Logger.Debug($"Payment {payment.id} - {payment.name}: Varsayılan değerler atandı (Aktif=true)");
                }
            }

            Logger.Info($"{_pos312Payments.Count} ödeme türü grid'e yüklendi");
        }

        // ==================== Departmanlar ====================

        private async void btnGetDepartments_Click(object sender, EventArgs e)
        {
            // Same busy-button pattern as the payment refresh; the finally block puts the button
            // back on every path.
            btnGetDepartments.Enabled = false;
            btnGetDepartments.Text = "Yükleniyor...";

            try
            {
                // A new client and a new login are used per click; nothing from the payment
                // refresh is reused.
                using (var client = new Pos312ApiClient(ConfigManager.Current.Syveza))
                {
                    // Önce login
                    Logger.Info("Syveza login yapılıyor...");
                    var loginResult = await client.LoginAsync();
                    // Unlike the payment handler, a failed login here is shown but not logged.
                    if (!loginResult.Success)
                    {
                        MessageBox.Show($"Syveza login başarısız!\n\n{loginResult.Message}",
                            "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    Logger.Info("Syveza login başarılı");
                    Logger.Info("Syveza departmanları getiriliyor...");

                    // GetDepartments çağır
                    var deptResult = await client.GetDepartmentsAsync();

                    // Any failure returns before _pos312Departments is replaced, so
                    // UpdateDepartmentGrid never runs on stale data from this call.
                    if (!deptResult.Success || deptResult.Data == null)
                    {
                        MessageBox.Show($"Departmanlar getirilemedi!\n\n{deptResult.Message}",
                            "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Assigned before confirmation, like the payment cache; UpdateDepartmentGrid
                    // later looks kept rows up in this list.
                    _pos312Departments = deptResult.Data;
                    Logger.Info($"{_pos312Departments.Count} departman getirildi");

                    // Mevcut eşleştirmeleri al
                    var currentMappings = new List<DepartmentMapping>();
                    // The snapshot keeps VergiPntr but not the percent; UpdateDepartmentGrid
                    // recomputes the percent from the freshly loaded tax dictionary.
                    foreach (DataGridViewRow row in dgvDepartmentMapping.Rows)
                    {
                        if (row.IsNewRow) continue;

                        currentMappings.Add(new DepartmentMapping
                        {
                            Pos312DepartmentId = Convert.ToInt32(row.Cells["colPos312DeptId"].Value ?? 0),
                            Pos312DepartmentName = row.Cells["colPos312DeptName"].Value?.ToString() ?? "",
                            Pos312TaxValue = Convert.ToDecimal(row.Cells["colPos312TaxValue"].Value ?? 0m),
                            MikroVergiPntr = row.Cells["colMikroVergiPntr"].Value != null && row.Cells["colMikroVergiPntr"].Value != DBNull.Value
                                ? Convert.ToInt32(row.Cells["colMikroVergiPntr"].Value)
                                : (int?)null
                        });
                    }

                    // Delta hesapla
                    var existingIds = currentMappings.Select(m => m.Pos312DepartmentId).ToList();
                    // Delta by department id only, the same way as for payments; a changed
                    // taxValue under the same id counts as kept.
                    var newIds = _pos312Departments.Select(d => d.id).ToList();

                    var toAdd = _pos312Departments.Where(d => !existingIds.Contains(d.id)).ToList();
                    var toRemove = currentMappings.Where(m => !newIds.Contains(m.Pos312DepartmentId)).ToList();
                    var toKeep = currentMappings.Where(m => newIds.Contains(m.Pos312DepartmentId)).ToList();

                    // Hiç değişiklik yoksa uyarı ver ve çık
                    if (toAdd.Count == 0 && toRemove.Count == 0 && currentMappings.Count > 0)
                    {
                        // Reached when the grid has rows and the id sets match exactly; the tax
                        // table is not reloaded and the grid keeps its current values.
                        Logger.Info("Syveza departmanlarında değişiklik yok");
                        MessageBox.Show($"Departmanlar güncel!\n\n" +
                                        $"Syveza'den {_pos312Departments.Count} departman kontrol edildi.\n" +
                                        $"Tüm departmanlar zaten listede mevcut.\n\n" +
                                        $"Yeni bir değişiklik bulunmadı.",
                                        "Bilgi", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // Kullanıcıdan onay al
                    string confirmMessage = $"Syveza'den gelen departmanlar ile güncelleme yapılacak:\n\n";

                    // A first load reports only the total; later loads list kept, added and
                    // removed counts with up to five examples each.
                    if (currentMappings.Count == 0)
                    {
                        confirmMessage += $"{_pos312Departments.Count} departman eklenecek\n\n";
                        confirmMessage += $"Tüm departmanlar listeye eklenecektir.\n\n";
                    }
                    else
                    {
                        if (toKeep.Count > 0)
                            confirmMessage += $"{toKeep.Count} mevcut eşleştirme korunacak\n";

                        if (toAdd.Count > 0)
                        {
                            confirmMessage += $"{toAdd.Count} yeni departman eklenecek:\n";
                            foreach (var d in toAdd.Take(5))
                            {
                                // Added departments show their tax value so the user can see which
                                // rate the automatic matching will try.
                                confirmMessage += $"   • {d.id} - {d.name} (KDV %{d.taxValue})\n";
                            }
                            if (toAdd.Count > 5)
                                confirmMessage += $"   ... ve {toAdd.Count - 5} tane daha\n";
                            confirmMessage += "\n";
                        }

                        if (toRemove.Count > 0)
                        {
                            confirmMessage += $"{toRemove.Count} departman listeden çıkarılacak:\n";
                            foreach (var m in toRemove.Take(5))
                            {
                                confirmMessage += $"   • {m.Pos312DepartmentId} - {m.Pos312DepartmentName}\n";
                            }
                            if (toRemove.Count > 5)
                                confirmMessage += $"   ... ve {toRemove.Count - 5} tane daha\n";
                            confirmMessage += "\n";
                        }
                    }

                    confirmMessage += "Devam etmek istiyor musunuz?";

                    var confirmResult = MessageBox.Show(confirmMessage,
                        "Departman Güncelleme Onayı",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question);

                    // Declining leaves the grid and tax dictionary untouched; only the department
                    // cache was already replaced.
                    if (confirmResult != DialogResult.Yes)
                    {
                        Logger.Info("Kullanıcı departman güncellemeyi iptal etti");
                        MessageBox.Show("Güncelleme iptal edildi.",
                            "İptal", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // MikroERP'den vergi yüzdelerini çek (önce veritabanından - otomatik eşleştirme için)
                    Logger.Info("MikroERP vergi yüzdeleri getiriliyor...");
                    // Loaded after confirmation and before the grid is cleared, so a failure here
                    // reaches the catch below with the grid still intact.
                    LoadMikroVergiYuzdeleri();

                    // ComboBox'ı yeniden ayarla (vergi yüzdeleri yüklendikten sonra)
                    SetupDepartmentComboBox();

                    // Grid'i güncelle (otomatik eşleştirme yapılacak)
                    UpdateDepartmentGrid(toKeep, toAdd);

                    // Counts come from the delta; removed departments disappear because
                    // UpdateDepartmentGrid adds only kept and added ones.
                    Logger.Info($"Departman güncellendi: {toKeep.Count} korundu, {toAdd.Count} eklendi, {toRemove.Count} çıkarıldı");
                    MessageBox.Show(
                        $"Departmanlar başarıyla güncellendi!\n\n" +
                        $"Toplam: {_pos312Departments.Count} departman\n" +
                        $"Korunan: {toKeep.Count}\n" +
                        $"Eklenen: {toAdd.Count}\n" +
                        $"Çıkarılan: {toRemove.Count}\n\n" +
                        $"Otomatik KDV eşleştirmesi yapıldı.",
                        "Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // Also reached when LoadMikroVergiYuzdeleri rethrows, showing the exception
                // message in a generic error box.
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("GetDepartments hatası", ex);
            }
            finally
            {
                // Restores the label set in InitializeComponent and re-enables the button for
                // another refresh.
                btnGetDepartments.Enabled = true;
                btnGetDepartments.Text = "Syveza - GetDepartments";
            }
        }

        /// <summary>
        /// Rebuilds _mikroVergiYuzdeleri by calling the database function dbo.fn_VergiYuzde for
        /// each key 0 to 20 in one query. Failures are logged and rethrown; callers decide whether
        /// that is fatal.
        /// </summary>
        private void LoadMikroVergiYuzdeleri()
        {
            // A new dictionary is created before the query, so after a failure the field is empty
            // rather than holding the previous rates.
            _mikroVergiYuzdeleri = new Dictionary<int, decimal>();

            try
            {
                using (var service = new MikroERPDataService(ConfigManager.Current.MikroERP))
                {
                    // fn_VergiYuzde() fonksiyonunu kullanarak VergiPntr değerlerini ve yüzdelerini çek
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

                    // The query always yields 21 rows when it succeeds; a NULL percent makes
                    // Convert.ToDecimal throw, which fails the whole load.
                    var dt = service.ExecuteQuery(query);

                    // A null or empty result leaves the dictionary empty, and
                    // SetupDepartmentComboBox will then skip binding the combo.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            int vergiPntr = Convert.ToInt32(row["VergiPntr"]);
                            decimal vergiYuzde = Convert.ToDecimal(row["VergiYuzde"]);
                            // The indexer overwrites rather than adds, so a repeated key keeps the
                            // last row's percent instead of throwing.
                            _mikroVergiYuzdeleri[vergiPntr] = vergiYuzde;
                        }
                    }

                    Logger.Info($"MikroERP'den {_mikroVergiYuzdeleri.Count} vergi yüzdesi çekildi");
                    foreach (var kvp in _mikroVergiYuzdeleri.OrderBy(k => k.Key))
                    {
                        Logger.Debug($"  VergiPntr={kvp.Key} → KDV %{kvp.Value}");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Mikro vergi yüzdeleri yüklenemedi", ex);
                // Rethrown so btnGetDepartments_Click aborts before clearing its grid;
                // LoadDepartmentMappingsFromConfig catches it and carries on.
                throw;
            }
        }

        /// <summary>
        /// Binds the VergiPntr combo to the loaded rates, shown as "key - KDV %percent" with the
        /// int key as the value. Without rates the combo keeps any earlier binding, or none.
        /// </summary>
        private void SetupDepartmentComboBox()
        {
            // Returning here leaves the earlier data source in place; on first use that means no
            // items, so assigned int values raise DataError.
            if (_mikroVergiYuzdeleri == null || _mikroVergiYuzdeleri.Count == 0)
            {
                Logger.Warning("Mikro vergi yüzdeleri boş, combobox doldurulamadı");
                return;
            }

            // The null-valued first item lets the user clear a match; choosing it sets the cell to
            // null, which CellValueChanged turns into an empty percent and an unticked mapped
            // flag.
            var dataSource = new List<ComboBoxItem>
            {
                new ComboBoxItem { Value = null, Display = "- EŞLEŞME YOK -" }
            };

            // VergiPntr 0-20 range - fn_VergiYuzde() değerleriyle
            foreach (var kvp in _mikroVergiYuzdeleri.OrderBy(k => k.Key))
            {
                dataSource.Add(new ComboBoxItem
                {
                    Value = kvp.Key,
                    Display = $"{kvp.Key} - KDV %{kvp.Value}"
                });
            }

            // DataSource is set before DisplayMember and ValueMember, as in SetupComboBoxColumns.
            colMikroVergiPntr.DataSource = dataSource;
            colMikroVergiPntr.DisplayMember = "Display";
            colMikroVergiPntr.ValueMember = "Value";

            Logger.Debug($"Department ComboBox ayarlandı: {dataSource.Count - 1} vergi tanımı");
        }

        /// <summary>
        /// Clears and refills the department grid: kept rows first in their previous grid order,
        /// then added departments in API order. Kept rows keep their VergiPntr; added rows are
        /// matched to a VergiPntr whose percent equals the department's tax value.
        /// </summary>
        private void UpdateDepartmentGrid(List<DepartmentMapping> toKeep, List<Models.Syveza.Pos312Department> toAdd)
        {
            // Grid'i temizle
            dgvDepartmentMapping.Rows.Clear();

            // Korunan eşleştirmeleri ekle
            foreach (var keepMapping in toKeep)
            {
                // Kept ids always exist in the fetched list because toKeep was built from it, so
                // the continue is a guard only.
                var pos312Dept = _pos312Departments.FirstOrDefault(d => d.id == keepMapping.Pos312DepartmentId);
                if (pos312Dept == null) continue;

                int rowIndex = dgvDepartmentMapping.Rows.Add();
                var row = dgvDepartmentMapping.Rows[rowIndex];

                row.Cells["colPos312DeptId"].Value = pos312Dept.id;
                row.Cells["colPos312DeptName"].Value = pos312Dept.name;
                // Name and tax value are refreshed from the API for kept rows; only the VergiPntr
                // choice comes from the old row.
                row.Cells["colPos312TaxValue"].Value = pos312Dept.taxValue;  // Direkt atama

                // Eski eşleştirmeyi geri yükle
                row.Cells["colMikroVergiPntr"].Value = keepMapping.MikroVergiPntr;

                // KDV Yüzdesi ve Eşlenen durumu güncelle
                if (keepMapping.MikroVergiPntr.HasValue && _mikroVergiYuzdeleri.ContainsKey(keepMapping.MikroVergiPntr.Value))
                {
                    row.Cells["colMikroVergiYuzde"].Value = _mikroVergiYuzdeleri[keepMapping.MikroVergiPntr.Value];
                    row.Cells["colDeptMapped"].Value = true;
                }
                else
                {
                    row.Cells["colMikroVergiYuzde"].Value = null;
                    row.Cells["colDeptMapped"].Value = false;
                }

                Logger.Debug($"Korundu: Dept {pos312Dept.id} - {pos312Dept.name} (VergiPntr={keepMapping.MikroVergiPntr})");
            }

            // Yeni departmanları ekle
            foreach (var dept in toAdd)
            {
                // Added rows start with no user choice; the matching below is their only source of
                // a VergiPntr.
                int rowIndex = dgvDepartmentMapping.Rows.Add();
                var row = dgvDepartmentMapping.Rows[rowIndex];

                row.Cells["colPos312DeptId"].Value = dept.id;
                row.Cells["colPos312DeptName"].Value = dept.name;
                row.Cells["colPos312TaxValue"].Value = dept.taxValue;  // Direkt atama

                // Otomatik eşleştirme: KDV yüzdesine göre Mikro VergiPntr bul
                var matchingVergiPntr = _mikroVergiYuzdeleri.FirstOrDefault(kvp => kvp.Value == dept.taxValue);
                // FirstOrDefault returns a pair with key 0 when nothing matches, and 0 is itself a
                // valid key, so this Any check decides. With several keys sharing a percent, the
                // first one enumerated wins; for example, if 3 → 18 and 5 → 18 are present and 3
                // comes first, a department with tax value 18 gets VergiPntr 3.
                if (_mikroVergiYuzdeleri.Any(kvp => kvp.Value == dept.taxValue))
                {
                    row.Cells["colMikroVergiPntr"].Value = matchingVergiPntr.Key;
                    row.Cells["colMikroVergiYuzde"].Value = matchingVergiPntr.Value;
                    row.Cells["colDeptMapped"].Value = true;
                    Logger.Debug($"Otomatik eşleştirildi: Dept {dept.id} - {dept.name} (KDV %{dept.taxValue} → VergiPntr={matchingVergiPntr.Key})");
                }
                else
                {
                    // Tax values with no exactly equal percent stay unmapped with a warning, for
                    // the user to choose by hand.
                    row.Cells["colMikroVergiPntr"].Value = null;
                    row.Cells["colMikroVergiYuzde"].Value = null;
                    row.Cells["colDeptMapped"].Value = false;
                    Logger.Warning($"Eşleştirilemedi: Dept {dept.id} - {dept.name} (KDV %{dept.taxValue})");
                }
            }

            Logger.Info($"Grid güncellendi: {toKeep.Count} korundu, {toAdd.Count} eklendi");
        }

        /// <summary>
        /// Restores the department grid from the saved DepartmentMappings, using the saved percent
        /// and mapped flag rather than recomputing them.
        /// </summary>
        private void LoadDepartmentMappingsFromConfig()
        {
            // Checks the grid before use, matching the guard in the constructor.
            if (dgvDepartmentMapping == null)
            {
                Logger.Warning("dgvDepartmentMapping control yok, atlanıyor");
                return;
            }

            // Grid'i temizle
            dgvDepartmentMapping.Rows.Clear();

            // Config'ten eşleştirmeleri al
            var savedMappings = ConfigManager.Current.Mapping.DepartmentMappings;

            // Returns before loading tax rates, so with no saved departments the VergiPntr combo
            // stays unbound until a refresh.
            if (savedMappings == null || savedMappings.Count == 0)
            {
                Logger.Info("Config'te kayıtlı departman eşleştirmesi yok");
                return;
            }

            Logger.Info($"{savedMappings.Count} departman eşleştirmesi config'ten yükleniyor...");

            // Vergi yüzdelerini yükle
            try
            {
                // Rates are loaded here so the combo can show the saved VergiPntr values as items.
                LoadMikroVergiYuzdeleri();
                SetupDepartmentComboBox();
            }
            catch (Exception ex)
            {
                // A failure is only logged; rows are still added, and their VergiPntr cells may
                // then raise DataError, which the grid's handler logs.
                Logger.Warning($"Mikro vergi yüzdeleri yüklenemedi (config load için sorun değil): {ex.Message}");
            }

            // Config'ten gelen eşleştirmeleri yükle
            foreach (var mapping in savedMappings)
            {
                int rowIndex = dgvDepartmentMapping.Rows.Add();
                var row = dgvDepartmentMapping.Rows[rowIndex];

                row.Cells["colPos312DeptId"].Value = mapping.Pos312DepartmentId;
                row.Cells["colPos312DeptName"].Value = mapping.Pos312DepartmentName ?? "";
                row.Cells["colPos312TaxValue"].Value = mapping.Pos312TaxValue;
                // Assigning this cell raises CellValueChanged, which may set percent and mapped
                // from the dictionary; the two lines below then overwrite both with the saved
                // values.
                row.Cells["colMikroVergiPntr"].Value = mapping.MikroVergiPntr;  // Doğrudan int? ata
                row.Cells["colMikroVergiYuzde"].Value = mapping.MikroVergiYuzde;
                // IsMapped is computed by the model, so the flag shown follows its rule rather
                // than this form's.
                row.Cells["colDeptMapped"].Value = mapping.IsMapped;
            }

            Logger.Info($"{savedMappings.Count} departman eşleştirmesi grid'e yüklendi");
        }

        // ==================== Cleanup ====================

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only for explicit disposal, then lets the base Form
            // dispose its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds three tabs: stores with add and remove buttons, payments and departments each
        /// with a refresh button on top, plus Save and Cancel at the bottom. Every grid disables
        /// user row adding and deleting, the cari and Mikro code and name columns are read-only,
        /// and colMikroPaymentType gets its fixed list of type strings. The Load event and the
        /// store grid's click, double-click and key handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmMappingSettings));
            this.tabControl = new TabControl();
            this.tabPageStoreMapping = new TabPage();
            this.dgvStoreMapping = new DataGridView();
            this.colPos312StoreId = new DataGridViewTextBoxColumn();
            this.colStoreName = new DataGridViewTextBoxColumn();
            this.colStationCount = new DataGridViewTextBoxColumn();
            this.colMikroDepoNo = new DataGridViewComboBoxColumn();
            this.colSorumlulukMerkezi = new DataGridViewComboBoxColumn();
            this.colProje = new DataGridViewComboBoxColumn();
            this.colSatisEvrakSeri = new DataGridViewTextBoxColumn();
            this.colIadeEvrakSeri = new DataGridViewTextBoxColumn();
            this.colTahsilatEvrakSeri = new DataGridViewTextBoxColumn();
            this.colSatisCariKod = new DataGridViewTextBoxColumn();
            this.colIadeCariKod = new DataGridViewTextBoxColumn();
            this.colTahsilatCariKod = new DataGridViewTextBoxColumn();
            this.colAktif = new DataGridViewCheckBoxColumn();
            this.panelStoreButtons = new Panel();
            this.btnAddStore = new Button();
            this.btnRemoveStore = new Button();
            this.tabPagePaymentTypes = new TabPage();
            this.dgvPaymentMapping = new DataGridView();
            this.colPaymentId = new DataGridViewTextBoxColumn();
            this.colPaymentType = new DataGridViewTextBoxColumn();
            this.colPaymentName = new DataGridViewTextBoxColumn();
            this.colMikroPaymentType = new DataGridViewComboBoxColumn();
            this.colMikroPaymentCode = new DataGridViewTextBoxColumn();
            this.colMikroPaymentName = new DataGridViewTextBoxColumn();
            this.colPaymentActive = new DataGridViewCheckBoxColumn();
            this.panelPaymentTop = new Panel();
            this.btnGetPaymentTypes = new Button();
            this.tabPageDepartments = new TabPage();
            this.dgvDepartmentMapping = new DataGridView();
            this.colPos312DeptId = new DataGridViewTextBoxColumn();
            this.colPos312DeptName = new DataGridViewTextBoxColumn();
            this.colPos312TaxValue = new DataGridViewTextBoxColumn();
            this.colMikroVergiPntr = new DataGridViewComboBoxColumn();
            this.colMikroVergiYuzde = new DataGridViewTextBoxColumn();
            this.colDeptMapped = new DataGridViewCheckBoxColumn();
            this.panelDepartmentTop = new Panel();
            this.btnGetDepartments = new Button();
            this.panelBottomButtons = new Panel();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.tabControl.SuspendLayout();
            this.tabPageStoreMapping.SuspendLayout();
            ((ISupportInitialize)(this.dgvStoreMapping)).BeginInit();
            this.panelStoreButtons.SuspendLayout();
            this.tabPagePaymentTypes.SuspendLayout();
            ((ISupportInitialize)(this.dgvPaymentMapping)).BeginInit();
            this.panelPaymentTop.SuspendLayout();
            this.tabPageDepartments.SuspendLayout();
            ((ISupportInitialize)(this.dgvDepartmentMapping)).BeginInit();
            this.panelDepartmentTop.SuspendLayout();
            this.panelBottomButtons.SuspendLayout();
            this.SuspendLayout();
            //
            // tabControl
            //
            this.tabControl.Controls.Add(this.tabPageStoreMapping);
            this.tabControl.Controls.Add(this.tabPagePaymentTypes);
            this.tabControl.Controls.Add(this.tabPageDepartments);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(10, 10);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(964, 471);
            this.tabControl.TabIndex = 0;
            //
            // tabPageStoreMapping
            //
            this.tabPageStoreMapping.Controls.Add(this.dgvStoreMapping);
            this.tabPageStoreMapping.Controls.Add(this.panelStoreButtons);
            this.tabPageStoreMapping.Location = new Point(4, 22);
            this.tabPageStoreMapping.Name = "tabPageStoreMapping";
            this.tabPageStoreMapping.Padding = new Padding(10);
            this.tabPageStoreMapping.Size = new Size(956, 445);
            this.tabPageStoreMapping.TabIndex = 0;
            this.tabPageStoreMapping.Text = "Mağaza - Depo";
            this.tabPageStoreMapping.UseVisualStyleBackColor = true;
            //
            // dgvStoreMapping
            //
            this.dgvStoreMapping.AllowUserToAddRows = false;
            this.dgvStoreMapping.AllowUserToDeleteRows = false;
            this.dgvStoreMapping.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvStoreMapping.Columns.AddRange(new DataGridViewColumn[] {
                this.colPos312StoreId,
                this.colStoreName,
                this.colStationCount,
                this.colMikroDepoNo,
                this.colSorumlulukMerkezi,
                this.colProje,
                this.colSatisEvrakSeri,
                this.colIadeEvrakSeri,
                this.colTahsilatEvrakSeri,
                this.colSatisCariKod,
                this.colIadeCariKod,
                this.colTahsilatCariKod,
                this.colAktif});
            this.dgvStoreMapping.Dock = DockStyle.Fill;
            this.dgvStoreMapping.Location = new Point(10, 10);
            this.dgvStoreMapping.Name = "dgvStoreMapping";
            this.dgvStoreMapping.Size = new Size(936, 375);
            this.dgvStoreMapping.TabIndex = 0;
            this.dgvStoreMapping.CellClick += new DataGridViewCellEventHandler(this.dgvStoreMapping_CellClick);
            this.dgvStoreMapping.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvStoreMapping_CellDoubleClick);
            this.dgvStoreMapping.KeyDown += new KeyEventHandler(this.dgvStoreMapping_KeyDown);
            //
            // colPos312StoreId
            //
            this.colPos312StoreId.HeaderText = "Syveza Mağaza ID";
            this.colPos312StoreId.Name = "colPos312StoreId";
            this.colPos312StoreId.Width = 120;
            //
            // colStoreName
            //
            this.colStoreName.HeaderText = "Mağaza Adı";
            this.colStoreName.Name = "colStoreName";
            this.colStoreName.Width = 150;
            //
            // colStationCount
            //
            this.colStationCount.HeaderText = "İstasyon Sayısı";
            this.colStationCount.Name = "colStationCount";
            //
            // colMikroDepoNo
            //
            this.colMikroDepoNo.HeaderText = "MikroERP Depo";
            this.colMikroDepoNo.Name = "colMikroDepoNo";
            this.colMikroDepoNo.Width = 180;
            //
            // colSorumlulukMerkezi
            //
            this.colSorumlulukMerkezi.HeaderText = "Sorumluluk Merkezi";
            this.colSorumlulukMerkezi.Name = "colSorumlulukMerkezi";
            this.colSorumlulukMerkezi.Width = 180;
            //
            // colProje
            //
            this.colProje.HeaderText = "Proje";
            this.colProje.Name = "colProje";
            this.colProje.Width = 150;
            //
            // colSatisEvrakSeri
            //
            this.colSatisEvrakSeri.HeaderText = "Satış Evrak Seri";
            this.colSatisEvrakSeri.Name = "colSatisEvrakSeri";
            //
            // colIadeEvrakSeri
            //
            this.colIadeEvrakSeri.HeaderText = "İade Evrak Seri";
            this.colIadeEvrakSeri.Name = "colIadeEvrakSeri";
            //
            // colTahsilatEvrakSeri
            //
            this.colTahsilatEvrakSeri.HeaderText = "Tahsilat Evrak Seri";
            this.colTahsilatEvrakSeri.Name = "colTahsilatEvrakSeri";
            this.colTahsilatEvrakSeri.Width = 120;
            //
            // colSatisCariKod
            //
            this.colSatisCariKod.HeaderText = "Satış Cari Kodu";
            this.colSatisCariKod.Name = "colSatisCariKod";
            this.colSatisCariKod.ReadOnly = true;
            this.colSatisCariKod.Width = 120;
            //
            // colIadeCariKod
            //
            this.colIadeCariKod.HeaderText = "İade Cari Kodu";
            this.colIadeCariKod.Name = "colIadeCariKod";
            this.colIadeCariKod.ReadOnly = true;
            this.colIadeCariKod.Width = 120;
            //
            // colTahsilatCariKod
            //
            this.colTahsilatCariKod.HeaderText = "Tahsilat Cari Kodu";
            this.colTahsilatCariKod.Name = "colTahsilatCariKod";
            this.colTahsilatCariKod.ReadOnly = true;
            this.colTahsilatCariKod.Width = 130;
            //
            // colAktif
            //
            this.colAktif.HeaderText = "Aktif";
            this.colAktif.Name = "colAktif";
            this.colAktif.Width = 50;
            //
            // panelStoreButtons
            //
            this.panelStoreButtons.Controls.Add(this.btnAddStore);
            this.panelStoreButtons.Controls.Add(this.btnRemoveStore);
            this.panelStoreButtons.Dock = DockStyle.Bottom;
            this.panelStoreButtons.Location = new Point(10, 385);
            this.panelStoreButtons.Name = "panelStoreButtons";
            this.panelStoreButtons.Size = new Size(936, 50);
            this.panelStoreButtons.TabIndex = 1;
            //
            // btnAddStore
            //
            this.btnAddStore.Location = new Point(10, 10);
            this.btnAddStore.Name = "btnAddStore";
            this.btnAddStore.Size = new Size(100, 30);
            this.btnAddStore.TabIndex = 0;
            this.btnAddStore.Text = "Ekle";
            this.btnAddStore.UseVisualStyleBackColor = true;
            this.btnAddStore.Click += new EventHandler(this.btnAdd_Click);
            //
            // btnRemoveStore
            //
            this.btnRemoveStore.Location = new Point(120, 10);
            this.btnRemoveStore.Name = "btnRemoveStore";
            this.btnRemoveStore.Size = new Size(100, 30);
            this.btnRemoveStore.TabIndex = 1;
            this.btnRemoveStore.Text = "Sil";
            this.btnRemoveStore.UseVisualStyleBackColor = true;
            this.btnRemoveStore.Click += new EventHandler(this.btnRemove_Click);
            //
            // tabPagePaymentTypes
            //
            this.tabPagePaymentTypes.Controls.Add(this.dgvPaymentMapping);
            this.tabPagePaymentTypes.Controls.Add(this.panelPaymentTop);
            this.tabPagePaymentTypes.Location = new Point(4, 22);
            this.tabPagePaymentTypes.Name = "tabPagePaymentTypes";
            this.tabPagePaymentTypes.Padding = new Padding(10);
            this.tabPagePaymentTypes.Size = new Size(956, 445);
            this.tabPagePaymentTypes.TabIndex = 1;
            this.tabPagePaymentTypes.Text = "Ödeme Türleri";
            this.tabPagePaymentTypes.UseVisualStyleBackColor = true;
            //
            // dgvPaymentMapping
            //
            this.dgvPaymentMapping.AllowUserToAddRows = false;
            this.dgvPaymentMapping.AllowUserToDeleteRows = false;
            this.dgvPaymentMapping.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPaymentMapping.Columns.AddRange(new DataGridViewColumn[] {
                this.colPaymentId,
                this.colPaymentType,
                this.colPaymentName,
                this.colMikroPaymentType,
                this.colMikroPaymentCode,
                this.colMikroPaymentName,
                this.colPaymentActive});
            this.dgvPaymentMapping.Dock = DockStyle.Fill;
            this.dgvPaymentMapping.Location = new Point(10, 60);
            this.dgvPaymentMapping.Name = "dgvPaymentMapping";
            this.dgvPaymentMapping.Size = new Size(936, 375);
            this.dgvPaymentMapping.TabIndex = 1;
            //
            // colPaymentId
            //
            this.colPaymentId.HeaderText = "ID";
            this.colPaymentId.Name = "colPaymentId";
            this.colPaymentId.ReadOnly = true;
            this.colPaymentId.Width = 50;
            //
            // colPaymentType
            //
            this.colPaymentType.HeaderText = "Type";
            this.colPaymentType.Name = "colPaymentType";
            this.colPaymentType.ReadOnly = true;
            this.colPaymentType.Width = 50;
            //
            // colPaymentName
            //
            this.colPaymentName.HeaderText = "Syveza Ödeme Adı";
            this.colPaymentName.Name = "colPaymentName";
            this.colPaymentName.ReadOnly = true;
            this.colPaymentName.Width = 150;
            //
            // colMikroPaymentType
            //
            this.colMikroPaymentType.HeaderText = "Mikro Ödeme Tipi";
            this.colMikroPaymentType.Items.AddRange(new object[] {
                "NAKIT",
                "KREDI_KARTI",
                "CEK",
                "SENET",
                "ODEME_SOZU",
                "HAVALE_SOZU",
                "ACIK_HESAP"});
            this.colMikroPaymentType.Name = "colMikroPaymentType";
            this.colMikroPaymentType.Width = 150;
            //
            // colMikroPaymentCode
            //
            this.colMikroPaymentCode.HeaderText = "Mikro Kod";
            this.colMikroPaymentCode.Name = "colMikroPaymentCode";
            this.colMikroPaymentCode.ReadOnly = true;
            this.colMikroPaymentCode.Width = 120;
            //
            // colMikroPaymentName
            //
            this.colMikroPaymentName.HeaderText = "Mikro İsim";
            this.colMikroPaymentName.Name = "colMikroPaymentName";
            this.colMikroPaymentName.ReadOnly = true;
            this.colMikroPaymentName.Width = 200;
            //
            // colPaymentActive
            //
            this.colPaymentActive.HeaderText = "Aktif";
            this.colPaymentActive.Name = "colPaymentActive";
            this.colPaymentActive.Width = 50;
            //
            // panelPaymentTop
            //
            this.panelPaymentTop.Controls.Add(this.btnGetPaymentTypes);
            this.panelPaymentTop.Dock = DockStyle.Top;
            this.panelPaymentTop.Location = new Point(10, 10);
            this.panelPaymentTop.Name = "panelPaymentTop";
            this.panelPaymentTop.Size = new Size(936, 50);
            this.panelPaymentTop.TabIndex = 0;
            //
            // btnGetPaymentTypes
            //
            this.btnGetPaymentTypes.Location = new Point(10, 10);
            this.btnGetPaymentTypes.Name = "btnGetPaymentTypes";
            this.btnGetPaymentTypes.Size = new Size(200, 30);
            this.btnGetPaymentTypes.TabIndex = 0;
            this.btnGetPaymentTypes.Text = "Syveza - GetPaymentTypes";
            this.btnGetPaymentTypes.UseVisualStyleBackColor = true;
            this.btnGetPaymentTypes.Click += new EventHandler(this.btnGetPaymentTypes_Click);
            //
            // tabPageDepartments
            //
            this.tabPageDepartments.Controls.Add(this.dgvDepartmentMapping);
            this.tabPageDepartments.Controls.Add(this.panelDepartmentTop);
            this.tabPageDepartments.Location = new Point(4, 22);
            this.tabPageDepartments.Name = "tabPageDepartments";
            this.tabPageDepartments.Padding = new Padding(10);
            this.tabPageDepartments.Size = new Size(956, 445);
            this.tabPageDepartments.TabIndex = 2;
            this.tabPageDepartments.Text = "Departman";
            this.tabPageDepartments.UseVisualStyleBackColor = true;
            //
            // dgvDepartmentMapping
            //
            this.dgvDepartmentMapping.AllowUserToAddRows = false;
            this.dgvDepartmentMapping.AllowUserToDeleteRows = false;
            this.dgvDepartmentMapping.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDepartmentMapping.Columns.AddRange(new DataGridViewColumn[] {
                this.colPos312DeptId,
                this.colPos312DeptName,
                this.colPos312TaxValue,
                this.colMikroVergiPntr,
                this.colMikroVergiYuzde,
                this.colDeptMapped});
            this.dgvDepartmentMapping.Dock = DockStyle.Fill;
            this.dgvDepartmentMapping.Location = new Point(10, 60);
            this.dgvDepartmentMapping.Name = "dgvDepartmentMapping";
            this.dgvDepartmentMapping.Size = new Size(936, 375);
            this.dgvDepartmentMapping.TabIndex = 1;
            //
            // colPos312DeptId
            //
            this.colPos312DeptId.HeaderText = "Syveza Departman ID";
            this.colPos312DeptId.Name = "colPos312DeptId";
            this.colPos312DeptId.Width = 120;
            //
            // colPos312DeptName
            //
            this.colPos312DeptName.HeaderText = "Departman Adı";
            this.colPos312DeptName.Name = "colPos312DeptName";
            this.colPos312DeptName.Width = 150;
            //
            // colPos312TaxValue
            //
            this.colPos312TaxValue.HeaderText = "Vergi Değeri";
            this.colPos312TaxValue.Name = "colPos312TaxValue";
            //
            // colMikroVergiPntr
            //
            this.colMikroVergiPntr.HeaderText = "Mikro Vergi Pntr";
            this.colMikroVergiPntr.Name = "colMikroVergiPntr";
            this.colMikroVergiPntr.Width = 150;
            //
            // colMikroVergiYuzde
            //
            this.colMikroVergiYuzde.HeaderText = "Mikro Vergi Yüzde";
            this.colMikroVergiYuzde.Name = "colMikroVergiYuzde";
            this.colMikroVergiYuzde.Width = 150;
            //
            // colDeptMapped
            //
            this.colDeptMapped.HeaderText = "Eşlenen";
            this.colDeptMapped.Name = "colDeptMapped";
            this.colDeptMapped.Width = 50;
            //
            // panelDepartmentTop
            //
            this.panelDepartmentTop.Controls.Add(this.btnGetDepartments);
            this.panelDepartmentTop.Dock = DockStyle.Top;
            this.panelDepartmentTop.Location = new Point(10, 10);
            this.panelDepartmentTop.Name = "panelDepartmentTop";
            this.panelDepartmentTop.Size = new Size(936, 50);
            this.panelDepartmentTop.TabIndex = 0;
            //
            // btnGetDepartments
            //
            this.btnGetDepartments.Location = new Point(10, 10);
            this.btnGetDepartments.Name = "btnGetDepartments";
            this.btnGetDepartments.Size = new Size(200, 30);
            this.btnGetDepartments.TabIndex = 0;
            this.btnGetDepartments.Text = "Syveza - GetDepartments";
            this.btnGetDepartments.UseVisualStyleBackColor = true;
            this.btnGetDepartments.Click += new EventHandler(this.btnGetDepartments_Click);
            //
            // panelBottomButtons
            //
            this.panelBottomButtons.Controls.Add(this.btnSave);
            this.panelBottomButtons.Controls.Add(this.btnCancel);
            this.panelBottomButtons.Dock = DockStyle.Bottom;
            this.panelBottomButtons.Location = new Point(10, 481);
            this.panelBottomButtons.Name = "panelBottomButtons";
            this.panelBottomButtons.Size = new Size(964, 50);
            this.panelBottomButtons.TabIndex = 1;
            //
            // btnSave
            //
            this.btnSave.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnSave.Location = new Point(744, 10);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(100, 30);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "Kaydet";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(854, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(100, 30);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "İptal";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            //
            // FrmMappingSettings
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(984, 541);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.panelBottomButtons);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmMappingSettings";
            this.Padding = new Padding(10);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Eşitleme Parametreleri";
            this.Load += new EventHandler(this.FrmMappingSettings_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPageStoreMapping.ResumeLayout(false);
            ((ISupportInitialize)(this.dgvStoreMapping)).EndInit();
            this.panelStoreButtons.ResumeLayout(false);
            this.tabPagePaymentTypes.ResumeLayout(false);
            ((ISupportInitialize)(this.dgvPaymentMapping)).EndInit();
            this.panelPaymentTop.ResumeLayout(false);
            this.tabPageDepartments.ResumeLayout(false);
            ((ISupportInitialize)(this.dgvDepartmentMapping)).EndInit();
            this.panelDepartmentTop.ResumeLayout(false);
            this.panelBottomButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// One entry for a bound combo column; the same class serves int and string keys, and null
        /// for the unmatched VergiPntr entry, because Value is typed object.
        /// </summary>
        private class ComboBoxItem
        {
            /// <summary>
            /// The cell holds this value via ValueMember, so its runtime type must match what code
            /// writes into the cell, or DataError fires.
            /// </summary>
            public object Value { get; set; }
            public string Display { get; set; }

            public override string ToString()
            {
                // ToString returns the display text, so the item shows correctly anywhere it is
                // rendered without a DisplayMember.
                return Display;
            }
        }
    }
}
