/*
 * Starts the Windows Forms application: it turns on visual styles, trims old logs, then takes one
 * of two paths. If Ctrl is held at launch, it runs the SimpleJson self-tests, shows the outcome in
 * a message box and exits without opening any form. Otherwise, when configuration is not yet
 * complete, it shows the setup wizard modally and quits unless the wizard returns OK. It then runs
 * the main form's message loop.
 */
using System;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Forms;
using Syrorix.Tests;

namespace Syrorix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Run by holding Ctrl key during startup
            Application.EnableVisualStyles();
            // This must run before any window is created, or WinForms throws
            // InvalidOperationException, so it stays ahead of every form and message box below.
            Application.SetCompatibleTextRenderingDefault(false);

            // Cleanup old logs (keep last 10 sessions)
            Logger.CleanOldLogs(10);
            Logger.Info("Syrorix başlatıldı.");

            // Check for debug mode (Ctrl key held)
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                Logger.Info("DEBUG MODE: SimpleJson test çalıştırılıyor...");
                try
                {
                    SimpleJsonTest.RunTests();
                    MessageBox.Show("SimpleJson testleri tamamlandı!\n\nLogları kontrol edin:\ntest-config-output.json", 
                        "Test Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Test hatası!\n\n{ex.Message}\n\n{ex.StackTrace}", 
                        "Test Hatası", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Logger.Error("SimpleJson test hatası", ex);
                }
                // Returning here skips both the setup check and the main form, so a debug run
                // never changes configuration through the wizard.
                return; // Exit after tests
            }

            // İlk kurulum kontrolü
            if (!ConfigManager.IsConfigured())
            {
                Logger.Info("İlk kurulum gerekli. Kurulum wizard'ı açılıyor...");
                // A form shown with ShowDialog is not disposed when it closes, so the using block
                // releases it.
                using (var frmSetup = new FrmInitialSetup())
                {
                    // Any result other than OK ends the application, including closing the wizard
                    // from its title bar.
                    if (frmSetup.ShowDialog() != DialogResult.OK)
                    {
                        Logger.Info("Kullanıcı kurulumdan çıktı. Uygulama kapatılıyor.");
                        return;
                    }
                }
            }

            // Ana formu başlat
            Application.Run(new FrmMain());
        }
    }
}
