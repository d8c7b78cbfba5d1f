/*
 * Drives the main window: it starts customer, stock and sales transfers through
 * CustomerSyncService, StockSyncService and SalesSyncService, runs diagnostic calls against
 * Pos312ApiClient and MikroERPDataService, and echoes messages into two console text boxes. The
 * three transfers share one CancellationTokenSource field as a run lock. Each refuses to start
 * while the field is non-null, sets it before its first await, and disposes and clears it in
 * finally. The Stop button cancels whichever run holds it. Console style, font size and test-tab
 * visibility are read from a per-user registry key at load and written back on each change.
 * Helpers that touch controls marshal to the UI thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Services.Sync;
using Syrorix.Models.Configuration;
using Syrorix.Models.Syveza;
using Syrorix.Models.MikroERP;

namespace Syrorix
{
    /// <summary>
    /// Handlers run on the UI thread. The exceptions are the bodies passed to Task.Run and whatever
    /// threads the sync services use for their callbacks. For that reason AppendDebug,
    /// AppendDebugNoTime, AppendLogger, the two progress-bar updaters and UpdateStatus check
    /// InvokeRequired before touching controls. ResetProgressBars and the lblSyncInfo lambdas do
    /// not.
    /// </summary>
    public class FrmMain : Form
    {
        // Senkronizasyon CancellationTokenSource'u
        private System.Threading.CancellationTokenSource _syncCancellationTokenSource = null;

        #region Registry Key İsimleri
        /// <summary>
        /// Opened under HKEY_CURRENT_USER, so each Windows user keeps their own console settings.
        /// The three value names below are written as DWORDs by the Save helpers and read back by
        /// the Load helpers.
        /// </summary>
        private const string REGISTRY_KEY = @"Software\Syrorix";
        private const string TERMINAL_STYLE_VALUE = "TerminalStyle";
        private const string SHOW_TEST_PAGES_VALUE = "ShowTestPages";
        private const string FONT_SIZE_VALUE = "FontSize";
        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem dosyaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cikisToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ayarlarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ilkKurulumSihirbaziToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem esitlemeparametreleriToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem senkronizasyonAyarlariToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem testSayfalariniGosterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem yardimToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logDosyasiniAcToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hakkindaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuUpdate;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusSpring;
        private System.Windows.Forms.ToolStripStatusLabel lblFontSizeStatus;
        /// <summary>
        /// Item strings are parsed with int.Parse wherever a size is read. FrmMain_Load finds the
        /// saved size by matching its text against these items. Every item must therefore stay a
        /// plain integer string.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox cmbFontSizeStatus;
        /// <summary>
        /// Item positions double as style numbers: ApplyRetroTerminalStyle switches on
        /// SelectedIndex, and the registry stores that index. Reordering the items therefore
        /// changes which colors a saved value selects.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox cmbTerminalStyleStatus;
        private System.Windows.Forms.ToolStripStatusLabel lblTerminalStyleStatus;
        private System.Windows.Forms.ToolStripButton btnClearDebugStatus;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelTest;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageHome;
        private System.Windows.Forms.TabPage tabPageTransfer;
        private System.Windows.Forms.Button btnSyncCustomers;
        private System.Windows.Forms.Button btnSyncStocks;
        private System.Windows.Forms.Button btnStopSync;
        private System.Windows.Forms.Label lblSyncInfo;
        /// <summary>
        /// This page and tabPageMikroERPTest are placed in tabControl by the designer, then
        /// detached and re-attached by ApplyTestPagesVisibility. The fields keep the page instances
        /// alive while they are not in the tab strip.
        /// </summary>
        private System.Windows.Forms.TabPage tabPagePos312Test;
        private System.Windows.Forms.TabPage tabPageMikroERPTest;
        private System.Windows.Forms.GroupBox groupBoxSyveza;
        private System.Windows.Forms.GroupBox groupBoxMikroERP;
        private System.Windows.Forms.Button btnTestLogin;
        private System.Windows.Forms.Button btnTestGetDepartments;
        private System.Windows.Forms.Button btnTestGetStocks;
        private System.Windows.Forms.Button btnTestGetStock;
        private System.Windows.Forms.Button btnTestMikroConnection;
        private System.Windows.Forms.Button btnTestMikroGetStocks;
        private System.Windows.Forms.Button btnTestMikroGetCustomers;
        private System.Windows.Forms.Button btnSelectCari;
        private System.Windows.Forms.Label lblSelectedCari;
        private System.Windows.Forms.Button btnSelectKasaNakit;
        private System.Windows.Forms.Button btnSelectKasaCek;
        private System.Windows.Forms.Button btnSelectKasaSenet;
        private System.Windows.Forms.Button btnSelectKasaOdemeSozu;
        private System.Windows.Forms.Label lblSelectedKasa;
        private System.Windows.Forms.Button btnSelectBanka;
        private System.Windows.Forms.Label lblSelectedBanka;
        private System.Windows.Forms.TextBox txtStockCode;
        private System.Windows.Forms.Label lblStockCode;
        /// <summary>
        /// Console for this form's own messages, written through AppendDebug and AppendDebugNoTime.
        /// Unlike txtLogger it is never trimmed, so it grows until the user clears it.
        /// </summary>
        private System.Windows.Forms.TextBox txtDebug;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Read by the sales transfer and by the transfer summary button. Both take only its Date
        /// part, and FrmMain_Load presets it to yesterday.
        /// </summary>
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.Button btnSyncSales;
        private System.Windows.Forms.Button btnAktarimOzeti;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private Syrorix.Controls.DashboardPanel dashboardPanel;
        private System.Windows.Forms.Label lblSalesTransferMethod;
        private System.Windows.Forms.Button btnPos312StoreAddTransfer;
        private System.Windows.Forms.ContextMenuStrip trayContextMenu;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ToolStripMenuItem trayGosterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem trayBaslatDurdurToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem trayManuelSenkronizasyonToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem trayAyarlarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem trayLoglarToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem trayCikisToolStripMenuItem;
        /// <summary>
        /// Receives Logger.SalesLogWritten messages through OnLogWritten and AppendLogger. Its
        /// colors and font always follow txtDebug, because every style and size change sets both
        /// boxes together.
        /// </summary>
        private System.Windows.Forms.TextBox txtLogger;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        private bool _isSyncRunning = false;

        /// <summary>
        /// Container passed to the trayContextMenu and notifyIcon constructors in
        /// InitializeComponent. Dispose disposes those two components through it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FrmMain()
        {
            InitializeComponent();
            // InitializeComponent has already subscribed FrmMain_Load_1 to Load. Adding
            // FrmMain_Load afterwards makes it run second, so txtDebug's designer text is cleared
            // before the welcome lines are written.
            this.Load += FrmMain_Load;
        }

        #region Helper Methods - Log ve Debug Yazma
        /// <summary>
        /// Logger raises this event possibly from a worker thread. The method only prefixes the
        /// level and passes the line on. AppendLogger marshals it and adds the time, so level "L"
        /// and message "m" appear as "[12:00:00] [L] m".
        /// </summary>
        private void OnLogWritten(string level, string message)
        {
            string logMessage = $"[{level}] {message}";
            AppendLogger(logMessage);
        }

        /// <summary>
        /// Restores console settings in a fixed order. The style goes first, then the font size,
        /// whose change event applies the font, then test-tab visibility. A final
        /// ApplyRetroTerminalStyle call uses both restored values. After that it writes the welcome
        /// lines, presets the sales date and fills the transfer-method label.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            // Logger's event is static and outlives this form. The Disposed lambda detaches the
            // handler, so later log messages are not routed into text boxes of a disposed form.
            Logger.SalesLogWritten += OnLogWritten;
            this.Disposed += (s, args) => Logger.SalesLogWritten -= OnLogWritten;

            // Yapılandırma kontrolü
            if (Helpers.ConfigManager.IsConfigured())
            {
                toolStripStatusLabel.Text = "Hazır - Yapılandırma tamamlanmış";
                Logger.Info("Ana form yüklendi. Sistem hazır.");
            }
            else
            {
                toolStripStatusLabel.Text = "Uyarı - Yapılandırma gerekli!";
                Logger.Warning("Ana form yüklendi ancak yapılandırma tamamlanmamış.");
            }

            // 1. Terminal stilini Registry'den yükle
            int savedTerminalStyle = LoadTerminalStyleFromRegistry();
            // The combo starts at -1, so this assignment always raises SelectedIndexChanged. That
            // handler applies the colors and writes the same index back to the registry. The font
            // combo has no selection yet, so this first pass uses the 10 pt fallback.
            cmbTerminalStyleStatus.SelectedIndex = savedTerminalStyle;

            // 2. Font size'ı Registry'den yükle
            int savedFontSize = LoadFontSizeFromRegistry();
            string fontSizeStr = savedFontSize.ToString();
            // The saved size is matched as text: a stored 12 finds item "12", while a stored 13
            // gives -1 and falls back to index 2, the "10" item. Either assignment raises
            // SelectedIndexChanged, which applies the font and saves it. An unlisted size is
            // therefore replaced by 10 in the registry.
            int fontIndex = cmbFontSizeStatus.Items.IndexOf(fontSizeStr);
            if (fontIndex >= 0)
            {
                cmbFontSizeStatus.SelectedIndex = fontIndex;
            }
            else
            {
                // Kayıtlı font size geçerli değilse varsayılan 10pt
                cmbFontSizeStatus.SelectedIndex = 2; // "10" index'i
            }

            //Test sayfalarını Registry'den yükle, varsayılan olarak GİZLİ
            bool showTestPages = LoadShowTestPagesFromRegistry();
            // The menu item must start in the same state as the tabs. Its Click handler reads
            // Checked as the newly chosen state, so a mismatch would make the first click repeat
            // the current state.
            testSayfalariniGosterToolStripMenuItem.Checked = showTestPages;
            ApplyTestPagesVisibility(showTestPages);

            //(CRT monitörü efekti gibi)
            ApplyRetroTerminalStyle();

            // Debug console'a hoşgeldin mesajı
            AppendDebug("=== Syrorix Test Console ===");
            AppendDebug("Syveza API Client testleri için butonları kullanın.");
            AppendDebug("");

            // Satış aktarım - Tarih seçimi: bugünden bir önceki gün (dün)
            dateTimePicker1.Value = DateTime.Today.AddDays(-1);

            // Aktarım yöntemini label'a yaz (eğer yapılandırma yüklüyse)
            UpdateSalesTransferMethodLabel();
        }

        /// <summary>
        /// Satış aktarım yöntemini label'a yazar
        /// config.json'dan mevcut yöntemi okuyup label'da gösterir
        /// </summary>
        private void UpdateSalesTransferMethodLabel()
        {
            // Runs only when a configuration with a Sync section is loaded; otherwise the label
            // keeps its designer text. FrmMain_Load is the only caller in this class, so the label
            // shows the method as configured at startup.
            if (lblSalesTransferMethod != null && ConfigManager.Current?.Sync != null)
            {
                SalesTransferMethod currentMethod = ConfigManager.Current.Sync.SalesTransferMethod;

                // Label'a yöntemi yaz
                lblSalesTransferMethod.Text = $"Aktarım yöntemi:\n{currentMethod.GetDescription()}";

                Logger.Info($"Aktarım yöntemi label güncellendi: {currentMethod.GetDescription()}");
            }
        }

        /// <summary>
        /// Registry'den Terminal stilini yükler
        /// HKEY_CURRENT_USER\Software\Syrorix\TerminalStyle
        /// </summary>
        private int LoadTerminalStyleFromRegistry()
        {
            // Returns the stored index, or 0 when the key or value is absent. A value that
            // Convert.ToInt32 cannot convert throws inside the try; the error is logged and 0 is
            // returned as well.
            try
            {
                // OpenSubKey opens the key read-only and returns null when the key does not exist.
                // That is the case before any Save helper has created it, so the null check leads
                // to the default.
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_KEY))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(TERMINAL_STYLE_VALUE);
                        if (value != null)
                        {
                            int style = Convert.ToInt32(value);
                            Logger.Info($"Terminal stili Registry'den yüklendi: {style}");
                            return style;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Registry'den terminal stili yüklenirken hata", ex);
            }

            // Varsayılan değer: Green Phosphor (index 0)
            return 0;
        }

        /// <summary>
        /// Registry'e Terminal stilini kaydeder
        /// </summary>
        private void SaveTerminalStyleToRegistry(int style)
        {
            try
            {
                // CreateSubKey opens the key for writing and creates it if it is missing. The
                // first save on a fresh profile therefore works with no setup step, and a failure
                // is only logged.
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REGISTRY_KEY))
                {
                    if (key != null)
                    {
                        // Stored as a DWORD so the matching Load helper gets a number back through
                        // Convert.ToInt32.
                        key.SetValue(TERMINAL_STYLE_VALUE, style, Microsoft.Win32.RegistryValueKind.DWord);
                        Logger.Info($"Terminal stili Registry'ye kaydedildi: {style}");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Registry'ye terminal stili kaydedilirken hata", ex);
            }
        }

        /// <summary>
        /// Registry'den test sayfaları görünürlük durumunu yükler
        /// HKEY_CURRENT_USER\Software\Syrorix\ShowTestPages
        /// </summary>
        private bool LoadShowTestPagesFromRegistry()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_KEY))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(SHOW_TEST_PAGES_VALUE);
                        if (value != null)
                        {
                            // Only an exact 1 means show. A stored 0 or any other number hides the
                            // tabs, and a missing value also defaults to hidden, so the test tabs
                            // stay off until the user turns them on.
                            int showPages = Convert.ToInt32(value);
                            Logger.Info($"Test sayfaları durumu Registry'den yüklendi: {(showPages == 1 ? "Göster" : "Gizle")}");
                            return showPages == 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Registry'den test sayfaları durumu yüklenirken hata", ex);
            }
                // Varsayılan değer: Gizli (false)
                return false;
        }

        /// <summary>
        /// Registry'e test sayfaları görünürlük durumunu kaydeder
        /// </summary>
        private void SaveShowTestPagesToRegistry(bool showTestPages)
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REGISTRY_KEY))
                {
                    if (key != null)
                    {
                        // The boolean is written as 1 or 0 to match the read side, which compares
                        // against 1.
                        key.SetValue(SHOW_TEST_PAGES_VALUE, showTestPages ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
                        Logger.Info($"Test sayfaları durumu Registry'ye kaydedildi: {(showTestPages ? "Göster" : "Gizle")}");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Registry'ye test sayfaları durumu kaydedilirken hata", ex);
            }
            
        }

        /// <summary>
        /// Registry'den font size yükler
        /// HKEY_CURRENT_USER\Software\Syrorix\FontSize
        /// </summary>
        private int LoadFontSizeFromRegistry()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_KEY))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(FONT_SIZE_VALUE);
                        if (value != null)
                        {
                            // The size is returned without checking it against the combo items.
                            // FrmMain_Load does that check and falls back to the "10" item when
                            // there is no match.
                            int fontSize = Convert.ToInt32(value);
                            Logger.Info($"Font size Registry'den yüklendi: {fontSize}pt");
                            return fontSize;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Registry'den font size yüklenirken hata", ex);
            }

            // Varsayılan değer: 10pt
            return 10;
        }

        /// <summary>
        /// Registry'e font size kaydeder
        /// </summary>
        private void SaveFontSizeToRegistry(int fontSize)
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REGISTRY_KEY))
                {
                    if (key != null)
                    {
                        key.SetValue(FONT_SIZE_VALUE, fontSize, Microsoft.Win32.RegistryValueKind.DWord);
                        Logger.Info($"Font size Registry'ye kaydedildi: {fontSize}pt");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Registry'ye font size kaydedilirken hata", ex);
            }
        }

        /// <summary>
        /// Terminal stilini uygular
        /// </summary>
        private void cmbTerminalStyleStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Colors are applied before the save, so the consoles change even if the registry
            // write then fails. Save errors are logged and nothing else happens.
            ApplyRetroTerminalStyle();

            // Registry'ye kaydet
            SaveTerminalStyleToRegistry(cmbTerminalStyleStatus.SelectedIndex);
        }

        /// <summary>
        /// Font size değiştiğinde txtDebug ve txtLogger'ın font size'ını günceller
        /// </summary>
        private void cmbFontSizeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null while nothing is selected. Returning early keeps int.Parse from
            // running on a null reference.
            if (cmbFontSizeStatus.SelectedItem == null) return;

            // Items are integer strings, so "14" gives 14 pt. The same number is applied and then
            // persisted as the FontSize DWORD.
            int fontSize = int.Parse(cmbFontSizeStatus.SelectedItem.ToString());
            ApplyFontSize(fontSize);

            // Registry'ye kaydet
            SaveFontSizeToRegistry(fontSize);
        }

        /// <summary>
        /// Font size'ı txtDebug ve txtLogger'a uygular
        /// </summary>
        private void ApplyFontSize(int fontSize)
        {
            // Both consoles get new Consolas fonts of the same size, so the two boxes always
            // match. ApplyRetroTerminalStyle also rebuilds the fonts from the combo value, and
            // either path gives the same result.
            txtDebug.Font = new Font("Consolas", fontSize, FontStyle.Regular);
            txtLogger.Font = new Font("Consolas", fontSize, FontStyle.Regular);

            Logger.Info($"Font boyutu değiştirildi: {fontSize}pt");
        }

        /// <summary>
        /// Debug console'u temizler
        /// </summary>
        private void btnClearDebugStatus_Click(object sender, EventArgs e)
        {
            // Clears, then appends a marker line, so after clearing the console shows a single
            // time-stamped line marking when it was cleared.
            txtDebug.Clear();
            AppendDebug("=== Debug temizlendi ===");
        }

        /// <summary>
        /// Seçilen stile göre retro terminal stilini uygular
        /// </summary>
        private void ApplyRetroTerminalStyle()
        {
            // Re-applying colors also rebuilds the fonts, so the size is read from the combo. With
            // no selection yet, as in the first pass during FrmMain_Load, it uses 10.
            int styleIndex = cmbTerminalStyleStatus.SelectedIndex;

            // Mevcut font size'ı al (cmbFontSizeStatus'tan)
            int currentFontSize = 10; // Varsayılan
            if (cmbFontSizeStatus.SelectedItem != null)
            {
                currentFontSize = int.Parse(cmbFontSizeStatus.SelectedItem.ToString());
            }

            // These defaults equal case 0. An index of -1, or any value outside 0 to 5, therefore
            // renders green on black.
            Color bgColor = Color.Black;
            Color fgColor = Color.FromArgb(0, 255, 0);

            switch (styleIndex)
            {
                case 0: // Green Phosphor
                    bgColor = Color.Black;
                    fgColor = Color.FromArgb(0, 255, 0);
                    break;
                case 1: // Amber Monitor
                    bgColor = Color.Black;
                    fgColor = Color.FromArgb(255, 176, 0);
                    break;
                case 2: // IBM DOS (EGA Blue)
                    bgColor = Color.FromArgb(0, 0, 170);
                    fgColor = Color.FromArgb(170, 170, 170);
                    break;
                case 3: // Apple II
                    bgColor = Color.Black;
                    fgColor = Color.FromArgb(51, 255, 51);
                    break;
                case 4: // Commodore 64
                    bgColor = Color.FromArgb(62, 49, 162);
                    fgColor = Color.FromArgb(135, 129, 255);
                    break;
                case 5: // White on Black (Modern Terminal)
                    bgColor = Color.Black;
                    fgColor = Color.White;
                    break;
            }

            // Hem txtDebug hem de txtLogger'a aynı stil ve font size'ı uygula
            txtDebug.BackColor = bgColor;
            txtDebug.ForeColor = fgColor;
            // Both boxes get identical colors and a new font at the current size, so they stay
            // consistent with what ApplyFontSize would produce.
            txtDebug.Font = new Font("Consolas", currentFontSize, FontStyle.Regular);

            txtLogger.BackColor = bgColor;
            txtLogger.ForeColor = fgColor;
            txtLogger.Font = new Font("Consolas", currentFontSize, FontStyle.Regular);
        }

        /// <summary>
        /// Debug console için satır ekler (zaman etiketi olmadan, ASCII tablo için)
        /// </summary>
        private void AppendDebugNoTime(string message)
        {
            // Same marshalling and scrolling as AppendDebug, but the line is written exactly as
            // given, with no time prefix. That suits lines that are already formatted.
            if (txtDebug.InvokeRequired)
            {
                txtDebug.Invoke(new Action<string>(AppendDebugNoTime), message);
            }
            else
            {
                txtDebug.AppendText($"{message}{Environment.NewLine}");
                txtDebug.SelectionStart = txtDebug.Text.Length;
                txtDebug.ScrollToCaret();
            }
        }

        /// <summary>
        /// Debug console için satır ekler
        /// </summary>
        private void AppendDebug(string message)
        {
            // Off the UI thread, the method calls itself again through Invoke on the text box's
            // thread and blocks the caller until the line is appended. On the UI thread it appends
            // directly. Sync service callbacks and Task.Run bodies rely on this.
            if (txtDebug.InvokeRequired)
            {
                txtDebug.Invoke(new Action<string>(AppendDebug), message);
            }
            else
            {
                // Moving the caret to the end and scrolling to it keeps the newest line in view
                // after each append.
                txtDebug.AppendText($"[{DateTime.Now:HH:mm:ss}] {message}{Environment.NewLine}");
                txtDebug.SelectionStart = txtDebug.Text.Length;
                txtDebug.ScrollToCaret();
            }
        }

        /// <summary>
        /// Log konsolu (txtLogger) için satır ekler
        /// </summary>
        private void AppendLogger(string message)
        {
            // Same thread rule as AppendDebug. Logger events may arrive on any thread, and this
            // re-entry through Invoke is what lets OnLogWritten be raised from anywhere.
            if (txtLogger.InvokeRequired)
            {
                txtLogger.Invoke(new Action<string>(AppendLogger), message);
            }
            else
            {
                txtLogger.AppendText($"[{DateTime.Now:HH:mm:ss}] {message}{Environment.NewLine}");

                // Performans için satır sayısı çok artarsa eski satırları sil
                if (txtLogger.Lines.Length > 500)
                {
                    var lines = txtLogger.Lines;
                    var newLines = new string[500];
                    Array.Copy(lines, (lines.Length - 500), newLines, 0, 500);
                    txtLogger.Lines = newLines;
                }

                // Otomatik scroll
                txtLogger.SelectionStart = txtLogger.Text.Length;
                txtLogger.ScrollToCaret();
            }
        }

        /// <summary>
        /// Ana progress bar'ı günceller (Genel İlerleme)
        /// </summary>
        /// <param name="current">Mevcut adım</param>
        /// <param name="total">Toplam adım</param>
        private void UpdateMainProgressBar(int current, int total)
        {
            // Maximum is set before Value, and Value is clamped with Math.Min, so a count past the
            // total shows a full bar. For example, total 200 and current 250 set Value to 200. A
            // total of zero or less hides the bar and resets it, which callers can use to clear
            // it.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<int, int>(UpdateMainProgressBar), current, total);
            }
            else
            {
                if (total > 0)
                {
                    toolStripProgressBar1.Visible = true;
                    toolStripProgressBar1.Maximum = total;
                    toolStripProgressBar1.Value = Math.Min(current, total);
                }
                else
                {
                    toolStripProgressBar1.Visible = false;
                    toolStripProgressBar1.Value = 0;
                }
            }
        }

        /// <summary>
        /// Detay progress bar'ı günceller (Detaylı İşlem - Fetch, Upload, Update)
        /// </summary>
        /// <param name="current">Mevcut adım</param>
        /// <param name="total">Toplam adım</param>
        private void UpdateDetailProgressBar(int current, int total)
        {
            // Same rules as UpdateMainProgressBar, applied to the second bar. The two bars are set
            // independently, so a service can drive them with different totals.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<int, int>(UpdateDetailProgressBar), current, total);
            }
            else
            {
                if (total > 0)
                {
                    toolStripProgressBar2.Visible = true;
                    toolStripProgressBar2.Maximum = total;
                    toolStripProgressBar2.Value = Math.Min(current, total);
                }
                else
                {
                    toolStripProgressBar2.Visible = false;
                    toolStripProgressBar2.Value = 0;
                }
            }
        }

        /// <summary>
        /// Tüm progress bar'ları sıfırlar
        /// </summary>
        private void ResetProgressBars()
        {
            // Touches the bars directly with no Invoke check, so it must be called on the UI
            // thread. The stock and sales handlers call it there, before and after awaiting their
            // service.
            toolStripProgressBar1.Visible = false;
            toolStripProgressBar1.Value = 0;

            toolStripProgressBar2.Visible = false;
            toolStripProgressBar2.Value = 0;
        }

        private void btnClearDebug_Click(object sender, EventArgs e)
        {
            txtDebug.Clear();
            AppendDebug("=== Debug temizlendi ===");
        }

        #endregion

        #region Syveza API Test Events


        /// <summary>
        /// Syveza Login testi
        /// </summary>
        private async void btnTestLogin_Click(object sender, EventArgs e)
        {
            // The button stays disabled while the request is pending, so repeated clicks cannot
            // start overlapping logins. The finally block re-enables it after success, failure or
            // an exception.
            btnTestLogin.Enabled = false;

            AppendDebug("► Test Login başlatılıyor...");

            try
            {
                // A new client is built from the current configuration's Syveza section on every
                // click and disposed when the block ends. Nothing is kept between clicks.
                using (var client = new Services.Pos312ApiClient(ConfigManager.Current.Syveza))
                {
                    var result = await client.LoginAsync();

                    if (result.Success)
                    {
                        AppendDebug("✓ Login başarılı!");
                        // Shows at most the first 20 characters of the returned data; a
                        // 64-character value prints its first 20 followed by "...". When Data is
                        // null, ?. skips the whole Substring call, its Math.Min argument included,
                        // and nothing is printed before the dots.
                        AppendDebug($"  Token: {result.Data?.Substring(0, Math.Min(20, result.Data.Length))}...");
                    }
                    else
                    {
                        AppendDebug($"✗ Login başarısız: {result.Message}");
                        MessageBox.Show($"Login başarısız!\n\n{result.Message}", "Hata",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ Hata: {ex.Message}");
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The console and the message box show only ex.Message. The full exception object
                // goes to Logger.Error.
                Logger.Error("Test Login hatası", ex);
            }
            finally
            {
                btnTestLogin.Enabled = true;
            }
        }

        /// <summary>
        /// Syveza GetDepartments testi
        /// </summary>
        private async void btnTestGetDepartments_Click(object sender, EventArgs e)
        {
            // Each click starts from a new client, so login runs first on that same instance. A
            // failed login returns early, and because the return is inside try, the finally block
            // still re-enables the button.
            btnTestGetDepartments.Enabled = false;

            AppendDebug("► GetDepartments başlatılıyor...");

            try
            {
                using (var client = new Services.Pos312ApiClient(ConfigManager.Current.Syveza))
                {
                    // Önce login yap
                    var loginResult = await client.LoginAsync();
                    if (!loginResult.Success)
                    {
                        AppendDebug($"✗ Login başarısız: {loginResult.Message}");
                        MessageBox.Show("Önce login yapılmalı!", "Uyarı",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    AppendDebug("✓ Login başarılı, departmanlar getiriliyor...");

                    // Departmanları getir
                    var result = await client.GetDepartmentsAsync();

                    // Success alone is not enough: a successful result with null Data is also
                    // reported as a failure, using result.Message.
                    if (result.Success && result.Data != null)
                    {
                        AppendDebug($"✓ {result.Data.Count} departman bulundu:");
                        foreach (var dept in result.Data)
                        {
                            AppendDebug($"  - ID: {dept.id}, Ad: {dept.name}, Tip: {dept.type}, KDV: %{dept.taxValue}");
                        }
                    }
                    else
                    {
                        AppendDebug($"✗ Departmanlar getirilemedi: {result.Message}");
                        MessageBox.Show($"Departmanlar getirilemedi!\n\n{result.Message}", "Hata",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ Hata: {ex.Message}");
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Test GetDepartments hatası", ex);
            }
            finally
            {
                btnTestGetDepartments.Enabled = true;
            }
        }

        /// <summary>
        /// Syveza GetStocks testi
        /// </summary>
        private async void btnTestGetStocks_Click(object sender, EventArgs e)
        {
            btnTestGetStocks.Enabled = false;

            AppendDebug("► GetStocks (ilk 10) başlatılıyor...");

            try
            {
                using (var client = new Services.Pos312ApiClient(ConfigManager.Current.Syveza))
                {
                    // Önce login yap
                    var loginResult = await client.LoginAsync();
                    if (!loginResult.Success)
                    {
                        AppendDebug($"✗ Login başarısız: {loginResult.Message}");
                        MessageBox.Show($"Login başarısız!\n\n{loginResult.Message}", "Hata",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    AppendDebug("✓ Login başarılı, stoklar getiriliyor...");

                    // Stokları getir (ilk 10)
                    var result = await client.GetStocksAsync(0, 10, "");

                    if (result.Success && result.Data != null)
                    {
                        AppendDebug($"✓ {result.Data.Count} stok bulundu:");
                        foreach (var stock in result.Data)
                        {
                            AppendDebug($"  - Kod: {stock.code}, Ad: {stock.name}, Birim: {stock.unit}");
                        }
                    }
                    else
                    {
                        AppendDebug($"✗ Stoklar getirilemedi: {result.Message}");
                        MessageBox.Show($"Stoklar getirilemedi!\n\n{result.Message}", "Hata",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ Hata: {ex.Message}");
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Test GetStocks hatası", ex);
            }
            finally
            {
                btnTestGetStocks.Enabled = true;
            }
        }

        /// <summary>
        /// Syveza GetStock (Kod ile) testi
        /// </summary>
        private async void btnTestGetStock_Click(object sender, EventArgs e)
        {
            // Stok kodu kontrolü
            if (string.IsNullOrWhiteSpace(txtStockCode.Text))
            {
                // The check runs before the button is disabled, so an empty or whitespace-only
                // code returns without touching the button, the console or the API.
                MessageBox.Show("Lütfen stok kodu giriniz!", "Uyarı",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            btnTestGetStock.Enabled = false;

            // The code is trimmed before it is logged and sent; "  123 " goes out as "123".
            string stockCode = txtStockCode.Text.Trim();
            AppendDebug($"► GetStock({stockCode}) başlatılıyor...");

            try
            {
                using (var client = new Services.Pos312ApiClient(ConfigManager.Current.Syveza))
                {
                    // Önce login yap
                    var loginResult = await client.LoginAsync();
                    if (!loginResult.Success)
                    {
                        AppendDebug($"✗ Login başarısız: {loginResult.Message}");
                        MessageBox.Show($"Login başarısız!\n\n{loginResult.Message}", "Hata",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    AppendDebug("✓ Login başarılı,stok getiriliyor...");

                    // Stok detayını getir
                    var result = await client.GetStockAsync(stockCode);

                    if (result.Success && result.Data != null)
                    {
                        var stock = result.Data;
                        AppendDebug($"✓ Stok bulundu:");
                        AppendDebug($"  Kod: {stock.code}");
                        AppendDebug($"  Ad: {stock.name}");
                        AppendDebug($"  Kısa Ad: {stock.shortName}");
                        AppendDebug($"  Birim: {stock.unit}");
                        AppendDebug($"  Durum: {(stock.status ? "Aktif" : "Pasif")}");

                        // Barcodes and prices are printed only when their lists are non-null and
                        // non-empty. A stock with neither shows just its header fields.
                        if (stock.stockBarcodes != null && stock.stockBarcodes.Count > 0)
                        {
                            AppendDebug($"  Barkodlar ({stock.stockBarcodes.Count}):");
                            foreach (var barcode in stock.stockBarcodes)
                            {
                                AppendDebug($"    - {barcode.barcode} (x{barcode.multiplier})");
                            }
                        }

                        if (stock.stockPrices != null && stock.stockPrices.Count > 0)
                        {
                            AppendDebug($"  Fiyatlar ({stock.stockPrices.Count}):");
                            foreach (var price in stock.stockPrices)
                            {
                                AppendDebug($"    - Ordr:{price.ordr} Store:{price.storeId} Fiyat:{price.price}");
                            }
                        }
                    }
                    else
                    {
                        AppendDebug($"✗ Stok bulunamadı: {result.Message}");
                        MessageBox.Show($"Stok bulunamadı!\n\n{result.Message}", "Uyarı",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ Hata: {ex.Message}");
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Test GetStock hatası", ex);
            }
            finally
            {
                btnTestGetStock.Enabled = true;
            }
        }

        #endregion

        #region MikroERP Test Events

        /// <summary>
        /// MikroERP Bağlantı Testi
        /// </summary>
        private async void btnTestMikroConnection_Click(object sender, EventArgs e)
        {
            btnTestMikroConnection.Enabled = false;

            AppendDebug("► MikroERP Bağlantı Testi başlatılıyor…");

            try
            {
                // The data service calls are synchronous, so the whole block runs on a pool thread
                // to keep the window responsive. AppendDebug marshals each line back. An exception
                // thrown inside surfaces at the await and reaches the catch below on the UI
                // thread.
                await Task.Run(() =>
                {
                    using (var service = new Services.MikroERPDataService(ConfigManager.Current.MikroERP))
                    {
                        // TestConnection reports its failure reason through the out parameter. The
                        // stock and customer counts are queried only after the test succeeds.
                        bool success = service.TestConnection(out string error);

                        if (success)
                        {
                            AppendDebug("✓ MikroERP bağlantı testi başarılı!");

                            int stockCount = service.GetStockCount();
                            int customerCount = service.GetCustomerCount();

                            AppendDebug($"  Database: {ConfigManager.Current.MikroERP.Database}");
                            AppendDebug($"  Toplam Stok: {stockCount}");
                            AppendDebug($"  Toplam Cari: {customerCount}");
                        }
                        else
                        {
                            AppendDebug($"✗ MikroERP bağlantı testi başarısız!");
                            AppendDebug($"  Hata: {error}");

                            MessageBox.Show(error, "Hata",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ Hata: {ex.Message}");
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("MikroERP bağlantı testi hatası", ex);
            }
            finally
            {
                btnTestMikroConnection.Enabled = true;
            }
        }

        /// <summary>
        /// MikroERP Stok Listesi Testi
        /// </summary>
        private async void btnTestMikroGetStocks_Click(object sender, EventArgs e)
        {
            btnTestMikroGetStocks.Enabled = false;

            AppendDebug("► MikroERP Stok Listesi (ilk 10) getiriliyor...");

            try
            {
                await Task.Run(() =>
                {
                    using (var service = new Services.MikroERPDataService(ConfigManager.Current.MikroERP))
                    {
                        // The table is requested with a limit of 10, matching the "ilk 10" log
                        // line. A null table and an empty one both lead to the same "not found"
                        // console line, with no message box.
                        DataTable stocks = service.GetStocks(10);

                        if (stocks != null && stocks.Rows.Count > 0)
                        {
                            AppendDebug($"✓ {stocks.Rows.Count} stok bulundu:");

                            foreach (DataRow row in stocks.Rows)
                            {
                                // Columns are read by name, so the returned table must contain
                                // Kod, Ad, Birim and PasifMi. A missing column throws
                                // ArgumentException, and a DBNull in PasifMi makes
                                // Convert.ToBoolean throw. Both end in the catch with a message
                                // box.
                                string kod = row["Kod"].ToString();
                                string ad = row["Ad"].ToString();
                                string birim = row["Birim"].ToString();
                                bool pasifMi = Convert.ToBoolean(row["PasifMi"]);

                                AppendDebug($"  - Kod: {kod}, Ad: {ad}, Birim: {birim}, Durum: {(pasifMi ? "Pasif" : "Aktif")}");
                            }
                        }
                        else
                        {
                            AppendDebug("✗ Stok bulunamadı!");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ Hata: {ex.Message}");
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("MikroERP stok listesi hatası", ex);
            }
            finally
            {
                btnTestMikroGetStocks.Enabled = true;
            }
        }

        /// <summary>
        /// MikroERP Cari Listesi Testi
        /// </summary>
        private async void btnTestMikroGetCustomers_Click(object sender, EventArgs e)
        {
            btnTestMikroGetCustomers.Enabled = false;

            AppendDebug("► MikroERP Cari Listesi (ilk 10) getiriliyor...");

            try
            {
                await Task.Run(() =>
                {
                    using (var service = new Services.MikroERPDataService(ConfigManager.Current.MikroERP))
                    {
                        DataTable customers = service.GetCustomers(10);

                        if (customers != null && customers.Rows.Count > 0)
                        {
                            AppendDebug($"✓ {customers.Rows.Count} cari bulundu:");

                            foreach (DataRow row in customers.Rows)
                            {
                                // Columns are read by name as in the stock test. DBNull.ToString
                                // returns an empty string, so missing tax data prints as blank
                                // fields instead of failing.
                                string kod = row["Kod"].ToString();
                                string unvan = row["Unvan"].ToString();
                                string vergiDairesi = row["VergiDairesi"].ToString();
                                string vergiNo = row["VergiNo"].ToString();

                                AppendDebug($"  - Kod: {kod}, Unvan: {unvan}, VD: {vergiDairesi}, VNo: {vergiNo}");
                            }
                        }
                        else
                        {
                            AppendDebug("✗ Cari bulunamadı!");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ Hata: {ex.Message}");
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("MikroERP cari listesi hatası", ex);
            }
            finally
            {
                btnTestMikroGetCustomers.Enabled = true;
            }
        }

        /// <summary>
        /// Cari Seçim Formu açar
        /// Seçilen carinin kodunu ve ünvanını Debug console'a yazdırır
        /// </summary>
        private void btnSelectCari_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Info("Cari seçim formu açılıyor...");

                using (var form = new Forms.FrmMikroCariKartlar())
                {
                    // The picker is modal, and its choice is read through static members of the
                    // form type after an OK result. Any other result, including closing the picker
                    // window, is treated as cancelled.
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        string seciliKod = Forms.FrmMikroCariKartlar.SelectedCariKod;
                        string seciliUnvan = Forms.FrmMikroCariKartlar.SelectedCariUnvan;

                        // Debug console'a yazdır
                        AppendDebug($"✓ Cari seçildi: {seciliKod} - {seciliUnvan}");

                        // Label'a yaz
                        if (lblSelectedCari != null)
                        {
                            lblSelectedCari.Text = $"Seçilen: {seciliKod} - {seciliUnvan}";
                        }

                        Logger.Info($"Cari seçildi: {seciliKod} - {seciliUnvan}");
                    }
                    else
                    {
                        AppendDebug("✗ Cari seçimi iptal edildi");
                        Logger.Info("Cari seçimi iptal edildi");
                    }
                }
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ Hata: {ex.Message}");
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Cari seçim formu hatası", ex);
            }
        }

        /// <summary>
        /// NAKİT Kasa Seçim Formu açar
        /// Seçilen kasanın kodunu ve ismini Debug console'a yazdırır
        /// </summary>
        private void btnSelectKasaNakit_Click(object sender, EventArgs e)
        {
            // The four Kasa buttons differ only in the KasaTipi value they pass to SelectKasa.
            SelectKasa(KasaTipi.NAKIT);
        }

        /// <summary>
        /// ÇEK Kasa Seçim Formu açar
        /// </summary>
        private void btnSelectKasaCek_Click(object sender, EventArgs e)
        {
            SelectKasa(KasaTipi.CEK);
        }

        /// <summary>
        /// SENET Kasa Seçim Formu açar
        /// </summary>
        private void btnSelectKasaSenet_Click(object sender, EventArgs e)
        {
            SelectKasa(KasaTipi.SENET);
        }

        /// <summary>
        /// ÖDEME SÖZÜ Kasa Seçim Formu açar
        /// </summary>
        private void btnSelectKasaOdemeSozu_Click(object sender, EventArgs e)
        {
            SelectKasa(KasaTipi.ODEME_SOZU);
        }

        /// <summary>
        /// Kasa Seçim Formunu açar (4 tip destekli)
        /// </summary>
        private void SelectKasa(KasaTipi kasaTipi)
        {
            try
            {
                Logger.Info($"Kasa seçim formu açılıyor... Tip: {kasaTipi.GetDisplayName()}");

                // The KasaTipi goes into the picker's constructor, so one form serves all four
                // types. The chosen type's display name is added to the console line, the label
                // and the log entry.
                using (var form = new Forms.FrmMikroKasaKartlar(kasaTipi))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        string seciliKod = Forms.FrmMikroKasaKartlar.SelectedKasaKod;
                        string seciliIsim = Forms.FrmMikroKasaKartlar.SelectedKasaIsim;

                        // Debug console'a yaz
                        AppendDebug($"✓ Kasa seçildi: {seciliKod} - {seciliIsim} ({kasaTipi.GetDisplayName()})");

                        // Label'a yaz
                        if (lblSelectedKasa != null)
                        {
                            lblSelectedKasa.Text = $"Seçilen: {seciliKod} - {seciliIsim} ({kasaTipi.GetDisplayName()})";
                        }

                        Logger.Info($"Kasa seçildi: {seciliKod} - {seciliIsim} ({kasaTipi.GetDisplayName()})");
                    }
                    else
                    {
                        AppendDebug("✗ Kasa seçimi iptal edildi");
                        Logger.Info("Kasa seçimi iptal edildi");
                    }
                }
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ Hata: {ex.Message}");
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Kasa seçim formu hatası", ex);
            }
        }

        /// <summary>
        /// Banka Seçim Formu açar
        /// Seçilen bankanın kodunu ve ismini Debug console'a yazdırır
        /// </summary>
        private void btnSelectBanka_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Info("Banka seçim formu açılıyor...");

                using (var form = new Forms.FrmMikroBankaSec())
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // Same flow as btnSelectCari_Click, reading the bank picker's static
                        // SelectedBankaKod and SelectedBankaIsim after an OK result.
                        string seciliKod = Forms.FrmMikroBankaSec.SelectedBankaKod;
                        string seciliIsim = Forms.FrmMikroBankaSec.SelectedBankaIsim;

                        // Debug console'a yazdır
                        AppendDebug($"✓ Banka seçildi: {seciliKod} - {seciliIsim}");

                        // Label'a yaz
                        if (lblSelectedBanka != null)
                        {
                            lblSelectedBanka.Text = $"Seçilen: {seciliKod} - {seciliIsim}";
                        }

                        Logger.Info($"Banka seçildi: {seciliKod} - {seciliIsim}");
                    }
                    else
                    {
                        AppendDebug("✗ Banka seçimi iptal edildi");
                        Logger.Info("Banka seçimi iptal edildi");
                    }
                }
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ Hata: {ex.Message}");
                MessageBox.Show($"Hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Banka seçim formu hatası", ex);
            }
        }

        #endregion


        #region Senkronizasyon Events

        /// <summary>
        /// Başka bir aktarım sürüyorsa bildirir (Durdur'un tek kaynağı onun; üzerine yazılmamalı)
        /// </summary>
        private bool BaskaAktarimSuruyor()
        {
            // Every caller runs on the UI thread and calls this before its first await. The null
            // check and the caller's assignment of a new source therefore cannot interleave with
            // another transfer handler.
            if (_syncCancellationTokenSource == null)
                return false;
            AppendDebug("⚠ Başka bir aktarım sürüyor! Bitmesini bekleyin ya da Durdur ile durdurun.");
            return true;
        }

        /// <summary>
        /// Cari kodlarını aktarma işlemi (Sync modülü kullanıyor)
        /// </summary>
        private async void SyncCustomers(bool silent)
        {
            // Customer transfer runs as repeated batches. Each pass builds a new
            // CustomerSyncService, awaits one SyncAsync and adds its counts to running totals. The
            // loop stops on an empty batch, on cancellation, or after any batch with errors.
            // Without configuration, a warning box appears and nothing else changes.
            if (!ConfigManager.IsConfigured())
            {
                MessageBox.Show("Lütfen önce bağlantı ayarlarını yapılandırın!", "Uyarı",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Checked after the configuration test and before the new source is created. A
            // rejected click therefore leaves the running job's source, buttons and label
            // untouched.
            if (BaskaAktarimSuruyor())
                return;

            // CancellationTokenSource oluştur
            _syncCancellationTokenSource = new System.Threading.CancellationTokenSource();
            // The token is copied to a local, so the loop and the summary keep reading the same
            // token even though finally later disposes and clears the field.
            var cancellationToken = _syncCancellationTokenSource.Token;

            // Only this button is disabled. The stock and sales buttons stay enabled, and
            // BaskaAktarimSuruyor is what turns them away while this run holds the source.
            btnSyncCustomers.Enabled = false;
            btnStopSync.Enabled = true;
            lblSyncInfo.Text = "";

            try
            {
                // Totals across batches: batches of 100, 100 and 37 records followed by an empty
                // one end with totalIterations 3 and grandTotalProcessed 237. The empty final
                // batch is not counted. lastUpdateDate keeps the last date any batch reported,
                // because batches without a date leave it unchanged.
                DateTime? lastUpdateDate = null;
                int totalIterations = 0;
                int grandTotalProcessed = 0;
                int grandSuccessCount = 0;
                int grandErrorCount = 0;

                // Start time for the summary's duration, which therefore covers every batch and
                // every pause between them.
                DateTime overallStartTime = DateTime.Now;

                // ÖNEMLİ: Tüm kayıtlar aktarılana kadar döngü devam edecek
                // Syveza API 100'er kayıt getirdiği için, tüm güncellenmiş kayıtları
                // almak için birden fazla çağrı yapmamız gerekiyor
                while (true)
                {
                    // CancellationToken kontrol et
                    if (cancellationToken.IsCancellationRequested)
                    {
                        // Catches a Stop that arrives after the pauses end but before the next
                        // batch starts. A Stop during a pause throws from Task.Delay instead.
                        AppendDebug("⏹ Kullanıcı tarafından durduruldu!");
                        break;
                    }
                    AppendDebug($"");
                    // Batch numbers are 1-based: totalIterations counts finished non-empty
                    // batches, so the batch about to run is totalIterations + 1.
                    AppendDebug($"🔄 BATCH {totalIterations + 1} BAŞLATILIYOR...");

                    // Sync servisi ile batch işle
                    var syncService = new CustomerSyncService(
                        ConfigManager.Current,
                        AppendDebug,
                        (msg) => lblSyncInfo.Text = msg,
                        this,
                        UpdateMainProgressBar,
                        UpdateDetailProgressBar
                    );

                    // Each batch's service gets the same configuration, console and progress
                    // callbacks. The lblSyncInfo lambda sets the label directly, so it depends on
                    // the service calling it on the UI thread.
                    var result = await syncService.SyncAsync(cancellationToken);

                    // Toplamlara ekle
                    grandTotalProcessed += result.TotalProcessed;
                    grandSuccessCount += result.SuccessCount;
                    grandErrorCount += result.ErrorCount;

                    // Son güncelleme tarihini sakla (en son batch'in tarihi)
                    if (result.LastUpdateDate.HasValue)
                        lastUpdateDate = result.LastUpdateDate.Value;

                    // EĞER HİÇ KAYIT KALMADIYSA DÖNGÜYÜ SONLANDIR
                    if (result.TotalProcessed == 0)
                    {
                        // A batch that processed zero records is the normal end of the run. Its
                        // counts, all zero, have already been added, and the message reports only
                        // the non-empty batches.
                        AppendDebug($"✓ Tüm güncellemeler tamamlandı! Toplam {totalIterations} batch işlendi.");
                        break;
                    }

                    totalIterations++;
                    AppendDebug($"✓ Batch {totalIterations} tamamlandı: {result.TotalProcessed} kayıt işlendi");

                    // EĞER BATCH ÖZEL DURDURULDUYSA
                    if (result.IsCancelled || cancellationToken.IsCancellationRequested)
                    {
                        // Both the service's IsCancelled flag and the token are checked. A stop
                        // handled inside the batch, or one requested just as it finished, ends the
                        // loop before the pause.
                        AppendDebug($"⏹ Kullanıcı tarafından durduruldu!");
                        break;
                    }

                    // Hatalı cari varsa işaret onun önünde kaldı; sonraki batch onu yeniden getirirdi, aktarım burada biter
                    if (result.ErrorCount > 0)
                        break;

                    // Çok hızlı çağrı yapmamak için kısa bekle (Syveza rate limit)
                    await Task.Delay(500, cancellationToken);
                    // The two awaited delays add up to 2.5 seconds between batches. Both take the
                    // token, so pressing Stop during a pause throws OperationCanceledException.
                    // That skips the summary and lands in the first catch.
                    await Task.Delay(2000, cancellationToken);
                }

                // Measured after the loop, so it includes the time spent in batches and in the
                // pauses between them.
                TimeSpan totalDuration = DateTime.Now - overallStartTime;

                // Son senkronizasyon zamanını göster
                if (lblSyncInfo != null && lastUpdateDate.HasValue)
                {
                    this.Invoke(new Action(() =>
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            lblSyncInfo.Text = $"Durduruldu: {grandSuccessCount} başarılı, {grandErrorCount} hata";
                        }
                        else
                        {
                            lblSyncInfo.Text = $"Son senkronizasyon: {lastUpdateDate:yyyy-MM-dd HH:mm:ss.fff} ({grandSuccessCount} başarılı, {grandErrorCount} hata)";
                        }
                        lblSyncInfo.Text = "";
                    }));
                }

                // The title, icon and first line follow the token. A run ended by Stop is reported
                // as stopped even when every finished batch succeeded.
                string statusMessage = cancellationToken.IsCancellationRequested
                    ? "Aktarım kullanıcı tarafından durduruldu!"
                    : "Cari kartlar aktarımı tamamlandı!";

                // Durations print with two decimals, so 12.3456 seconds shows as "12.35". The
                // last-update line is added only when some batch reported a date.
                string message =
                    $"{statusMessage}\n\n" +
                    $"Toplam Batch: {totalIterations}\n" +
                    $"Toplam Kayıt: {grandTotalProcessed}\n" +
                    $"Başarılı: {grandSuccessCount}\n" +
                    $"Hata: {grandErrorCount}\n" +
                    $"Toplam Süre: {totalDuration.TotalSeconds:F2} saniye" +
                    (lastUpdateDate.HasValue ? $"\n\nSon güncelleme: {lastUpdateDate:yyyy-MM-dd HH:mm:ss.fff}" : "");

                AppendDebug(statusMessage);
                AppendDebug(message);

                // Silent mode kontrolü - sadece normal açılışta mesaj göster
                if (!silent)
                {
                    // Shown only when silent is false. The button handler passes true, so a
                    // button-started customer run reports its summary only in the debug console.
                    MessageBox.Show(message,
                        cancellationToken.IsCancellationRequested ? "Durduruldu" : "Başarılı",
                        MessageBoxButtons.OK,
                        cancellationToken.IsCancellationRequested ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation raised as an exception, from Task.Delay or from the service,
                // skips the summary: only a console line and a log entry are written. C# requires
                // this more specific catch to come before catch (Exception).
                AppendDebug("⏹ İşlem kullanıcı tarafından durduruldu");
                Logger.Info("Cari kartları aktarımı kullanıcı tarafından durduruldu");
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ HATA: {ex.Message}");
                MessageBox.Show($"Cari kartlar aktarılırken hata oluştu!\n\n{ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Cari kartları aktarım hatası", ex);

                // Senkronizasyon hatası - log kaydet
                if (ConfigManager.Current.Sync != null)
                {
                    // Records the failure in the Sync section's LastSyncStatus and
                    // LastSyncMessage, then calls ConfigManager.Save. This is skipped when the
                    // Sync section is null.
                    ConfigManager.Current.Sync.LastSyncStatus = "Hatalı";
                    ConfigManager.Current.Sync.LastSyncMessage = ex.Message;
                    ConfigManager.Save();
                }
            }
            finally
            {
                // The finally block runs on every exit path, including stop, cancellation
                // exceptions and errors. Both buttons are therefore always returned to their idle
                // state here.
                btnSyncCustomers.Enabled = true;
                btnStopSync.Enabled = false;

                // Main ekran senkronizasyon info'su temizle
                if (lblSyncInfo != null)
                {
                    this.Invoke(new Action(() => lblSyncInfo.Text = ""));
                }

                // CancellationTokenSource temizle
                _syncCancellationTokenSource?.Dispose();
                // Nulling the field releases the run lock. Until this line, BaskaAktarimSuruyor
                // rejects every other transfer button.
                _syncCancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Manuel cari senkronizasyonu - Cari kodlarini aktarma
        /// </summary>
        private async void btnSyncCustomers_Click(object sender, EventArgs e)
        {
            // Not awaited: SyncCustomers is async void, so this handler returns at its first
            // await, and errors are handled inside it. Passing true suppresses the final summary
            // box.
            SyncCustomers(true);
        }

        private void btnStopSync_Click(object sender, EventArgs e)
        {
            // CancellationTokenSource null değilse ve işlem hala çalışıyorsa
            if (_syncCancellationTokenSource != null && !_syncCancellationTokenSource.IsCancellationRequested)
            {
                // Acts on whichever transfer currently holds the source. A null field, or a source
                // that is already cancelled, makes the click do nothing, so repeated clicks send a
                // single request.
                AppendDebug("⏹ Durdurma isteği gönderiliyor...");
                // Cancel only signals the token. The running job stops at its next check or
                // cancellable await, and its finally block then clears the field and resets both
                // buttons.
                _syncCancellationTokenSource.Cancel();
                btnStopSync.Enabled = false; // Kullanıcı tekrar tıklamasın

                Logger.Info("Kullanıcı cari kartları aktarımını durdurdu");
            }
        }

        /// <summary>
        /// Manuel stok senkronizasyonu - Stok+Fiyat+Barkod aktarma
        /// </summary>
        private async void btnSyncStocks_Click(object sender, EventArgs e)
        {
            // SyncStocks returns a Task, so it is awaited here. Errors raised inside its try block
            // are already logged by its own catch.
            await SyncStocks(true);
        }

        /// <summary>
        /// Stok kart senkronizasyon işlemi (Sync modülü kullanıyor)
        /// </summary>
        private async Task SyncStocks(bool silent)
        {
            // Önce konfigürasyonu kontrol et
            if (!ConfigManager.IsConfigured())
            {
                // Unlike the customer path, a missing configuration only writes to the console and
                // the log; no message box is shown.
                AppendDebug("✗ HATA: Yapılandırma tamamlanmamış!");
                Logger.Warning("Stok sync başlatılamadı - Config eksik");
                return;
            }

            if (BaskaAktarimSuruyor())
                return;

            // CancellationTokenSource oluştur
            _syncCancellationTokenSource = new System.Threading.CancellationTokenSource();
            var cancellationToken = _syncCancellationTokenSource.Token;

            // Disables only its own button. While this run holds the source, BaskaAktarimSuruyor
            // turns away the customer and sales buttons.
            btnSyncStocks.Enabled = false;
            btnStopSync.Enabled = true;
            lblSyncInfo.Text = "";

            try
            {
                // Progress bar'ları sıfırla
                ResetProgressBars();

                // A single SyncAsync call performs the whole stock transfer; there is no batch
                // loop here as in the customer path. Progress and label updates come through the
                // callbacks passed in.
                var syncService = new StockSyncService(
                    ConfigManager.Current,
                    AppendDebug,
                    (msg) => lblSyncInfo.Text = msg,
                    this,
                    UpdateMainProgressBar,
                    UpdateDetailProgressBar
                );

                var result = await syncService.SyncAsync(cancellationToken);

                // Progress bar'ları sıfırla
                ResetProgressBars();

                // ÖZET
                AppendDebug($"");
                AppendDebug($"📊 STOK SENKRONIZASYON ÖZETİ:");
                AppendDebug($"  Toplam: {result.TotalProcessed}");
                AppendDebug($"  Başarılı: {result.SuccessCount}");
                AppendDebug($"  Hata: {result.ErrorCount}");
                AppendDebug($"  Batch Boyutu: 100");
                AppendDebug($"  Süre: {result.Duration.TotalSeconds:F2} saniye");

                // The last-update line is printed only when the service returned a date, and the
                // message box below follows the same rule.
                if (result.LastUpdateDate.HasValue)
                    AppendDebug($"  Son Güncelleme: {result.LastUpdateDate:yyyy-MM-dd HH:mm:ss}");

                AppendDebug($"");

                // Mesaj kutusu
                string statusMessage = result.IsCancelled
                    ? "Aktarım kullanıcı tarafından durduruldu!"
                    : "Stok kartlar aktarımı tamamlandı!";

                MessageBox.Show($"{statusMessage}\n\n" +
                    $"Toplam: {result.TotalProcessed}\n" +
                    $"Başarılı: {result.SuccessCount}\n" +
                    $"Hata: {result.ErrorCount}\n" +
                    $"Batch Boyutu: 100\n" +
                    $"Süre: {result.Duration.TotalSeconds:F2} saniye" +
                    (result.LastUpdateDate.HasValue ? $"\n\nSon güncelleme: {result.LastUpdateDate:yyyy-MM-dd HH:mm:ss}" : ""),
                    result.IsCancelled ? "Durduruldu" : "Başarılı",
                    MessageBoxButtons.OK,
                    result.IsCancelled ? MessageBoxIcon.Warning : MessageBoxIcon.Information);

                Logger.Info($"Stok sync tamamlandı - Toplam:{result.TotalProcessed} Başarı:{result.SuccessCount} Hata:{result.ErrorCount}");
            }
            catch (Exception ex)
            {
                // Errors show no message box in this path. The text goes to the console and the
                // log, and the Sync status fields are saved as in the customer path.
                AppendDebug($"✗ KRİTİK HATA: {ex.Message}");
                Logger.Error("Stok kartları aktarım hatası", ex);

                if (ConfigManager.Current.Sync != null)
                {
                    ConfigManager.Current.Sync.LastSyncStatus = "Hatalı";
                    ConfigManager.Current.Sync.LastSyncMessage = ex.Message;
                    ConfigManager.Save();
                }
            }
            finally
            {
                // Runs on every exit path. Disposing and then nulling the source at the end
                // releases the lock for the next transfer.
                btnSyncStocks.Enabled = true;

                btnStopSync.Enabled = false;

                // Main ekran senkronizasyon info'su temizle
                if (lblSyncInfo != null)
                {
                    this.Invoke(new Action(() =>
                    {
                        lblSyncInfo.Text = "";
                    }));
                }

                // CancellationTokenSource temizle
                _syncCancellationTokenSource?.Dispose();
                // After this assignment, any transfer button can start a new run.
                _syncCancellationTokenSource = null;
            }
        }

        #endregion


        #region Form Events

        private void FrmMain_Resize(object sender, EventArgs e)
        {
        }

        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // _allowClose is set only by ExitApplication after its own confirmation. The close
            // triggered by Application.Exit therefore goes through without a second prompt, while
            // every other way of closing the window asks first.
            if (_allowClose)
                return;

            if (MessageBox.Show("Programdan çıkmak istediğinize emin misiniz.?", "Çıkış", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Logger.Info("Kullanıcı programdan çıkış yaptı.");
            }
            else
            {
                // Cancelling the event keeps the form and the application running, including any
                // transfer in progress.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Çıkış menü öğesi
        /// </summary>
        private void cikisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExitApplication();
        }

        /// <summary>
        /// Bağlantı Ayarları (İlk Kurulum Sihirbazı) menü öğesi
        /// İlk açılışta ve sonraki açılışlarda kullanılır
        /// </summary>
        private void ilkKurulumSihirbaziToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenSettingsWizard();
        }

        private void esitlemeparametreleriToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The mapping dialog is modal. An OK result only adds a log line; nothing on this form
            // is refreshed from the new mappings, and the transfers read them from
            // ConfigManager.Current when they run.
            try
            {
                Logger.Info("Eşitleme parametreleri formu açılıyor...");

                using (var form = new Forms.FrmMappingSettings())
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        Logger.Info("Eşitleme parametreleri güncellendi.");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Form açılırken hata oluştu!\n\nHata: {ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Eşitleme parametreleri formu açılamadı", ex);
            }
        }

        private void senkronizasyonAyarlariToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Info("Senkronizasyon ayarları formu açılıyor...");

                // An OK result adds a log and console line. The transfer-method label is not
                // refreshed here, because UpdateSalesTransferMethodLabel is called only from
                // FrmMain_Load.
                using (var form = new Forms.FrmSyncSettings())
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        Logger.Info("Senkronizasyon ayarları güncellendi.");
                        AppendDebug("✓ Senkronizasyon ayarları güncellendi");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Form açılırken hata oluştu!\n\nHata: {ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Senkronizasyon ayarları formu açılamadı", ex);
            }
        }

        /// <summary>
        /// Test Sayfalarını Gösterme Menü Öğesi
        /// Pos312Test ve ERP Test öğelerini gösterir/gizler
        /// </summary>
        private void testSayfalariniGosterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick flips Checked before Click fires, so Checked already holds the state
            // the user just chose.
            bool show = testSayfalariniGosterToolStripMenuItem.Checked;
            ApplyTestPagesVisibility(show);

            // Registry'ye kaydet
            SaveShowTestPagesToRegistry(show);

            Logger.Info($"Test sayfaları {(show ? "gösterildi" : "gizlendi")}");
        }

        /// <summary>
        /// Test sayfalarının görünürlüğünü uygular
        /// </summary>
        private void ApplyTestPagesVisibility(bool show)
        {
            // Tabs are hidden by removing them from TabPages. The Contains checks make repeated
            // calls with the same value harmless, so no duplicate pages appear. Re-added pages go
            // to the end of the tab strip, after Home and Aktarım.
            if (show)
            {
                // Test sayfalarını göster
                if (!tabControl.TabPages.Contains(tabPagePos312Test))
                {
                    tabControl.TabPages.Add(tabPagePos312Test);
                }
                if (!tabControl.TabPages.Contains(tabPageMikroERPTest))
                {
                    tabControl.TabPages.Add(tabPageMikroERPTest);
                }
            }
            else
            {
                // Test sayfalarını gizle
                if (tabControl.TabPages.Contains(tabPagePos312Test))
                {
                    tabControl.TabPages.Remove(tabPagePos312Test);
                }
                if (tabControl.TabPages.Contains(tabPageMikroERPTest))
                {
                    tabControl.TabPages.Remove(tabPageMikroERPTest);
                }
            }
        }

        /// <summary>
        /// Log dosyasını aç menü öğesi
        /// </summary>
        private void logDosyasiniAcToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenLogFolder();
        }

        /// <summary>
        /// Hakkında menü öğesi
        /// </summary>
        private void hakkindaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowAboutDialog();
        }

        #endregion

        #region NotifyIcon Events

        /// <summary>
        /// NotifyIcon çift tıklandığında ana formu aç
        /// </summary>
        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            ShowMainForm();
        }

        /// <summary>
        /// Context Menu: Göster
        /// </summary>
        private void trayGosterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowMainForm();
        }

        /// <summary>
        /// Context Menu: Manuel Senkronizasyon
        /// </summary>
        private void trayManuelSenkronizasyonToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManualSync();
        }

        /// <summary>
        /// Context Menu: Ayarlar
        /// </summary>
        private void trayAyarlarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The window is brought up first, so the modal wizard opens over a visible main form
            // when it is started from the tray menu.
            ShowMainForm();
            OpenSettingsWizard();
        }

        /// <summary>
        /// Context Menu: Logları Göster
        /// </summary>
        private void trayLoglarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenLogFolder();
        }

        /// <summary>
        /// Context Menu: Çıkış
        /// </summary>
        private void trayCikisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExitApplication();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Ana pencereyi gösterir
        /// </summary>
        private void ShowMainForm()
        {
            // Show makes a hidden window visible, Normal restores a minimized or maximized one,
            // and Activate brings it to the front.
            this.Show();

            this.WindowState = FormWindowState.Normal;
            this.Activate();

            Logger.Info("Ana form gösterildi.");
        }

        /// <summary>
        /// Ayarlar sihirbazını açar
        /// </summary>
        private void OpenSettingsWizard()
        {
            try
            {
                Logger.Info("Bağlantı ayarları formu açılıyor...");

                // Yeni FrmInitialSetup kullan (daha kapsamlı wizard)
                using (var form = new Forms.FrmInitialSetup())
                {
                    // The status text changes only when the wizard returns OK. Cancelling leaves
                    // the status label as it was.
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        toolStripStatusLabel.Text = "Hazır - Yapılandırma tamamlanmış";
                        Logger.Info("Bağlantı ayarları güncellendi");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Ayarlar formu açılırken hata oluştu!\n\nHata: {ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Bağlantı ayarları formu açılırken hata oluştu", ex);
            }
        }

        /// <summary>
        /// Log klasörünü açar
        /// </summary>
        private void OpenLogFolder()
        {
            try
            {
                Logger.Info("Log klasörü açılıyor...");
                Logger.OpenLogFolder();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Log klasörü açılırken hata oluştu!\n\nHata: {ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Error("Log klasörü açılırken hata oluştu", ex);
            }
        }

        /// <summary>
        /// Hakkında dialog'unu gösterir
        /// </summary>
        private void ShowAboutDialog()
        {
            string aboutMessage =
               "Syrorix Entegrasyon Sistemi\r\n" +
                "Versiyon: 1.0.0\r\n\r\n" +
                "Syveza REST API ve Mikro ERP arasında \r\n" +
                "çift yönlü veri senkronizasyonu sağlar.\r\n\r\n" +
                "© 2026 privoNia";

            MessageBox.Show(aboutMessage, "Hakkında - Syrorix",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            Logger.Info("Hakkında penceresi gösterildi.");
        }

        /// <summary>
        /// Manuel senkronizasyon başlatır
        /// </summary>
        private void ManualSync()
        {
            MessageBox.Show("Manuel senkronizasyon özelliği yakında eklenecek!", "Bilgi",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            Logger.Info("Manuel senkronizasyon istendi (henüz mevcut değil).");
        }

        /// <summary>
        /// Set to true only after ExitApplication's confirmation. FrmMain_FormClosing reads it to
        /// let that one close through without asking again.
        /// </summary>
        bool _allowClose = false;

        /// <summary>
        /// Uygulamadan çıkış yapar
        /// </summary>
        private void ExitApplication()
        {
            // Confirmation comes first, and answering No changes nothing. On Yes, the flag is set
            // before Application.Exit, so the closing handler does not prompt a second time.
            if (MessageBox.Show("Programdan çıkmak istediğinize emin misiniz?",
                "Çıkış", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                == DialogResult.Yes)
            {
                Logger.Info("Kullanıcı programdan çıkış yaptı.");

                _allowClose = true;
                Application.Exit();
            }
        }

        /// <summary>
        /// ToolStripStatusLabel'da mesaj gösterir
        /// </summary>
        public void UpdateStatus(string message)
        {
            // Public and callable from any thread: off the UI thread it calls itself again through
            // Invoke and waits until the label is set.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string>(UpdateStatus), message);
            }
            else
                toolStripStatusLabel.Text = message;
        }

        #endregion

        #region Syveza Satış Aktarım Events

        /// <summary>
        /// Satış aktarımını başlat
        /// </summary>
        private async void btnSyncSales_Click(object sender, EventArgs e)
        {
            // Config kontrolü
            if (!ConfigManager.IsConfigured())
            {
                // As in the stock path, a missing configuration writes only to the console and the
                // log.
                AppendDebug("✗ HATA: Yapılandırma tamamlanmamış!");
                Logger.Warning("Satış sync başlatılamadı - Config eksik");
                return;
            }

            if (BaskaAktarimSuruyor())
                return;

            // CancellationTokenSource oluştur
            _syncCancellationTokenSource = new System.Threading.CancellationTokenSource();
            var cancellationToken = _syncCancellationTokenSource.Token;

            // Disables only its own button. BaskaAktarimSuruyor turns away the other transfers
            // while this run holds the source.
            btnSyncSales.Enabled = false;
            btnStopSync.Enabled = true;
            lblSyncInfo.Text = "";

            try
            {
                // DateTimePicker'dan seçilen tarihi al (kullanıcının seçtiği gün)
                DateTime selectedDate = dateTimePicker1.Value.Date;

                // Date drops the picker's time part, so a value of yesterday at 14:05 becomes
                // yesterday at 00:00 before it is logged or passed on.
                AppendDebug($"🛒 SATIŞ AKTARIMI BAŞLATILIYOR ({selectedDate:dd.MM.yyyy})...");

                // Progress bar'ları sıfırla
                ResetProgressBars();

                // The chosen day goes to the service along with the same console, label and
                // progress callbacks the other transfers use.
                var syncService = new SalesSyncService(
                    ConfigManager.Current,
                    AppendDebug,
                    (msg) => lblSyncInfo.Text = msg,
                    this,
                    selectedDate, // Seçilen tarihi geçir
                    UpdateMainProgressBar,
                    UpdateDetailProgressBar
                );
                var result = await syncService.SyncAsync(cancellationToken);

                // Progress bar'ları sıfırla
                ResetProgressBars();

                // Results go only to the console and the log. No message box appears for sales,
                // whether the run completed, was stopped or failed.
                AppendDebug($"");
                AppendDebug($"📊 SATIŞ AKTARIM ÖZETİ:");
                AppendDebug($"  Tarih: {selectedDate:dd.MM.yyyy}");
                AppendDebug($"  Toplam: {result.TotalProcessed}");
                AppendDebug($"  Başarılı: {result.SuccessCount}");
                AppendDebug($"  Hata: {result.ErrorCount}");
                AppendDebug($"  Süre: {result.Duration.TotalSeconds:F2} saniye");
                AppendDebug($"");

                Logger.Info($"Satış aktarımı tamamlandı ({selectedDate:dd.MM.yyyy}) - Toplam:{result.TotalProcessed} Başarı:{result.SuccessCount} Hata:{result.ErrorCount}");
            }
            catch (Exception ex)
            {
                // Unlike the customer and stock paths, failures here are not written into the Sync
                // status fields of the configuration.
                AppendDebug($"✗ KRİTİK HATA: {ex.Message}");
                Logger.Error("Satış aktarım hatası", ex);
            }
            finally
            {
                btnSyncSales.Enabled = true;
                btnStopSync.Enabled = false;

                if (lblSyncInfo != null)
                {
                    this.Invoke(new Action(() =>
                    {
                        lblSyncInfo.Text = "";
                    }));
                }

                _syncCancellationTokenSource?.Dispose();
                // Releases the run lock, as in the other two transfer paths.
                _syncCancellationTokenSource = null;
            }
        }


        #endregion

        /// <summary>
        /// Wired in InitializeComponent, so it runs before FrmMain_Load. It removes txtDebug's
        /// designer text before the welcome lines are appended.
        /// </summary>
        private void FrmMain_Load_1(object sender, EventArgs e)
        {
            txtDebug.Clear();
        }

        private void mnuUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Loglama
                Logger.Info("Güncelleme başlatılıyor...");
                AppendDebug("🔄 Güncelleme başlatılıyor...");

                // Kullanıcıya bilgi mesajı göster
                DialogResult result = MessageBox.Show(
                    "Syrorix güncellemesi indirilecektir.\n\n" +
                    "• Program kapatılacak\n" +
                    "• Güncelleme dosyası indirilecek\n" +
                    "• Dosyalar güncellenecek\n" +
                    "• Program yeniden başlatılacak\n\n" +
                    "Devam etmek istiyor musunuz?",
                    "Güncelleme",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question
                );

                // Only an explicit Yes continues. Any other answer logs the cancellation and
                // returns before UpdateHelper is called.
                if (result != DialogResult.Yes)
                {
                    AppendDebug("✗ Güncelleme iptal edildi");
                    Logger.Info("Kullanıcı güncellemeyi iptal etti");
                    return;
                }


                AppendDebug("✓ Güncelleme onaylandı");
                AppendDebug("📥 Güncelleme dosyası indiriliyor...");
                UpdateStatus("Güncelleme indiriliyor...");

                // Güncelleme işlemini başlat
                Helpers.UpdateHelper.GuncellemeBaslat();
            }
            catch (Exception ex)
            {
                // Exceptions thrown while starting the update end here. They are written to the
                // console and the log and shown in a box, and the program keeps running.
                AppendDebug($"✗ Güncelleme hatası: {ex.Message}");
                Logger.Error("Güncelleme başlatma hatası", ex);

                MessageBox.Show(
                    $"Güncelleme başlatılırken hata oluştu!\n\n{ex.Message}",
                    "Hata",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
        }

        #region Syveza AddTransfer

        private void lblSalesTransferMethod_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// AddTransfer API çağrısı yapar: Pos312StoreId'leri kullanır
        /// </summary>
        private async Task CallAddTransferAsync(List<StoreMapping> activeStores)
        {
            // This method reports its own success and failure and shows its own boxes, so the
            // caller's catch only sees errors raised before the call. The store list is reduced to
            // Pos312StoreId values in mapping order. The other AddTransferAsync arguments are
            // fixed literals.
            try
            {
                AppendDebug("📡 Syveza AddTransfer API cagriliyor...");
                UpdateStatus("AddTransfer gonderiliyor...");

                // Store IDs listesi: sadece Pos312StoreId'leri al
                var storeIds = activeStores.Select(s => s.Pos312StoreId).ToList();

                using (var apiClient = new Services.Pos312ApiClient(ConfigManager.Current.Syveza))
                {
                    // API isteği gönder
                    var response = await apiClient.AddTransferAsync(storeIds, 2, false, false, false);

                    if (response.Success)
                    {
                        AppendDebug($"✓ AddTransfer basarili- {storeIds.Count} magazaya guncelleme gonderildi");
                        Logger.Info($"AddTransfer basarili- Store IDs: {string.Join(", ", storeIds)}");

                        MessageBox.Show(
                            $"Guncelleme basariyla gonderildi!\n\n" +
                            $"Toplam {storeIds.Count} magaza guncellenecek.\n\n" +
                            $"magazalar: {string.Join(", ", activeStores.Select(s => s.StoreName))}",
                            "Basarili",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);

                        UpdateStatus("AddTransfer tamamlandi");
                    }
                    else
                    {
                        AppendDebug($"✗ AddTransfer hatasi: {response.Message}");
                        // Logger.Error receives null because an API-level failure has no exception
                        // object, only response.Message.
                        Logger.Error($"AddTransfer hatasi: {response.Message}", null);

                        MessageBox.Show(
                            $"Guncelleme gonderilemedi!\n\n" +
                            $"Hata: {response.Message}",
                            "Hata",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);

                        UpdateStatus("AddTransfer basarisiz");
                    }
                }
            }
            catch (Exception ex)
            {
                AppendDebug($"✗ KRITIK HATA: {ex.Message}");
                Logger.Error("AddTransfer API hatasi", ex);

                MessageBox.Show(
                    $"API sirasinda hata olustu!\n\n{ex.Message}",
                    "Hata",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                UpdateStatus("AddTransfer hatasi");
            }
        }

        /// <summary>
        /// Syveza AddTransfer butonu tıklama olayı
        /// Eşitleme Parametreleri'nden mağazaları alır, onay sorar ve AddTransfer API'sini çağırır
        /// </summary>
        private async void btnPos312StoreAddTransfer_Click(object sender, EventArgs e)
        {
            // Checks run in order: configuration, then at least one active store mapping, then
            // user confirmation. Any failed check returns before a request is sent.
            try
            {
                // Konfigürasyon var mı kontrol et
                if (!ConfigManager.IsConfigured())
                {
                    MessageBox.Show(
                        "Lütfen önce bağlantı ayarlarını yapılandırın!",
                        "Uyarı",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // StoreToDepo haritalarından aktif mağazaları al
                var activeStores = ConfigManager.Current.Mapping.StoreToDepo
                    .Where(s => s.Aktif)
                    .ToList();

                // Example: with three mappings of which two have Aktif set, activeStores holds
                // those two in their original order. Zero active mappings stops here with a
                // warning.
                if (activeStores.Count == 0)
                {
                    MessageBox.Show(
                        "Aktif mağaza bulunamadı!\n\n" +
                        "Lütfen Eşitleme Parametreleri'nden en az bir mağaza aktif edin.",
                        "Uyarı",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    Logger.Warning("AddTransfer: Aktif mağaza bulunamadı");
                    return;
                }

                // Mağaza listesini string olarak hazırla (mesaj kutusunda gösterilecek)
                string storeList = string.Join("\n",
                    activeStores.Select(s => $"  • {s.StoreName} (ID: {s.Pos312StoreId})"));

                // Kullanıcıya onay sor
                DialogResult result = MessageBox.Show(
                    $"Aşağıdaki mağazalara güncellemeler gönderilecek:\n\n" +
                    $"{storeList}\n\n" +
                    $"Toplam {activeStores.Count} mağaza\n\n" +
                    $"Onaylıyor musunuz?",
                    "Syveza AddTransfer Onayı",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                // Onaylanırsa API'yi çağır
                if (result == DialogResult.Yes)
                {
                    // The same activeStores list shown in the confirmation is sent, so the stores
                    // that receive the transfer are exactly the ones the user approved.
                    Logger.Info($"AddTransfer onaylandı - {activeStores.Count} mağaza");
                    AppendDebug($"✓ AddTransfer onaylandı - {activeStores.Count} mağaza");

                    await CallAddTransferAsync(activeStores);
                }
                else
                {
                    Logger.Info("AddTransfer iptal edildi");
                    AppendDebug("✗ AddTransfer iptal edildi");
                }
            }
            catch (Exception ex)
            {
                // Catches errors from reading the configuration and the mappings.
                // CallAddTransferAsync reports its own failures.
                MessageBox.Show(
                    $"Hata oluştu!\n\n{ex.Message}",
                    "Hata",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                Logger.Error("AddTransfer butonu hatası", ex);
            }
        }

        #endregion

        /// <summary>
        /// Aktarım Özeti formunu açar
        /// DateTimePicker'da seçilen tarihi form'a gönderir
        /// </summary>
        private void btnAktarimOzeti_Click(object sender, EventArgs e)
        {
            // The summary form is opened non-modally and without a using block. The main window
            // stays usable, and several summaries for different dates can be open at the same
            // time.
            try
            {
                // Konfigürasyon kontrolü
                if (!ConfigManager.IsConfigured())
                {
                    MessageBox.Show(
                        "Lütfen önce bağlantı ayarlarını yapılandırın!",
                        "Uyarı",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // DateTimePicker'dan seçili tarihi al
                DateTime selectedDate = dateTimePicker1.Value.Date;

                // Aktarım özeti formunu aç ve seçili tarihi gönder
                var frmTransferSummary = new Forms.FrmTransferSummary(
                    ConfigManager.Current.MikroERP,
                    selectedDate);

                // Show returns at once. Each summary form gets its own copy of the chosen date, so
                // later picker changes do not affect forms that are already open.
                frmTransferSummary.Show();

                Logger.Info($"Aktarım özetleri formu açıldı: {selectedDate:yyyy-MM-dd}");
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    $"Aktarım özetleri formu açılırken hata oluştu!\n\n{ex.Message}",
                    "Hata",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                Logger.Error("Aktarım özetleri formu hatası", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components disposes notifyIcon and trayContextMenu, which were created with it.
            // base.Dispose then disposes the child controls through the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: the menus, a status strip holding the console settings, tabs for
        /// Home, Aktarım and the two test pages, and a two-column table with txtDebug on the left
        /// and txtLogger on the right. Layout stays suspended while children are added. The Load,
        /// FormClosing and Resize handlers are attached here, before the constructor adds
        /// FrmMain_Load. The order of the font and style combo items defines the indexes read
        /// elsewhere.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.dosyaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cikisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ayarlarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ilkKurulumSihirbaziToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.esitlemeparametreleriToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.senkronizasyonAyarlariToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.testSayfalariniGosterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.yardimToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logDosyasiniAcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hakkindaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.btnClearDebugStatus = new System.Windows.Forms.ToolStripButton();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripProgressBar2 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusSpring = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblFontSizeStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.cmbFontSizeStatus = new System.Windows.Forms.ToolStripComboBox();
            this.cmbTerminalStyleStatus = new System.Windows.Forms.ToolStripComboBox();
            this.lblTerminalStyleStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelTest = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageHome = new System.Windows.Forms.TabPage();
            this.tabPageTransfer = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnAktarimOzeti = new System.Windows.Forms.Button();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.btnSyncSales = new System.Windows.Forms.Button();
            this.lblSalesTransferMethod = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnPos312StoreAddTransfer = new System.Windows.Forms.Button();
            this.btnSyncCustomers = new System.Windows.Forms.Button();
            this.btnSyncStocks = new System.Windows.Forms.Button();
            this.lblSyncInfo = new System.Windows.Forms.Label();
            this.btnStopSync = new System.Windows.Forms.Button();
            this.tabPagePos312Test = new System.Windows.Forms.TabPage();
            this.groupBoxSyveza = new System.Windows.Forms.GroupBox();
            this.lblStockCode = new System.Windows.Forms.Label();
            this.txtStockCode = new System.Windows.Forms.TextBox();
            this.btnTestGetStock = new System.Windows.Forms.Button();
            this.btnTestGetStocks = new System.Windows.Forms.Button();
            this.btnTestGetDepartments = new System.Windows.Forms.Button();
            this.btnTestLogin = new System.Windows.Forms.Button();
            this.tabPageMikroERPTest = new System.Windows.Forms.TabPage();
            this.groupBoxMikroERP = new System.Windows.Forms.GroupBox();
            this.lblSelectedBanka = new System.Windows.Forms.Label();
            this.btnSelectBanka = new System.Windows.Forms.Button();
            this.lblSelectedKasa = new System.Windows.Forms.Label();
            this.btnSelectKasaOdemeSozu = new System.Windows.Forms.Button();
            this.btnSelectKasaSenet = new System.Windows.Forms.Button();
            this.btnSelectKasaCek = new System.Windows.Forms.Button();
            this.btnSelectKasaNakit = new System.Windows.Forms.Button();
            this.lblSelectedCari = new System.Windows.Forms.Label();
            this.btnSelectCari = new System.Windows.Forms.Button();
            this.btnTestMikroConnection = new System.Windows.Forms.Button();
            this.btnTestMikroGetStocks = new System.Windows.Forms.Button();
            this.btnTestMikroGetCustomers = new System.Windows.Forms.Button();
            this.txtDebug = new System.Windows.Forms.TextBox();
            this.trayContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.trayGosterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.trayBaslatDurdurToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trayManuelSenkronizasyonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.trayAyarlarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trayLoglarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.trayCikisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dashboardPanel = new Syrorix.Controls.DashboardPanel();
            this.txtLogger = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelTest.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageHome.SuspendLayout();
            this.tabPageTransfer.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPagePos312Test.SuspendLayout();
            this.groupBoxSyveza.SuspendLayout();
            this.tabPageMikroERPTest.SuspendLayout();
            this.groupBoxMikroERP.SuspendLayout();
            this.trayContextMenu.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dosyaToolStripMenuItem,
            this.ayarlarToolStripMenuItem,
            this.yardimToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1184, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "menuStrip1";
            // 
            // dosyaToolStripMenuItem
            // 
            this.dosyaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cikisToolStripMenuItem});
            this.dosyaToolStripMenuItem.Name = "dosyaToolStripMenuItem";
            this.dosyaToolStripMenuItem.Size = new System.Drawing.Size(51, 20);
            this.dosyaToolStripMenuItem.Text = "&Dosya";
            // 
            // cikisToolStripMenuItem
            // 
            this.cikisToolStripMenuItem.Name = "cikisToolStripMenuItem";
            this.cikisToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
            this.cikisToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.cikisToolStripMenuItem.Text = "Çı&kış";
            this.cikisToolStripMenuItem.Click += new System.EventHandler(this.cikisToolStripMenuItem_Click);
            // 
            // ayarlarToolStripMenuItem
            // 
            this.ayarlarToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ilkKurulumSihirbaziToolStripMenuItem,
            this.esitlemeparametreleriToolStripMenuItem,
            this.senkronizasyonAyarlariToolStripMenuItem,
            this.toolStripSeparator4,
            this.testSayfalariniGosterToolStripMenuItem});
            this.ayarlarToolStripMenuItem.Name = "ayarlarToolStripMenuItem";
            this.ayarlarToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.ayarlarToolStripMenuItem.Text = "&Ayarlar";
            // 
            // ilkKurulumSihirbaziToolStripMenuItem
            // 
            this.ilkKurulumSihirbaziToolStripMenuItem.Name = "ilkKurulumSihirbaziToolStripMenuItem";
            this.ilkKurulumSihirbaziToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.ilkKurulumSihirbaziToolStripMenuItem.Text = "Bağlantı Ayarları...";
            this.ilkKurulumSihirbaziToolStripMenuItem.Click += new System.EventHandler(this.ilkKurulumSihirbaziToolStripMenuItem_Click);
            // 
            // esitlemeparametreleriToolStripMenuItem
            // 
            this.esitlemeparametreleriToolStripMenuItem.Name = "esitlemeparametreleriToolStripMenuItem";
            this.esitlemeparametreleriToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.esitlemeparametreleriToolStripMenuItem.Text = "Eşitleme Parametreleri...";
            this.esitlemeparametreleriToolStripMenuItem.Click += new System.EventHandler(this.esitlemeparametreleriToolStripMenuItem_Click);
            // 
            // senkronizasyonAyarlariToolStripMenuItem
            // 
            this.senkronizasyonAyarlariToolStripMenuItem.Name = "senkronizasyonAyarlariToolStripMenuItem";
            this.senkronizasyonAyarlariToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.senkronizasyonAyarlariToolStripMenuItem.Text = "Senkronizasyon Ayarları...";
            this.senkronizasyonAyarlariToolStripMenuItem.Click += new System.EventHandler(this.senkronizasyonAyarlariToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(216, 6);
            // 
            // testSayfalariniGosterToolStripMenuItem
            // 
            this.testSayfalariniGosterToolStripMenuItem.CheckOnClick = true;
            this.testSayfalariniGosterToolStripMenuItem.Name = "testSayfalariniGosterToolStripMenuItem";
            this.testSayfalariniGosterToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.testSayfalariniGosterToolStripMenuItem.Text = "Test Sayfalarını Gizle/Göster";
            this.testSayfalariniGosterToolStripMenuItem.Click += new System.EventHandler(this.testSayfalariniGosterToolStripMenuItem_Click);
            // 
            // yardimToolStripMenuItem
            // 
            this.yardimToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.logDosyasiniAcToolStripMenuItem,
            this.hakkindaToolStripMenuItem,
            this.toolStripMenuItem1,
            this.mnuUpdate});
            this.yardimToolStripMenuItem.Name = "yardimToolStripMenuItem";
            this.yardimToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.yardimToolStripMenuItem.Text = "&Yardım";
            // 
            // logDosyasiniAcToolStripMenuItem
            // 
            this.logDosyasiniAcToolStripMenuItem.Name = "logDosyasiniAcToolStripMenuItem";
            this.logDosyasiniAcToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.logDosyasiniAcToolStripMenuItem.Text = "Log Dosyasını Aç...";
            this.logDosyasiniAcToolStripMenuItem.Click += new System.EventHandler(this.logDosyasiniAcToolStripMenuItem_Click);
            // 
            // hakkindaToolStripMenuItem
            // 
            this.hakkindaToolStripMenuItem.Name = "hakkindaToolStripMenuItem";
            this.hakkindaToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.hakkindaToolStripMenuItem.Text = "Hakkında...";
            this.hakkindaToolStripMenuItem.Click += new System.EventHandler(this.hakkindaToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(170, 6);
            // 
            // mnuUpdate
            // 
            this.mnuUpdate.Name = "mnuUpdate";
            this.mnuUpdate.Size = new System.Drawing.Size(173, 22);
            this.mnuUpdate.Text = "GÜNCELLE";
            this.mnuUpdate.Click += new System.EventHandler(this.mnuUpdate_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnClearDebugStatus,
            this.toolStripStatusLabel,
            this.toolStripProgressBar1,
            this.toolStripProgressBar2,
            this.toolStripStatusSpring,
            this.lblFontSizeStatus,
            this.cmbFontSizeStatus,
            this.cmbTerminalStyleStatus,
            this.lblTerminalStyleStatus});
            this.statusStrip.Location = new System.Drawing.Point(0, 517);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1184, 23);
            this.statusStrip.TabIndex = 1;
            this.statusStrip.Text = "statusStrip1";
            // 
            // btnClearDebugStatus
            // 
            this.btnClearDebugStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnClearDebugStatus.Name = "btnClearDebugStatus";
            this.btnClearDebugStatus.Size = new System.Drawing.Size(51, 21);
            this.btnClearDebugStatus.Text = "Temizle";
            this.btnClearDebugStatus.Click += new System.EventHandler(this.btnClearDebugStatus_Click);
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(34, 18);
            this.toolStripStatusLabel.Text = "Hazır";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(150, 17);
            this.toolStripProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.toolStripProgressBar1.Visible = false;
            // 
            // toolStripProgressBar2
            // 
            this.toolStripProgressBar2.Name = "toolStripProgressBar2";
            this.toolStripProgressBar2.Size = new System.Drawing.Size(150, 17);
            this.toolStripProgressBar2.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.toolStripProgressBar2.Visible = false;
            // 
            // toolStripStatusSpring
            // 
            this.toolStripStatusSpring.Name = "toolStripStatusSpring";
            this.toolStripStatusSpring.Size = new System.Drawing.Size(637, 18);
            this.toolStripStatusSpring.Spring = true;
            // 
            // lblFontSizeStatus
            // 
            this.lblFontSizeStatus.Name = "lblFontSizeStatus";
            this.lblFontSizeStatus.Size = new System.Drawing.Size(94, 18);
            this.lblFontSizeStatus.Text = "Yazı Tipi Boyutu:";
            // 
            // cmbFontSizeStatus
            // 
            this.cmbFontSizeStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFontSizeStatus.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26"});
            this.cmbFontSizeStatus.Name = "cmbFontSizeStatus";
            this.cmbFontSizeStatus.Size = new System.Drawing.Size(121, 23);
            this.cmbFontSizeStatus.SelectedIndexChanged += new System.EventHandler(this.cmbFontSizeStatus_SelectedIndexChanged);
            // 
            // cmbTerminalStyleStatus
            // 
            this.cmbTerminalStyleStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTerminalStyleStatus.Items.AddRange(new object[] {
            "Green Phosphor",
            "Amber Monitor",
            "IBM DOS",
            "Apple II",
            "Commodore 64",
            "White on Black"});
            this.cmbTerminalStyleStatus.Name = "cmbTerminalStyleStatus";
            this.cmbTerminalStyleStatus.Size = new System.Drawing.Size(150, 23);
            this.cmbTerminalStyleStatus.SelectedIndexChanged += new System.EventHandler(this.cmbTerminalStyleStatus_SelectedIndexChanged);
            // 
            // lblTerminalStyleStatus
            // 
            this.lblTerminalStyleStatus.Name = "lblTerminalStyleStatus";
            this.lblTerminalStyleStatus.Size = new System.Drawing.Size(78, 18);
            this.lblTerminalStyleStatus.Text = "Terminal Stili:";
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.panelTest);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 24);
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new System.Windows.Forms.Padding(10);
            this.panelTop.Size = new System.Drawing.Size(1184, 254);
            this.panelTop.TabIndex = 2;
            // 
            // panelTest
            // 
            this.panelTest.Controls.Add(this.tabControl);
            this.panelTest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTest.Location = new System.Drawing.Point(10, 10);
            this.panelTest.Name = "panelTest";
            this.panelTest.Size = new System.Drawing.Size(1164, 234);
            this.panelTest.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageHome);
            this.tabControl.Controls.Add(this.tabPageTransfer);
            this.tabControl.Controls.Add(this.tabPagePos312Test);
            this.tabControl.Controls.Add(this.tabPageMikroERPTest);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(1164, 234);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageHome
            // 
            this.tabPageHome.Controls.Add(this.dashboardPanel);
            this.tabPageHome.Location = new System.Drawing.Point(4, 23);
            this.tabPageHome.Name = "tabPageHome";
            this.tabPageHome.Padding = new System.Windows.Forms.Padding(10);
            this.tabPageHome.Size = new System.Drawing.Size(1156, 207);
            this.tabPageHome.TabIndex = 0;
            this.tabPageHome.Text = "🏠 Ana Sayfa";
            this.tabPageHome.UseVisualStyleBackColor = true;
            // 
            // tabPageTransfer
            // 
            this.tabPageTransfer.Controls.Add(this.groupBox2);
            this.tabPageTransfer.Controls.Add(this.lblSalesTransferMethod);
            this.tabPageTransfer.Controls.Add(this.groupBox1);
            this.tabPageTransfer.Controls.Add(this.lblSyncInfo);
            this.tabPageTransfer.Controls.Add(this.btnStopSync);
            this.tabPageTransfer.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.tabPageTransfer.Location = new System.Drawing.Point(4, 23);
            this.tabPageTransfer.Name = "tabPageTransfer";
            this.tabPageTransfer.Padding = new System.Windows.Forms.Padding(10);
            this.tabPageTransfer.Size = new System.Drawing.Size(1156, 207);
            this.tabPageTransfer.TabIndex = 1;
            this.tabPageTransfer.Text = "🔄 Aktarım";
            this.tabPageTransfer.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnAktarimOzeti);
            this.groupBox2.Controls.Add(this.dateTimePicker1);
            this.groupBox2.Controls.Add(this.btnSyncSales);
            this.groupBox2.Location = new System.Drawing.Point(321, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(381, 158);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Syveza → MikroERP";
            // 
            // btnAktarimOzeti
            // 
            this.btnAktarimOzeti.Location = new System.Drawing.Point(182, 68);
            this.btnAktarimOzeti.Name = "btnAktarimOzeti";
            this.btnAktarimOzeti.Size = new System.Drawing.Size(177, 40);
            this.btnAktarimOzeti.TabIndex = 5;
            this.btnAktarimOzeti.Text = "📊 Aktarım Özeti";
            this.btnAktarimOzeti.UseVisualStyleBackColor = true;
            this.btnAktarimOzeti.Click += new System.EventHandler(this.btnAktarimOzeti_Click);
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.CustomFormat = "yyyy-MM-dd";
            this.dateTimePicker1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker1.Location = new System.Drawing.Point(11, 24);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(146, 23);
            this.dateTimePicker1.TabIndex = 2;
            // 
            // btnSyncSales
            // 
            this.btnSyncSales.Location = new System.Drawing.Point(11, 68);
            this.btnSyncSales.Name = "btnSyncSales";
            this.btnSyncSales.Size = new System.Drawing.Size(151, 40);
            this.btnSyncSales.TabIndex = 1;
            this.btnSyncSales.Text = "🛒 Satışları Çek";
            this.btnSyncSales.UseVisualStyleBackColor = true;
            this.btnSyncSales.Click += new System.EventHandler(this.btnSyncSales_Click);
            // 
            // lblSalesTransferMethod
            // 
            this.lblSalesTransferMethod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSalesTransferMethod.BackColor = System.Drawing.SystemColors.Info;
            this.lblSalesTransferMethod.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSalesTransferMethod.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.lblSalesTransferMethod.Location = new System.Drawing.Point(888, 137);
            this.lblSalesTransferMethod.Name = "lblSalesTransferMethod";
            this.lblSalesTransferMethod.Size = new System.Drawing.Size(255, 62);
            this.lblSalesTransferMethod.TabIndex = 3;
            this.lblSalesTransferMethod.Text = "Aktarim Yontemi:";
            this.lblSalesTransferMethod.Click += new System.EventHandler(this.lblSalesTransferMethod_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnPos312StoreAddTransfer);
            this.groupBox1.Controls.Add(this.btnSyncCustomers);
            this.groupBox1.Controls.Add(this.btnSyncStocks);
            this.groupBox1.Location = new System.Drawing.Point(8, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(294, 156);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "MikroERP → Syveza";
            // 
            // btnPos312StoreAddTransfer
            // 
            this.btnPos312StoreAddTransfer.Location = new System.Drawing.Point(6, 114);
            this.btnPos312StoreAddTransfer.Name = "btnPos312StoreAddTransfer";
            this.btnPos312StoreAddTransfer.Size = new System.Drawing.Size(246, 39);
            this.btnPos312StoreAddTransfer.TabIndex = 5;
            this.btnPos312StoreAddTransfer.Text = "⚡Güncellemeleri Mağazalara Gönder";
            this.btnPos312StoreAddTransfer.UseVisualStyleBackColor = true;
            this.btnPos312StoreAddTransfer.Click += new System.EventHandler(this.btnPos312StoreAddTransfer_Click);
            // 
            // btnSyncCustomers
            // 
            this.btnSyncCustomers.Location = new System.Drawing.Point(6, 22);
            this.btnSyncCustomers.Name = "btnSyncCustomers";
            this.btnSyncCustomers.Size = new System.Drawing.Size(246, 40);
            this.btnSyncCustomers.TabIndex = 0;
            this.btnSyncCustomers.Text = "📤 Cari Kartları Aktar";
            this.btnSyncCustomers.UseVisualStyleBackColor = true;
            this.btnSyncCustomers.Click += new System.EventHandler(this.btnSyncCustomers_Click);
            // 
            // btnSyncStocks
            // 
            this.btnSyncStocks.Location = new System.Drawing.Point(6, 68);
            this.btnSyncStocks.Name = "btnSyncStocks";
            this.btnSyncStocks.Size = new System.Drawing.Size(246, 40);
            this.btnSyncStocks.TabIndex = 4;
            this.btnSyncStocks.Text = "📦 Stok+Fiyat+Barkod Aktar";
            this.btnSyncStocks.UseVisualStyleBackColor = true;
            this.btnSyncStocks.Click += new System.EventHandler(this.btnSyncStocks_Click);
            // 
            // lblSyncInfo
            // 
            this.lblSyncInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSyncInfo.ForeColor = System.Drawing.Color.Gray;
            this.lblSyncInfo.Location = new System.Drawing.Point(8, 164);
            this.lblSyncInfo.Name = "lblSyncInfo";
            this.lblSyncInfo.Size = new System.Drawing.Size(694, 35);
            this.lblSyncInfo.TabIndex = 2;
            this.lblSyncInfo.Text = "Son senkronizasyon: Henüz yapılmadı";
            this.lblSyncInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnStopSync
            // 
            this.btnStopSync.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStopSync.Enabled = false;
            this.btnStopSync.Location = new System.Drawing.Point(1025, 8);
            this.btnStopSync.Name = "btnStopSync";
            this.btnStopSync.Size = new System.Drawing.Size(118, 64);
            this.btnStopSync.TabIndex = 1;
            this.btnStopSync.Text = "⏹ Durdur";
            this.btnStopSync.UseVisualStyleBackColor = true;
            this.btnStopSync.Click += new System.EventHandler(this.btnStopSync_Click);
            // 
            // tabPagePos312Test
            // 
            this.tabPagePos312Test.Controls.Add(this.groupBoxSyveza);
            this.tabPagePos312Test.Location = new System.Drawing.Point(4, 23);
            this.tabPagePos312Test.Name = "tabPagePos312Test";
            this.tabPagePos312Test.Padding = new System.Windows.Forms.Padding(10);
            this.tabPagePos312Test.Size = new System.Drawing.Size(1156, 207);
            this.tabPagePos312Test.TabIndex = 2;
            this.tabPagePos312Test.Text = "✨Syveza Test";
            this.tabPagePos312Test.UseVisualStyleBackColor = true;
            // 
            // groupBoxSyveza
            // 
            this.groupBoxSyveza.Controls.Add(this.lblStockCode);
            this.groupBoxSyveza.Controls.Add(this.txtStockCode);
            this.groupBoxSyveza.Controls.Add(this.btnTestGetStock);
            this.groupBoxSyveza.Controls.Add(this.btnTestGetStocks);
            this.groupBoxSyveza.Controls.Add(this.btnTestGetDepartments);
            this.groupBoxSyveza.Controls.Add(this.btnTestLogin);
            this.groupBoxSyveza.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxSyveza.Location = new System.Drawing.Point(10, 10);
            this.groupBoxSyveza.Name = "groupBoxSyveza";
            this.groupBoxSyveza.Size = new System.Drawing.Size(1136, 187);
            this.groupBoxSyveza.TabIndex = 0;
            this.groupBoxSyveza.TabStop = false;
            this.groupBoxSyveza.Text = "Syveza API Test";
            // 
            // lblStockCode
            // 
            this.lblStockCode.AutoSize = true;
            this.lblStockCode.Location = new System.Drawing.Point(493, 9);
            this.lblStockCode.Name = "lblStockCode";
            this.lblStockCode.Size = new System.Drawing.Size(68, 14);
            this.lblStockCode.TabIndex = 3;
            this.lblStockCode.Text = "Stok Kodu:";
            // 
            // txtStockCode
            // 
            this.txtStockCode.Location = new System.Drawing.Point(496, 25);
            this.txtStockCode.Name = "txtStockCode";
            this.txtStockCode.Size = new System.Drawing.Size(150, 22);
            this.txtStockCode.TabIndex = 4;
            this.txtStockCode.Text = "10013677";
            // 
            // btnTestGetStock
            // 
            this.btnTestGetStock.Location = new System.Drawing.Point(656, 23);
            this.btnTestGetStock.Name = "btnTestGetStock";
            this.btnTestGetStock.Size = new System.Drawing.Size(150, 25);
            this.btnTestGetStock.TabIndex = 5;
            this.btnTestGetStock.Text = "4. Get Stock by Code";
            this.btnTestGetStock.UseVisualStyleBackColor = true;
            this.btnTestGetStock.Click += new System.EventHandler(this.btnTestGetStock_Click);
            // 
            // btnTestGetStocks
            // 
            this.btnTestGetStocks.Location = new System.Drawing.Point(307, 19);
            this.btnTestGetStocks.Name = "btnTestGetStocks";
            this.btnTestGetStocks.Size = new System.Drawing.Size(150, 30);
            this.btnTestGetStocks.TabIndex = 2;
            this.btnTestGetStocks.Text = "3. Get Stocks (10)";
            this.btnTestGetStocks.UseVisualStyleBackColor = true;
            this.btnTestGetStocks.Click += new System.EventHandler(this.btnTestGetStocks_Click);
            // 
            // btnTestGetDepartments
            // 
            this.btnTestGetDepartments.Location = new System.Drawing.Point(134, 19);
            this.btnTestGetDepartments.Name = "btnTestGetDepartments";
            this.btnTestGetDepartments.Size = new System.Drawing.Size(150, 30);
            this.btnTestGetDepartments.TabIndex = 1;
            this.btnTestGetDepartments.Text = "2. Get Departments";
            this.btnTestGetDepartments.UseVisualStyleBackColor = true;
            this.btnTestGetDepartments.Click += new System.EventHandler(this.btnTestGetDepartments_Click);
            // 
            // btnTestLogin
            // 
            this.btnTestLogin.Location = new System.Drawing.Point(8, 19);
            this.btnTestLogin.Name = "btnTestLogin";
            this.btnTestLogin.Size = new System.Drawing.Size(120, 30);
            this.btnTestLogin.TabIndex = 0;
            this.btnTestLogin.Text = "1. Test Login";
            this.btnTestLogin.UseVisualStyleBackColor = true;
            this.btnTestLogin.Click += new System.EventHandler(this.btnTestLogin_Click);
            // 
            // tabPageMikroERPTest
            // 
            this.tabPageMikroERPTest.Controls.Add(this.groupBoxMikroERP);
            this.tabPageMikroERPTest.Location = new System.Drawing.Point(4, 23);
            this.tabPageMikroERPTest.Name = "tabPageMikroERPTest";
            this.tabPageMikroERPTest.Padding = new System.Windows.Forms.Padding(10);
            this.tabPageMikroERPTest.Size = new System.Drawing.Size(1028, 207);
            this.tabPageMikroERPTest.TabIndex = 3;
            this.tabPageMikroERPTest.Text = "✨MikroERP Test";
            this.tabPageMikroERPTest.UseVisualStyleBackColor = true;
            // 
            // groupBoxMikroERP
            // 
            this.groupBoxMikroERP.Controls.Add(this.lblSelectedBanka);
            this.groupBoxMikroERP.Controls.Add(this.btnSelectBanka);
            this.groupBoxMikroERP.Controls.Add(this.lblSelectedKasa);
            this.groupBoxMikroERP.Controls.Add(this.btnSelectKasaOdemeSozu);
            this.groupBoxMikroERP.Controls.Add(this.btnSelectKasaSenet);
            this.groupBoxMikroERP.Controls.Add(this.btnSelectKasaCek);
            this.groupBoxMikroERP.Controls.Add(this.btnSelectKasaNakit);
            this.groupBoxMikroERP.Controls.Add(this.lblSelectedCari);
            this.groupBoxMikroERP.Controls.Add(this.btnSelectCari);
            this.groupBoxMikroERP.Controls.Add(this.btnTestMikroConnection);
            this.groupBoxMikroERP.Controls.Add(this.btnTestMikroGetStocks);
            this.groupBoxMikroERP.Controls.Add(this.btnTestMikroGetCustomers);
            this.groupBoxMikroERP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMikroERP.Location = new System.Drawing.Point(10, 10);
            this.groupBoxMikroERP.Name = "groupBoxMikroERP";
            this.groupBoxMikroERP.Size = new System.Drawing.Size(1008, 187);
            this.groupBoxMikroERP.TabIndex = 0;
            this.groupBoxMikroERP.TabStop = false;
            this.groupBoxMikroERP.Text = "MikroERP SQL Test";
            // 
            // lblSelectedBanka
            // 
            this.lblSelectedBanka.AutoSize = true;
            this.lblSelectedBanka.Location = new System.Drawing.Point(653, 62);
            this.lblSelectedBanka.Name = "lblSelectedBanka";
            this.lblSelectedBanka.Size = new System.Drawing.Size(118, 14);
            this.lblSelectedBanka.TabIndex = 11;
            this.lblSelectedBanka.Text = "Seçilen Banka: (yok)";
            // 
            // btnSelectBanka
            // 
            this.btnSelectBanka.Location = new System.Drawing.Point(643, 19);
            this.btnSelectBanka.Name = "btnSelectBanka";
            this.btnSelectBanka.Size = new System.Drawing.Size(150, 30);
            this.btnSelectBanka.TabIndex = 10;
            this.btnSelectBanka.Text = "9. Banka Seç";
            this.btnSelectBanka.UseVisualStyleBackColor = true;
            this.btnSelectBanka.Click += new System.EventHandler(this.btnSelectBanka_Click);
            // 
            // lblSelectedKasa
            // 
            this.lblSelectedKasa.AutoSize = true;
            this.lblSelectedKasa.Location = new System.Drawing.Point(289, 107);
            this.lblSelectedKasa.Name = "lblSelectedKasa";
            this.lblSelectedKasa.Size = new System.Drawing.Size(110, 14);
            this.lblSelectedKasa.TabIndex = 9;
            this.lblSelectedKasa.Text = "Seçilen Kasa: (yok)";
            // 
            // btnSelectKasaOdemeSozu
            // 
            this.btnSelectKasaOdemeSozu.Location = new System.Drawing.Point(142, 98);
            this.btnSelectKasaOdemeSozu.Name = "btnSelectKasaOdemeSozu";
            this.btnSelectKasaOdemeSozu.Size = new System.Drawing.Size(130, 30);
            this.btnSelectKasaOdemeSozu.TabIndex = 8;
            this.btnSelectKasaOdemeSozu.Text = "8. Kasa Seç (Öd.Sözü)";
            this.btnSelectKasaOdemeSozu.UseVisualStyleBackColor = true;
            this.btnSelectKasaOdemeSozu.Click += new System.EventHandler(this.btnSelectKasaOdemeSozu_Click);
            // 
            // btnSelectKasaSenet
            // 
            this.btnSelectKasaSenet.Location = new System.Drawing.Point(16, 98);
            this.btnSelectKasaSenet.Name = "btnSelectKasaSenet";
            this.btnSelectKasaSenet.Size = new System.Drawing.Size(120, 30);
            this.btnSelectKasaSenet.TabIndex = 7;
            this.btnSelectKasaSenet.Text = "7. Kasa Seç (Senet)";
            this.btnSelectKasaSenet.UseVisualStyleBackColor = true;
            this.btnSelectKasaSenet.Click += new System.EventHandler(this.btnSelectKasaSenet_Click);
            // 
            // btnSelectKasaCek
            // 
            this.btnSelectKasaCek.Location = new System.Drawing.Point(142, 62);
            this.btnSelectKasaCek.Name = "btnSelectKasaCek";
            this.btnSelectKasaCek.Size = new System.Drawing.Size(120, 30);
            this.btnSelectKasaCek.TabIndex = 6;
            this.btnSelectKasaCek.Text = "6. Kasa Seç (Çek)";
            this.btnSelectKasaCek.UseVisualStyleBackColor = true;
            this.btnSelectKasaCek.Click += new System.EventHandler(this.btnSelectKasaCek_Click);
            // 
            // btnSelectKasaNakit
            // 
            this.btnSelectKasaNakit.Location = new System.Drawing.Point(16, 62);
            this.btnSelectKasaNakit.Name = "btnSelectKasaNakit";
            this.btnSelectKasaNakit.Size = new System.Drawing.Size(120, 30);
            this.btnSelectKasaNakit.TabIndex = 5;
            this.btnSelectKasaNakit.Text = "5. Kasa Seç (Nakit)";
            this.btnSelectKasaNakit.UseVisualStyleBackColor = true;
            this.btnSelectKasaNakit.Click += new System.EventHandler(this.btnSelectKasaNakit_Click);
            // 
            // lblSelectedCari
            // 
            this.lblSelectedCari.AutoSize = true;
            this.lblSelectedCari.Location = new System.Drawing.Point(484, 62);
            this.lblSelectedCari.Name = "lblSelectedCari";
            this.lblSelectedCari.Size = new System.Drawing.Size(105, 14);
            this.lblSelectedCari.TabIndex = 4;
            this.lblSelectedCari.Text = "Seçilen Cari: (yok)";
            // 
            // btnSelectCari
            // 
            this.btnSelectCari.Location = new System.Drawing.Point(487, 19);
            this.btnSelectCari.Name = "btnSelectCari";
            this.btnSelectCari.Size = new System.Drawing.Size(150, 30);
            this.btnSelectCari.TabIndex = 3;
            this.btnSelectCari.Text = "4. Cari Seç";
            this.btnSelectCari.UseVisualStyleBackColor = true;
            this.btnSelectCari.Click += new System.EventHandler(this.btnSelectCari_Click);
            // 
            // btnTestMikroConnection
            // 
            this.btnTestMikroConnection.Location = new System.Drawing.Point(16, 19);
            this.btnTestMikroConnection.Name = "btnTestMikroConnection";
            this.btnTestMikroConnection.Size = new System.Drawing.Size(150, 30);
            this.btnTestMikroConnection.TabIndex = 0;
            this.btnTestMikroConnection.Text = "1. Bağlantı Testi";
            this.btnTestMikroConnection.UseVisualStyleBackColor = true;
            this.btnTestMikroConnection.Click += new System.EventHandler(this.btnTestMikroConnection_Click);
            // 
            // btnTestMikroGetStocks
            // 
            this.btnTestMikroGetStocks.Location = new System.Drawing.Point(172, 19);
            this.btnTestMikroGetStocks.Name = "btnTestMikroGetStocks";
            this.btnTestMikroGetStocks.Size = new System.Drawing.Size(150, 30);
            this.btnTestMikroGetStocks.TabIndex = 1;
            this.btnTestMikroGetStocks.Text = "2. Stok Listesi (10)";
            this.btnTestMikroGetStocks.UseVisualStyleBackColor = true;
            this.btnTestMikroGetStocks.Click += new System.EventHandler(this.btnTestMikroGetStocks_Click);
            // 
            // btnTestMikroGetCustomers
            // 
            this.btnTestMikroGetCustomers.Location = new System.Drawing.Point(328, 19);
            this.btnTestMikroGetCustomers.Name = "btnTestMikroGetCustomers";
            this.btnTestMikroGetCustomers.Size = new System.Drawing.Size(150, 30);
            this.btnTestMikroGetCustomers.TabIndex = 2;
            this.btnTestMikroGetCustomers.Text = "3. Cari Listesi (10)";
            this.btnTestMikroGetCustomers.UseVisualStyleBackColor = true;
            this.btnTestMikroGetCustomers.Click += new System.EventHandler(this.btnTestMikroGetCustomers_Click);
            // 
            // txtDebug
            // 
            this.txtDebug.BackColor = System.Drawing.Color.Black;
            this.txtDebug.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDebug.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDebug.ForeColor = System.Drawing.Color.Lime;
            this.txtDebug.Location = new System.Drawing.Point(3, 3);
            this.txtDebug.Multiline = true;
            this.txtDebug.Name = "txtDebug";
            this.txtDebug.ReadOnly = true;
            this.txtDebug.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDebug.Size = new System.Drawing.Size(723, 233);
            this.txtDebug.TabIndex = 3;
            this.txtDebug.Text = "1234";
            this.txtDebug.WordWrap = false;
            // 
            // trayContextMenu
            // 
            this.trayContextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.trayContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.trayGosterToolStripMenuItem,
            this.toolStripSeparator1,
            this.trayBaslatDurdurToolStripMenuItem,
            this.trayManuelSenkronizasyonToolStripMenuItem,
            this.toolStripSeparator2,
            this.trayAyarlarToolStripMenuItem,
            this.trayLoglarToolStripMenuItem,
            this.toolStripSeparator3,
            this.trayCikisToolStripMenuItem});
            this.trayContextMenu.Name = "trayContextMenu";
            this.trayContextMenu.Size = new System.Drawing.Size(200, 154);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.trayContextMenu;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.notifyIcon.Text = "Syrorix";
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // trayGosterToolStripMenuItem
            // 
            this.trayGosterToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.trayGosterToolStripMenuItem.Name = "trayGosterToolStripMenuItem";
            this.trayGosterToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.trayGosterToolStripMenuItem.Text = "Göster";
            this.trayGosterToolStripMenuItem.Click += new System.EventHandler(this.trayGosterToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(196, 6);
            // 
            // trayBaslatDurdurToolStripMenuItem
            // 
            this.trayBaslatDurdurToolStripMenuItem.Name = "trayBaslatDurdurToolStripMenuItem";
            this.trayBaslatDurdurToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.trayBaslatDurdurToolStripMenuItem.Text = "Senkronizasyonu Başlat";
            // 
            // trayManuelSenkronizasyonToolStripMenuItem
            // 
            this.trayManuelSenkronizasyonToolStripMenuItem.Name = "trayManuelSenkronizasyonToolStripMenuItem";
            this.trayManuelSenkronizasyonToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.trayManuelSenkronizasyonToolStripMenuItem.Text = "Manuel Senkronizasyon";
            this.trayManuelSenkronizasyonToolStripMenuItem.Click += new System.EventHandler(this.trayManuelSenkronizasyonToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(196, 6);
            // 
            // trayAyarlarToolStripMenuItem
            // 
            this.trayAyarlarToolStripMenuItem.Name = "trayAyarlarToolStripMenuItem";
            this.trayAyarlarToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.trayAyarlarToolStripMenuItem.Text = "Ayarlar...";
            this.trayAyarlarToolStripMenuItem.Click += new System.EventHandler(this.trayAyarlarToolStripMenuItem_Click);
            // 
            // trayLoglarToolStripMenuItem
            // 
            this.trayLoglarToolStripMenuItem.Name = "trayLoglarToolStripMenuItem";
            this.trayLoglarToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.trayLoglarToolStripMenuItem.Text = "Logları Göster...";
            this.trayLoglarToolStripMenuItem.Click += new System.EventHandler(this.trayLoglarToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(196, 6);
            // 
            // trayCikisToolStripMenuItem
            // 
            this.trayCikisToolStripMenuItem.Name = "trayCikisToolStripMenuItem";
            this.trayCikisToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.trayCikisToolStripMenuItem.Text = "Çıkış";
            this.trayCikisToolStripMenuItem.Click += new System.EventHandler(this.trayCikisToolStripMenuItem_Click);
            // 
            // dashboardPanel
            // 
            this.dashboardPanel.BackColor = System.Drawing.Color.White;
            this.dashboardPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dashboardPanel.Location = new System.Drawing.Point(10, 10);
            this.dashboardPanel.Name = "dashboardPanel";
            this.dashboardPanel.Size = new System.Drawing.Size(1136, 187);
            this.dashboardPanel.TabIndex = 0;
            // 
            // txtLogger
            // 
            this.txtLogger.BackColor = System.Drawing.Color.Black;
            this.txtLogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLogger.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLogger.ForeColor = System.Drawing.Color.Lime;
            this.txtLogger.Location = new System.Drawing.Point(732, 3);
            this.txtLogger.Multiline = true;
            this.txtLogger.Name = "txtLogger";
            this.txtLogger.ReadOnly = true;
            this.txtLogger.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLogger.Size = new System.Drawing.Size(449, 233);
            this.txtLogger.TabIndex = 4;
            this.txtLogger.Text = "1234";
            this.txtLogger.WordWrap = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 61.57095F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 38.42905F));
            this.tableLayoutPanel1.Controls.Add(this.txtLogger, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtDebug, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 278);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1184, 239);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 540);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Syrorix :: Syveza";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.Load += new System.EventHandler(this.FrmMain_Load_1);
            this.Resize += new System.EventHandler(this.FrmMain_Resize);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelTest.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageHome.ResumeLayout(false);
            this.tabPageTransfer.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tabPagePos312Test.ResumeLayout(false);
            this.groupBoxSyveza.ResumeLayout(false);
            this.groupBoxSyveza.PerformLayout();
            this.tabPageMikroERPTest.ResumeLayout(false);
            this.groupBoxMikroERP.ResumeLayout(false);
            this.groupBoxMikroERP.PerformLayout();
            this.trayContextMenu.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
