/*
 * A four-step wizard (welcome, Syveza API, Mikro ERP SQL Server, finish) collects two sets of
 * connection settings, checks that each connection can be made, and saves them through
 * ConfigManager. The constructor builds the controls, then LoadExistingConfig copies the current
 * settings into the fields and switches to edit texts when setup has been done before. Navigation
 * is locked to one step at a time: btnNext_Click and btnPrevious_Click move the tab and the
 * _izinliSekme field together, and TabControl_Selecting cancels every other tab change. Leaving
 * the Syveza or Mikro step needs a passed test (or a stored IsConnected) and copies the fields
 * into _config. The last step calls CompleteSetup, which persists the settings and closes the form
 * with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;

namespace Syrorix.Forms
{
    public class FrmInitialSetup : System.Windows.Forms.Form
    {
        /// <summary>
        /// Settings object edited by the wizard; LoadExistingConfig fills it and the Save methods
        /// write the Syveza and MikroERP fields into it.
        /// </summary>
        private Syrorix.Models.Configuration.AppConfig _config;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblSubtitle;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabWelcome;
        private System.Windows.Forms.Label lblWelcome;
        private System.Windows.Forms.TabPage tabSyveza;
        private System.Windows.Forms.TabPage tabMikro;
        private System.Windows.Forms.TabPage tabComplete;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnPrevious;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblPos312Info;
        private System.Windows.Forms.TextBox txtPos312Url;
        private System.Windows.Forms.Label lblPos312Url;
        private System.Windows.Forms.TextBox txtPos312Username;
        private System.Windows.Forms.Label lblPos312Username;
        private System.Windows.Forms.TextBox txtPos312Password;
        private System.Windows.Forms.Label lblPos312Password;
        private System.Windows.Forms.TextBox txtPos312Timeout;
        private System.Windows.Forms.Label lblPos312Timeout;
        private System.Windows.Forms.Button btnTestSyveza;
        private System.Windows.Forms.Label lblMikroInfo;
        private System.Windows.Forms.TextBox txtMikroServer;
        private System.Windows.Forms.Label lblMikroServer;
        private System.Windows.Forms.TextBox txtMikroDatabase;
        private System.Windows.Forms.Label lblMikroDatabase;
        private System.Windows.Forms.ComboBox cmbMikroVersion;
        private System.Windows.Forms.Label lblMikroVersion;
        private System.Windows.Forms.CheckBox chkWindowsAuth;
        private System.Windows.Forms.NumericUpDown numMikroUserNo;
        private System.Windows.Forms.Label lblMikroUserNo;
        private System.Windows.Forms.TextBox txtMikroUsername;
        private System.Windows.Forms.Label lblMikroUsername;
        private System.Windows.Forms.TextBox txtMikroPassword;
        private System.Windows.Forms.Label lblMikroPassword;
        private System.Windows.Forms.Button btnTestMikro;
        private System.Windows.Forms.Label lblCompleteMessage;

        /// <summary>
        /// Set by a passed test in the Test handlers or by a stored IsConnected in
        /// LoadExistingConfig; btnNext_Click will not leave the matching step while the flag is
        /// false.
        /// </summary>
        private bool _pos312Tested = false;
        private bool _mikroTested = false;
        /// <summary>
        /// The single tab index TabControl_Selecting lets through. It starts at 0, so only the
        /// welcome tab can be shown until btnNext_Click raises it.
        /// </summary>
        private int _izinliSekme = 0; // İleri/Geri butonlarının açtığı sekme

        /// <summary>
        /// Designer container; Dispose disposes it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first because LoadExistingConfig writes into the controls
        /// it creates.
        /// </summary>
        public FrmInitialSetup()
        {
            InitializeComponent();
            LoadExistingConfig();

            tabControl.Selecting += TabControl_Selecting;
        }

        /// <summary>
        /// Falls back to fixed defaults for any missing part; any exception inside replaces _config
        /// with a new AppConfig and puts default URL, timeout and version into the controls.
        /// </summary>
        private void LoadExistingConfig()
        {
            try
            {
                Logger.Info("LoadExistingConfig başlatıldı.");

                // Mevcut config'i yükle
                _config = ConfigManager.Current;
                Logger.Info($"Config yüklendi - IsConfigured: {_config.IsConfigured}");

                // Eğer zaten konfigüre edilmişse, ayarları göster ve düzenleme moduna geç
                if (_config.IsConfigured)
                {
                    Logger.Info("Daha önce konfigüre edilmiş, düzenleme moduna geçiliyor.");
                    this.Text = "Syrorix Ayarları Düzenle";
                    lblTitle.Text = "Syrorix Ayarları";
                    lblSubtitle.Text = "Mevcut ayarlarınızı düzenleyebilirsiniz.";

                    // Hoş geldiniz mesajını değiştir
                    lblWelcome.Text = @"Syrorix Entegrasyon Sistemi Ayarları

Mevcut yapılandırmanızı düzenlemek için bu sihirbazı kullanabilirsiniz.

Değişiklikler:

1. Syveza REST API Bağlantı Bilgilerini Düzenle
2. Mikro ERP SQL Server Bağlantı Bilgilerini Düzenle
3. Değişiklikleri Kaydet

Not: Bağlantı bilgilerini değiştirdiyseniz lütfen tekrar test ediniz.

Devam etmek için ""İleri"" butonuna basınız.";
                }

                // Syveza
                if (_config.Syveza != null)
                {
                    Logger.Info($"Syveza config yükleniyor - BaseUrl: {_config.Syveza.BaseUrl}, Username: {_config.Syveza.Username}");
                    // Each null stored value is replaced by a default for display only; _config
                    // keeps the null until SavePos312Config overwrites it.
                    txtPos312Url.Text = _config.Syveza.BaseUrl ?? "https://api.syveza.com";
                    txtPos312Username.Text = _config.Syveza.Username ?? "";
                    txtPos312Password.Text = _config.Syveza.Password ?? "";
                    txtPos312Timeout.Text = _config.Syveza.TimeoutSeconds.ToString();

                    // Eğer daha önce test edilmişse, bağlantı başarılı olarak işaretle
                    if (_config.Syveza.IsConnected)
                    {
                        // A stored IsConnected lets the user press Next without testing again; the
                        // test button stays enabled and can still be used.
                        _pos312Tested = true;
                        btnTestSyveza.Text = "Bağlantı Başarılı";
                        Logger.Info("Syveza daha önce test edilmiş.");
                    }
                }
                else
                {
                    Logger.Warning("Syveza config null, yeni instance oluşturuluyor.");
                    // A new Pos312Config is created so that SavePos312Config can later assign into
                    // _config.Syveza without a null reference.
                    _config.Syveza = new Pos312Config();
                    txtPos312Url.Text = "https://api.syveza.com";
                    txtPos312Timeout.Text = "30";
                }

                // Mikro ERP
                if (_config.MikroERP != null)
                {
                    Logger.Info($"MikroERP config yükleniyor - Server: {_config.MikroERP.Server}, Database: {_config.MikroERP.Database}");
                    txtMikroServer.Text = _config.MikroERP.Server ?? "localhost";
                    txtMikroDatabase.Text = _config.MikroERP.Database ?? "";
                    cmbMikroVersion.Text = _config.MikroERP.Version ?? "V17";
                    // Setting Checked to true raises chkWindowsAuth_CheckedChanged (wired in
                    // InitializeComponent), which disables and clears the SQL user and password
                    // boxes.
                    chkWindowsAuth.Checked = _config.MikroERP.UseWindowsAuth;
                    // NumericUpDown max:9999 - geçersiz değer gelirse default 99
                    numMikroUserNo.Value = _config.MikroERP.MikroUserNo >= 1 && _config.MikroERP.MikroUserNo <= 9999
                        ? _config.MikroERP.MikroUserNo : 99;

                    // Stored SQL credentials are shown only for SQL authentication; with Windows
                    // authentication the boxes stay empty.
                    if (!_config.MikroERP.UseWindowsAuth)
                    {
                        txtMikroUsername.Text = _config.MikroERP.Username ?? "";
                        txtMikroPassword.Text = _config.MikroERP.Password ?? "";
                    }

                    // Eğer daha önce test edilmişse, bağlantı başarılı olarak işaretle
                    if (_config.MikroERP.IsConnected)
                    {
                        _mikroTested = true;
                        btnTestMikro.Text = "✓ Bağlantı Başarılı";
                        Logger.Info("MikroERP daha önce test edilmiş.");
                    }
                }
                else
                {
                    Logger.Warning("MikroERP config null, yeni instance oluşturuluyor.");
                    _config.MikroERP = new MikroERPConfig();
                    // Index 1 is "V17" in the designer's item list { "V16", "V17" }.
                    cmbMikroVersion.SelectedIndex = 1; // V17
                    numMikroUserNo.Value = 312; // Varsayılan
                }

                // Mapping & Sync
                if (_config.Mapping == null)
                {
                    Logger.Warning("Mapping config null, yeni instance oluşturuluyor.");
                    _config.Mapping = new MappingConfig();
                }
                if (_config.Sync == null)
                {
                    Logger.Warning("Sync config null, yeni instance oluşturuluyor.");
                    _config.Sync = new SyncConfig();
                }

                Logger.Info("Mevcut config başarıyla yüklendi.");
            }
            catch (Exception ex)
            {
                Logger.Error("Config yüklenirken hata oluştu, yeni config oluşturuluyor.", ex);
                // Hata durumunda yeni config oluştur
                _config = new AppConfig();
                txtPos312Url.Text = "https://api.syveza.com";
                txtPos312Timeout.Text = "30";
                cmbMikroVersion.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Programmatic SelectedIndex changes also pass through here, so every legitimate move must
        /// update _izinliSekme before it sets SelectedIndex.
        /// </summary>
        private void TabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Kullanıcı sekmeleri atlayamaz, sadece sırayla ilerleyebilir
            // (Selecting sırasında SelectedIndex zaten hedef sekmeyi gösterir)
            if (e.TabPageIndex != _izinliSekme)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Decides what Next does from the tab currently shown; each case checks its step, saves it
        /// into _config, then moves one tab forward.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            int currentTab = tabControl.SelectedIndex;

            // Her adımda kaydet ve doğrula
            switch (currentTab)
            {
                case 0: // Hoş Geldiniz -> Syveza
                    // The chained assignment sets _izinliSekme first (assignment is
                    // right-associative), so TabControl_Selecting already allows tab 1 when
                    // SelectedIndex changes.
                    tabControl.SelectedIndex = _izinliSekme = 1;
                    btnPrevious.Enabled = true;
                    UpdateSubtitle("Syveza REST API bağlantı bilgilerini giriniz.");
                    break;

                case 1: // Syveza -> Mikro ERP
                    // The test flag is checked before the timeout field. A timeout that is not a
                    // number makes the test itself fail when TestPos312Connection parses it.
                    if (!_pos312Tested)
                    {
                        MessageBox.Show("Lütfen önce Syveza bağlantısını test ediniz!", "Uyarı",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // SavePos312Config uses int.Parse, which would throw on text like "abc"; this
                    // check stops that before the save.
                    if (!int.TryParse(txtPos312Timeout.Text, out _))
                    {
                        MessageBox.Show("Lütfen Timeout (saniye) alanına sayı giriniz!", "Uyarı",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    SavePos312Config();
                    tabControl.SelectedIndex = _izinliSekme = 2;
                    UpdateSubtitle("Mikro ERP SQL Server bağlantı bilgilerini giriniz.");
                    break;

                case 2: // Mikro ERP -> Tamamla
                    if (!_mikroTested)
                    {
                        MessageBox.Show("Lütfen önce Mikro ERP bağlantısını test ediniz!", "Uyarı",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // The Mikro fields are copied into _config only after a passed test, so
                    // anything written there came from fields that were tested or loaded as
                    // connected.
                    SaveMikroConfig();
                    tabControl.SelectedIndex = _izinliSekme = 3;
                    UpdateSubtitle("Kurulum tamamlandı!");
                    btnNext.Text = "Tamamla";
                    break;

                case 3: // Tamamla -> Finish
                    // On the finish tab Next has been relabelled "Tamamla" and saves everything;
                    // the form stays open if saving fails.
                    CompleteSetup();
                    break;
            }
        }

        /// <summary>
        /// Moves back one tab without undoing anything: values already copied into _config and the
        /// test flags stay as they are.
        /// </summary>
        private void btnPrevious_Click(object sender, EventArgs e)
        {
            int currentTab = tabControl.SelectedIndex;
            if (currentTab > 0)
            {
                tabControl.SelectedIndex = _izinliSekme = currentTab - 1;

                // Subtitle'ı güncelle
                if (currentTab == 1)
                {
                    // Only the welcome tab has no previous step, so the button is disabled there
                    // again, matching its designer state.
                    btnPrevious.Enabled = false;
                    UpdateSubtitle("Hoş geldiniz! Lütfen bağlantı bilgilerini giriniz.");
                }
                else if (currentTab == 2)
                {
                    UpdateSubtitle("Syveza REST API bağlantı bilgilerini giriniz.");
                }
                else if (currentTab == 3)
                {
                    UpdateSubtitle("Mikro ERP SQL Server bağlantı bilgilerini giriniz.");
                    // Leaving the finish tab restores the Next label that case 2 of btnNext_Click
                    // changed.
                    btnNext.Text = "İleri >";
                }
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Kaydedilmemiş değişiklikler olabilir - kullanıcıya sor
            var result = System.Windows.Forms.MessageBox.Show(
                "Kurulumdan çıkmak istediğinize emin misiniz?",
                "Çıkış",
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Question);

            // Yes ends the whole application through Application.Exit rather than closing only
            // this form. Nothing is saved here; No leaves the wizard open as it was.
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                // Uygulamayı tamamen kapat
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// The async void handler awaits the test on a thread-pool thread so the form stays
        /// responsive. Code after the await runs back on the UI thread, where the message boxes and
        /// button changes happen.
        /// </summary>
        private async void btnTestSyveza_Click(object sender, EventArgs e)
        {
            // Username and password are required here, although TestPos312Connection itself sends
            // only the URL with the timeout.
            if (string.IsNullOrWhiteSpace(txtPos312Url.Text) ||
                string.IsNullOrWhiteSpace(txtPos312Username.Text) ||
                string.IsNullOrWhiteSpace(txtPos312Password.Text))
            {
                MessageBox.Show("Lütfen tüm alanları doldurunuz!", "Uyarı",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            btnTestSyveza.Enabled = false;
            btnTestSyveza.Text = "Test ediliyor...";

            try
            {
                await Task.Run(() => TestPos312Connection());

                MessageBox.Show("Syveza bağlantı testi başarılı!", "Başarılı",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                // On success the button stays disabled with the success text; only the failure
                // path re-enables it for another try.
                _pos312Tested = true;
                btnTestSyveza.Text = "Bağlantı Başarılı";
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Syveza bağlantı testi başarısız!\n\nHata: {ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                Logger.Error("Syveza bağlantı testi başarısız.", ex);

                btnTestSyveza.Text = "Bağlantıyı Test Et";
                btnTestSyveza.Enabled = true;
            }
        }

        /// <summary>
        /// Server and database are always required; user and password only when Windows
        /// authentication is off, the same split TestMikroConnection uses to build the connection
        /// string.
        /// </summary>
        private async void btnTestMikro_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtMikroServer.Text) ||
                string.IsNullOrWhiteSpace(txtMikroDatabase.Text))
            {
                MessageBox.Show("Lütfen Server ve Database alanlarını doldurunuz!", "Uyarı",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!chkWindowsAuth.Checked && (string.IsNullOrWhiteSpace(txtMikroUsername.Text) ||
                string.IsNullOrWhiteSpace(txtMikroPassword.Text)))
            {
                MessageBox.Show("Lütfen kullanıcı adı ve şifre giriniz!", "Uyarı",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            btnTestMikro.Enabled = false;
            btnTestMikro.Text = "Test ediliyor...";

            try
            {
                await Task.Run(() => TestMikroConnection());

                MessageBox.Show("Mikro ERP bağlantı testi başarılı!", "Başarılı",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Like the Syveza test, success leaves the button disabled and sets the flag that
                // btnNext_Click case 2 checks.
                _mikroTested = true;
                btnTestMikro.Text = "Bağlantı Başarılı";
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Mikro ERP bağlantı testi başarısız!\n\nHata: {ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                Logger.Error("Mikro ERP bağlantı testi başarısız.", ex);

                btnTestMikro.Text = "Bağlantıyı Test Et";
                btnTestMikro.Enabled = true;
            }
        }

        /// <summary>
        /// Turning Windows authentication on clears both credential boxes, so switching back to SQL
        /// authentication needs the user and password typed again.
        /// </summary>
        private void chkWindowsAuth_CheckedChanged(object sender, EventArgs e)
        {
            bool useWindowsAuth = chkWindowsAuth.Checked;
            txtMikroUsername.Enabled = !useWindowsAuth;
            txtMikroPassword.Enabled = !useWindowsAuth;

            if (useWindowsAuth)
            {
                txtMikroUsername.Text = "";
                txtMikroPassword.Text = "";
            }
        }

        /// <summary>
        /// Any HTTP response, including 401 or 500, counts as a passed test; only a thrown
        /// exception fails it. That includes no connection, the timeout expiring, an invalid URL,
        /// or a timeout text int.Parse rejects.
        /// </summary>
        private void TestPos312Connection()
        {
            // Basit bir HTTP client ile test
            using (var client = new HttpClient())
            {
                // "30" gives a 30-second limit. HttpClient rejects zero or negative timeouts with
                // an exception, which the caller reports as a failed test.
                client.Timeout = TimeSpan.FromSeconds(int.Parse(txtPos312Timeout.Text));

                // Syveza API'ye test amaçlı basit bir istek
                var response = client.GetAsync(txtPos312Url.Text.Trim()).Result;

                // Başarılı bağlantı kabul et (401 bile OK çünkü auth test etmiyoruz)
                Logger.Info($"Syveza bağlantı testi: {response.StatusCode}");
            }
        }

        /// <summary>
        /// The test passes only if SqlConnection.Open succeeds with these values; any failure
        /// propagates to btnTestMikro_Click, and the connection is disposed when the using block
        /// ends.
        /// </summary>
        private void TestMikroConnection()
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = txtMikroServer.Text.Trim(),
                InitialCatalog = txtMikroDatabase.Text.Trim()
            };

            if (chkWindowsAuth.Checked)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                // The user name is trimmed but the password is taken exactly as typed, the same
                // way SaveMikroConfig stores them.
                builder.UserID = txtMikroUsername.Text.Trim();
                builder.Password = txtMikroPassword.Text;
            }

            using (var connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();

                Logger.Info("Mikro ERP bağlantı testi başarılı.");
            }
        }

        /// <summary>
        /// Changes only the in-memory object; nothing reaches disk until CompleteSetup. IsConnected
        /// is set so a later LoadExistingConfig treats this connection as already tested.
        /// </summary>
        private void SavePos312Config()
        {
            _config.Syveza.BaseUrl = txtPos312Url.Text.Trim();
            _config.Syveza.Username = txtPos312Username.Text.Trim();
            _config.Syveza.Password = txtPos312Password.Text;
            // int.Parse cannot fail here because btnNext_Click checked the same text with
            // int.TryParse just before calling this.
            _config.Syveza.TimeoutSeconds = int.Parse(txtPos312Timeout.Text);
            _config.Syveza.IsConnected = true;
        }

        /// <summary>
        /// With Windows authentication on, Username and Password are left as they were in _config
        /// rather than cleared.
        /// </summary>
        private void SaveMikroConfig()
        {
            _config.MikroERP.Server = txtMikroServer.Text.Trim();
            _config.MikroERP.Database = txtMikroDatabase.Text.Trim();
            _config.MikroERP.Version = cmbMikroVersion.Text;
            _config.MikroERP.UseWindowsAuth = chkWindowsAuth.Checked;
            // The cast keeps the whole value because the control is limited to whole numbers from
            // 1 to 9999.
            _config.MikroERP.MikroUserNo = (int)numMikroUserNo.Value;

            if (!chkWindowsAuth.Checked)
            {
                _config.MikroERP.Username = txtMikroUsername.Text.Trim();
                _config.MikroERP.Password = txtMikroPassword.Text;
            }

            _config.MikroERP.IsConnected = true;
        }

        /// <summary>
        /// Sets IsConfigured, persists through ConfigManager.Save (which is called without passing
        /// _config), and closes the form with DialogResult.OK. The success message appears only on
        /// first-time setup, not when editing.
        /// </summary>
        private void CompleteSetup()
        {
            try
            {
                // Önceki IsConfigured değerini kontrol et (edit modu mu?)
                bool wasAlreadyConfigured = ConfigManager.Current.IsConfigured;

                // Config'i onaylandı olarak işaretle
                _config.IsConfigured = true;

                // Config'i kaydet - hata kontrolü
                bool saveSuccess = ConfigManager.Save();

                // A false return is turned into an exception so it goes through the same catch as
                // other failures: an error box, a log entry, and the form stays open on the finish
                // tab.
                if (!saveSuccess)
                {
                    throw new Exception("Config dosyası kaydedilemedi!");
                }

                Logger.Info($"Ayarlar başarıyla kaydedildi: {ConfigManager.GetConfigPath()}");

                // Başarı mesajı (sadece ilk kurulumda)
                if (!wasAlreadyConfigured)
                {
                    MessageBox.Show("Kurulum başarıyla tamamlandı!\n\nProgram şimdi sistem tray'inde çalışacaktır.", "Başarılı",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // Setting DialogResult before Close lets the caller tell a completed setup from a
                // form closed any other way.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Ayarlar kaydedilirken hata oluştu!\n\nHata: {ex.Message}", "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                Logger.Error("Ayarlar kaydedilirken hata oluştu.", ex);
            }
        }

        private void UpdateSubtitle(string text)
        {
            lblSubtitle.Text = text;
        }

        /// <summary>
        /// Standard designer disposal: the components container first, then the base Form's own
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: a header panel on top, button panel at the bottom, and the tab
        /// control filling the rest. It wires the button and checkbox events, while the Selecting
        /// handler is attached in the constructor. The welcome and completion texts come from the
        /// form's resource file.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmInitialSetup));
            this.pnlHeader = new Panel();
            this.lblSubtitle = new Label();
            this.lblTitle = new Label();
            this.tabControl = new TabControl();
            this.tabWelcome = new TabPage();
            this.lblWelcome = new Label();
            this.tabSyveza = new TabPage();
            this.btnTestSyveza = new Button();
            this.txtPos312Timeout = new TextBox();
            this.lblPos312Timeout = new Label();
            this.txtPos312Password = new TextBox();
            this.lblPos312Password = new Label();
            this.txtPos312Username = new TextBox();
            this.lblPos312Username = new Label();
            this.txtPos312Url = new TextBox();
            this.lblPos312Url = new Label();
            this.lblPos312Info = new Label();
            this.tabMikro = new TabPage();
            this.btnTestMikro = new Button();
            this.chkWindowsAuth = new CheckBox();
            this.numMikroUserNo = new NumericUpDown();
            this.lblMikroUserNo = new Label();
            this.txtMikroPassword = new TextBox();
            this.lblMikroPassword = new Label();
            this.txtMikroUsername = new TextBox();
            this.lblMikroUsername = new Label();
            this.cmbMikroVersion = new ComboBox();
            this.lblMikroVersion = new Label();
            this.txtMikroDatabase = new TextBox();
            this.lblMikroDatabase = new Label();
            this.txtMikroServer = new TextBox();
            this.lblMikroServer = new Label();
            this.lblMikroInfo = new Label();
            this.tabComplete = new TabPage();
            this.lblCompleteMessage = new Label();
            this.pnlButtons = new Panel();
            this.btnCancel = new Button();
            this.btnPrevious = new Button();
            this.btnNext = new Button();
            this.pnlHeader.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabWelcome.SuspendLayout();
            this.tabSyveza.SuspendLayout();
            this.tabMikro.SuspendLayout();
            ((ISupportInitialize)(this.numMikroUserNo)).BeginInit();
            this.tabComplete.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = Color.FromArgb(0, 122, 204);
            this.pnlHeader.Controls.Add(this.lblSubtitle);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Location = new Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(700, 80);
            this.pnlHeader.TabIndex = 0;
            // 
            // lblSubtitle
            // 
            this.lblSubtitle.AutoSize = true;
            this.lblSubtitle.Font = new Font("Segoe UI", 10F);
            this.lblSubtitle.ForeColor = Color.White;
            this.lblSubtitle.Location = new Point(20, 50);
            this.lblSubtitle.Name = "lblSubtitle";
            this.lblSubtitle.Size = new Size(284, 19);
            this.lblSubtitle.TabIndex = 1;
            this.lblSubtitle.Text = "Hoş geldiniz! Lütfen bağlantı bilgilerini giriniz.";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Segoe UI", 16F, FontStyle.Bold);
            this.lblTitle.ForeColor = Color.White;
            this.lblTitle.Location = new Point(15, 15);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(238, 30);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Syrorix İlk Kurulum";
            // 
            // tabControl
            // 
            this.tabControl.Appearance = TabAppearance.FlatButtons;
            this.tabControl.Controls.Add(this.tabWelcome);
            this.tabControl.Controls.Add(this.tabSyveza);
            this.tabControl.Controls.Add(this.tabMikro);
            this.tabControl.Controls.Add(this.tabComplete);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(0, 80);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(700, 420);
            this.tabControl.TabIndex = 1;
            // 
            // tabWelcome
            // 
            this.tabWelcome.Controls.Add(this.lblWelcome);
            this.tabWelcome.Location = new Point(4, 25);
            this.tabWelcome.Name = "tabWelcome";
            this.tabWelcome.Padding = new Padding(3);
            this.tabWelcome.Size = new Size(692, 391);
            this.tabWelcome.TabIndex = 0;
            this.tabWelcome.Text = "Hoş Geldiniz";
            this.tabWelcome.UseVisualStyleBackColor = true;
            // 
            // lblWelcome
            // 
            this.lblWelcome.Font = new Font("Segoe UI", 11F);
            this.lblWelcome.Location = new Point(30, 30);
            this.lblWelcome.Name = "lblWelcome";
            this.lblWelcome.Size = new Size(630, 320);
            this.lblWelcome.TabIndex = 0;
            this.lblWelcome.Text = resources.GetString("lblWelcome.Text");
            // 
            // tabSyveza
            // 
            this.tabSyveza.Controls.Add(this.btnTestSyveza);
            this.tabSyveza.Controls.Add(this.txtPos312Timeout);
            this.tabSyveza.Controls.Add(this.lblPos312Timeout);
            this.tabSyveza.Controls.Add(this.txtPos312Password);
            this.tabSyveza.Controls.Add(this.lblPos312Password);
            this.tabSyveza.Controls.Add(this.txtPos312Username);
            this.tabSyveza.Controls.Add(this.lblPos312Username);
            this.tabSyveza.Controls.Add(this.txtPos312Url);
            this.tabSyveza.Controls.Add(this.lblPos312Url);
            this.tabSyveza.Controls.Add(this.lblPos312Info);
            this.tabSyveza.Location = new Point(4, 25);
            this.tabSyveza.Name = "tabSyveza";
            this.tabSyveza.Padding = new Padding(3);
            this.tabSyveza.Size = new Size(692, 391);
            this.tabSyveza.TabIndex = 1;
            this.tabSyveza.Text = "Syveza API";
            this.tabSyveza.UseVisualStyleBackColor = true;
            // 
            // btnTestSyveza
            // 
            this.btnTestSyveza.Font = new Font("Segoe UI", 10F);
            this.btnTestSyveza.Location = new Point(180, 236);
            this.btnTestSyveza.Name = "btnTestSyveza";
            this.btnTestSyveza.Size = new Size(200, 35);
            this.btnTestSyveza.TabIndex = 9;
            this.btnTestSyveza.Text = "Bağlantıyı Test Et";
            this.btnTestSyveza.UseVisualStyleBackColor = true;
            this.btnTestSyveza.Click += new EventHandler(this.btnTestSyveza_Click);
            // 
            // txtPos312Timeout
            // 
            this.txtPos312Timeout.Font = new Font("Segoe UI", 10F);
            this.txtPos312Timeout.Location = new Point(180, 183);
            this.txtPos312Timeout.Name = "txtPos312Timeout";
            this.txtPos312Timeout.Size = new Size(100, 25);
            this.txtPos312Timeout.TabIndex = 8;
            this.txtPos312Timeout.Text = "30";
            // 
            // lblPos312Timeout
            // 
            this.lblPos312Timeout.AutoSize = true;
            this.lblPos312Timeout.Font = new Font("Segoe UI", 10F);
            this.lblPos312Timeout.Location = new Point(30, 186);
            this.lblPos312Timeout.Name = "lblPos312Timeout";
            this.lblPos312Timeout.Size = new Size(112, 19);
            this.lblPos312Timeout.TabIndex = 7;
            this.lblPos312Timeout.Text = "Timeout (saniye):";
            // 
            // txtPos312Password
            // 
            this.txtPos312Password.Font = new Font("Segoe UI", 10F);
            this.txtPos312Password.Location = new Point(180, 143);
            this.txtPos312Password.Name = "txtPos312Password";
            this.txtPos312Password.PasswordChar = '*';
            this.txtPos312Password.Size = new Size(300, 25);
            this.txtPos312Password.TabIndex = 6;
            // 
            // lblPos312Password
            // 
            this.lblPos312Password.AutoSize = true;
            this.lblPos312Password.Font = new Font("Segoe UI", 10F);
            this.lblPos312Password.Location = new Point(30, 146);
            this.lblPos312Password.Name = "lblPos312Password";
            this.lblPos312Password.Size = new Size(38, 19);
            this.lblPos312Password.TabIndex = 5;
            this.lblPos312Password.Text = "Şifre:";
            // 
            // txtPos312Username
            // 
            this.txtPos312Username.Font = new Font("Segoe UI", 10F);
            this.txtPos312Username.Location = new Point(180, 103);
            this.txtPos312Username.Name = "txtPos312Username";
            this.txtPos312Username.Size = new Size(300, 25);
            this.txtPos312Username.TabIndex = 4;
            // 
            // lblPos312Username
            // 
            this.lblPos312Username.AutoSize = true;
            this.lblPos312Username.Font = new Font("Segoe UI", 10F);
            this.lblPos312Username.Location = new Point(30, 106);
            this.lblPos312Username.Name = "lblPos312Username";
            this.lblPos312Username.Size = new Size(85, 19);
            this.lblPos312Username.TabIndex = 3;
            this.lblPos312Username.Text = "Kullanıcı Adı:";
            // 
            // txtPos312Url
            // 
            this.txtPos312Url.Font = new Font("Segoe UI", 10F);
            this.txtPos312Url.Location = new Point(180, 63);
            this.txtPos312Url.Name = "txtPos312Url";
            this.txtPos312Url.Size = new Size(480, 25);
            this.txtPos312Url.TabIndex = 2;
            this.txtPos312Url.Text = "https://api.syveza.com";
            // 
            // lblPos312Url
            // 
            this.lblPos312Url.AutoSize = true;
            this.lblPos312Url.Font = new Font("Segoe UI", 10F);
            this.lblPos312Url.Location = new Point(30, 66);
            this.lblPos312Url.Name = "lblPos312Url";
            this.lblPos312Url.Size = new Size(69, 19);
            this.lblPos312Url.TabIndex = 1;
            this.lblPos312Url.Text = "Base URL:";
            // 
            // lblPos312Info
            // 
            this.lblPos312Info.Font = new Font("Segoe UI", 10F);
            this.lblPos312Info.Location = new Point(30, 20);
            this.lblPos312Info.Name = "lblPos312Info";
            this.lblPos312Info.Size = new Size(630, 40);
            this.lblPos312Info.TabIndex = 0;
            this.lblPos312Info.Text = "Syveza REST API bağlantı bilgilerini giriniz:";
            // 
            // tabMikro
            // 
            this.tabMikro.Controls.Add(this.btnTestMikro);
            this.tabMikro.Controls.Add(this.chkWindowsAuth);
            this.tabMikro.Controls.Add(this.numMikroUserNo);
            this.tabMikro.Controls.Add(this.lblMikroUserNo);
            this.tabMikro.Controls.Add(this.txtMikroPassword);
            this.tabMikro.Controls.Add(this.lblMikroPassword);
            this.tabMikro.Controls.Add(this.txtMikroUsername);
            this.tabMikro.Controls.Add(this.lblMikroUsername);
            this.tabMikro.Controls.Add(this.cmbMikroVersion);
            this.tabMikro.Controls.Add(this.lblMikroVersion);
            this.tabMikro.Controls.Add(this.txtMikroDatabase);
            this.tabMikro.Controls.Add(this.lblMikroDatabase);
            this.tabMikro.Controls.Add(this.txtMikroServer);
            this.tabMikro.Controls.Add(this.lblMikroServer);
            this.tabMikro.Controls.Add(this.lblMikroInfo);
            this.tabMikro.Location = new Point(4, 25);
            this.tabMikro.Name = "tabMikro";
            this.tabMikro.Size = new Size(692, 391);
            this.tabMikro.TabIndex = 2;
            this.tabMikro.Text = "Mikro ERP";
            this.tabMikro.UseVisualStyleBackColor = true;
            // 
            // btnTestMikro
            // 
            this.btnTestMikro.Font = new Font("Segoe UI", 10F);
            this.btnTestMikro.Location = new Point(180, 346);
            this.btnTestMikro.Name = "btnTestMikro";
            this.btnTestMikro.Size = new Size(200, 35);
            this.btnTestMikro.TabIndex = 14;
            this.btnTestMikro.Text = "Bağlantıyı Test Et";
            this.btnTestMikro.UseVisualStyleBackColor = true;
            this.btnTestMikro.Click += new EventHandler(this.btnTestMikro_Click);
            // 
            // chkWindowsAuth
            // 
            this.chkWindowsAuth.AutoSize = true;
            this.chkWindowsAuth.Font = new Font("Segoe UI", 10F);
            this.chkWindowsAuth.Location = new Point(180, 186);
            this.chkWindowsAuth.Name = "chkWindowsAuth";
            this.chkWindowsAuth.Size = new Size(219, 23);
            this.chkWindowsAuth.TabIndex = 7;
            this.chkWindowsAuth.Text = "Windows Authentication Kullan";
            this.chkWindowsAuth.UseVisualStyleBackColor = true;
            this.chkWindowsAuth.CheckedChanged += new EventHandler(this.chkWindowsAuth_CheckedChanged);
            // 
            // numMikroUserNo
            // 
            this.numMikroUserNo.Font = new Font("Segoe UI", 10F);
            this.numMikroUserNo.Location = new Point(561, 144);
            this.numMikroUserNo.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.numMikroUserNo.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numMikroUserNo.Name = "numMikroUserNo";
            this.numMikroUserNo.Size = new Size(57, 25);
            this.numMikroUserNo.TabIndex = 14;
            this.numMikroUserNo.Value = new decimal(new int[] { 99, 0, 0, 0 });
            // 
            // lblMikroUserNo
            // 
            this.lblMikroUserNo.AutoSize = true;
            this.lblMikroUserNo.Font = new Font("Segoe UI", 10F);
            this.lblMikroUserNo.Location = new Point(432, 146);
            this.lblMikroUserNo.Name = "lblMikroUserNo";
            this.lblMikroUserNo.Size = new Size(123, 19);
            this.lblMikroUserNo.TabIndex = 13;
            this.lblMikroUserNo.Text = "Mikro Kullanici No:";
            // 
            // txtMikroPassword
            // 
            this.txtMikroPassword.Location = new Point(180, 263);
            this.txtMikroPassword.Name = "txtMikroPassword";
            this.txtMikroPassword.PasswordChar = '*';
            this.txtMikroPassword.Size = new Size(100, 20);
            this.txtMikroPassword.TabIndex = 15;
            // 
            // lblMikroPassword
            // 
            this.lblMikroPassword.Location = new Point(31, 266);
            this.lblMikroPassword.Name = "lblMikroPassword";
            this.lblMikroPassword.Size = new Size(100, 23);
            this.lblMikroPassword.TabIndex = 16;
            this.lblMikroPassword.Text = "Sql Password";
            // 
            // txtMikroUsername
            // 
            this.txtMikroUsername.Location = new Point(180, 231);
            this.txtMikroUsername.Name = "txtMikroUsername";
            this.txtMikroUsername.Size = new Size(100, 20);
            this.txtMikroUsername.TabIndex = 17;
            // 
            // lblMikroUsername
            // 
            this.lblMikroUsername.Location = new Point(31, 234);
            this.lblMikroUsername.Name = "lblMikroUsername";
            this.lblMikroUsername.Size = new Size(100, 23);
            this.lblMikroUsername.TabIndex = 18;
            this.lblMikroUsername.Text = "Sql User";
            // 
            // cmbMikroVersion
            // 
            this.cmbMikroVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbMikroVersion.Font = new Font("Segoe UI", 10F);
            this.cmbMikroVersion.FormattingEnabled = true;
            this.cmbMikroVersion.Items.AddRange(new object[] { "V16", "V17" });
            this.cmbMikroVersion.Location = new Point(180, 143);
            this.cmbMikroVersion.Name = "cmbMikroVersion";
            this.cmbMikroVersion.Size = new Size(150, 25);
            this.cmbMikroVersion.TabIndex = 6;
            // 
            // lblMikroVersion
            // 
            this.lblMikroVersion.AutoSize = true;
            this.lblMikroVersion.Font = new Font("Segoe UI", 10F);
            this.lblMikroVersion.Location = new Point(30, 146);
            this.lblMikroVersion.Name = "lblMikroVersion";
            this.lblMikroVersion.Size = new Size(64, 19);
            this.lblMikroVersion.TabIndex = 5;
            this.lblMikroVersion.Text = "Versiyon:";
            // 
            // txtMikroDatabase
            // 
            this.txtMikroDatabase.Font = new Font("Segoe UI", 10F);
            this.txtMikroDatabase.Location = new Point(180, 103);
            this.txtMikroDatabase.Name = "txtMikroDatabase";
            this.txtMikroDatabase.Size = new Size(300, 25);
            this.txtMikroDatabase.TabIndex = 4;
            // 
            // lblMikroDatabase
            // 
            this.lblMikroDatabase.AutoSize = true;
            this.lblMikroDatabase.Font = new Font("Segoe UI", 10F);
            this.lblMikroDatabase.Location = new Point(30, 106);
            this.lblMikroDatabase.Name = "lblMikroDatabase";
            this.lblMikroDatabase.Size = new Size(109, 19);
            this.lblMikroDatabase.TabIndex = 3;
            this.lblMikroDatabase.Text = "Database Name:";
            // 
            // txtMikroServer
            // 
            this.txtMikroServer.Font = new Font("Segoe UI", 10F);
            this.txtMikroServer.Location = new Point(180, 63);
            this.txtMikroServer.Name = "txtMikroServer";
            this.txtMikroServer.Size = new Size(300, 25);
            this.txtMikroServer.TabIndex = 2;
            this.txtMikroServer.Text = "localhost";
            // 
            // lblMikroServer
            // 
            this.lblMikroServer.AutoSize = true;
            this.lblMikroServer.Font = new Font("Segoe UI", 10F);
            this.lblMikroServer.Location = new Point(30, 66);
            this.lblMikroServer.Name = "lblMikroServer";
            this.lblMikroServer.Size = new Size(90, 19);
            this.lblMikroServer.TabIndex = 1;
            this.lblMikroServer.Text = "Server Name:";
            // 
            // lblMikroInfo
            // 
            this.lblMikroInfo.Font = new Font("Segoe UI", 10F);
            this.lblMikroInfo.Location = new Point(30, 20);
            this.lblMikroInfo.Name = "lblMikroInfo";
            this.lblMikroInfo.Size = new Size(630, 40);
            this.lblMikroInfo.TabIndex = 0;
            this.lblMikroInfo.Text = "Mikro ERP SQL Server bağlantı bilgilerini giriniz:";
            // 
            // tabComplete
            // 
            this.tabComplete.Controls.Add(this.lblCompleteMessage);
            this.tabComplete.Location = new Point(4, 25);
            this.tabComplete.Name = "tabComplete";
            this.tabComplete.Size = new Size(692, 391);
            this.tabComplete.TabIndex = 3;
            this.tabComplete.Text = "Tamamla";
            this.tabComplete.UseVisualStyleBackColor = true;
            // 
            // lblCompleteMessage
            // 
            this.lblCompleteMessage.Font = new Font("Segoe UI", 11F);
            this.lblCompleteMessage.Location = new Point(30, 30);
            this.lblCompleteMessage.Name = "lblCompleteMessage";
            this.lblCompleteMessage.Size = new Size(630, 320);
            this.lblCompleteMessage.TabIndex = 0;
            this.lblCompleteMessage.Text = resources.GetString("lblCompleteMessage.Text");
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnPrevious);
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Location = new Point(0, 500);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new Size(700, 60);
            this.pnlButtons.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.Font = new Font("Segoe UI", 10F);
            this.btnCancel.Location = new Point(20, 15);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(100, 35);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "İptal";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnPrevious
            // 
            this.btnPrevious.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnPrevious.Enabled = false;
            this.btnPrevious.Font = new Font("Segoe UI", 10F);
            this.btnPrevious.Location = new Point(470, 15);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new Size(100, 35);
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.Text = "< Geri";
            this.btnPrevious.UseVisualStyleBackColor = true;
            this.btnPrevious.Click += new EventHandler(this.btnPrevious_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNext.Font = new Font("Segoe UI", 10F);
            this.btnNext.Location = new Point(580, 15);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(100, 35);
            this.btnNext.TabIndex = 0;
            this.btnNext.Text = "İleri >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // FrmInitialSetup
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(700, 560);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlHeader);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmInitialSetup";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Syrorix İlk Kurulum";
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabWelcome.ResumeLayout(false);
            this.tabSyveza.ResumeLayout(false);
            this.tabSyveza.PerformLayout();
            this.tabMikro.ResumeLayout(false);
            this.tabMikro.PerformLayout();
            ((ISupportInitialize)(this.numMikroUserNo)).EndInit();
            this.tabComplete.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
