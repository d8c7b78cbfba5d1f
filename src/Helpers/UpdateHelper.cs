using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;

namespace Syrorix.Helpers
{
    /// <summary>
    /// Program güncelleme yardımcısı: güncelleme paketini indirir, dosyaları değiştirir, programı yeniden başlatır
    /// </summary>
    public static class UpdateHelper
    {
        /// <summary>
        /// App.config → appSettings anahtarı: güncelleme paketinin (zip) adresi
        /// </summary>
        public const string GuncellemeAdresiAnahtari = "GuncellemeAdresi";

        /// <summary>
        /// Güncellemeyi indirir, program dosyalarını değiştirir, yeni programı başlatıp bu programı kapatır
        /// </summary>
        public static void GuncellemeBaslat()
        {
            string adres = ConfigurationManager.AppSettings[GuncellemeAdresiAnahtari];
            if (string.IsNullOrWhiteSpace(adres))
                throw new InvalidOperationException(
                    $"Güncelleme adresi tanımlı değil! Syrorix.exe.config dosyasındaki '{GuncellemeAdresiAnahtari}' ayarını doldurunuz.");

            string exeYolu = Application.ExecutablePath;
            DosyalariGuncelle(adres.Trim(), exeYolu);

            Logger.Info("Güncelleme tamamlandı, program yeniden başlatılıyor...");
            if (Type.GetType("Mono.Runtime") != null)
                Process.Start("mono", $"\"{exeYolu}\"");
            else
                Process.Start(exeYolu);

            // Çıkış sorusu sorulmadan kapat
            Environment.Exit(0);
        }

        /// <summary>
        /// Paketi geçici klasöre indirip açar, çalışan exe'yi kenara alır ve paketteki dosyaları program klasörüne kopyalar
        /// </summary>
        public static void DosyalariGuncelle(string adres, string exeYolu)
        {
            string programKlasoru = Path.GetDirectoryName(exeYolu);
            string geciciKlasor = Path.Combine(Path.GetTempPath(), "SyrorixGuncelleme_" + Guid.NewGuid().ToString("N"));
            string paketYolu = Path.Combine(geciciKlasor, "guncelleme.zip");
            string acilanKlasor = Path.Combine(geciciKlasor, "dosyalar");
            Directory.CreateDirectory(geciciKlasor);

            try
            {
                Logger.Info($"Güncelleme indiriliyor: {adres}");
                using (var client = new WebClient())
                {
                    client.DownloadFile(adres, paketYolu);
                }
                ZipFile.ExtractToDirectory(paketYolu, acilanKlasor);

                // Çalışan exe'nin üzerine yazılamaz: kenara al (yeniden adlandırma çalışır)
                string eskiExe = exeYolu + ".old";
                if (File.Exists(eskiExe))
                    File.Delete(eskiExe);
                File.Move(exeYolu, eskiExe);

                try
                {
                    foreach (string dosya in Directory.GetFiles(acilanKlasor, "*", SearchOption.AllDirectories))
                    {
                        string hedef = Path.Combine(programKlasoru, dosya.Substring(acilanKlasor.Length + 1));
                        Directory.CreateDirectory(Path.GetDirectoryName(hedef));
                        File.Copy(dosya, hedef, true);
                    }
                }
                finally
                {
                    // Kopyalama yarıda kalsa da program klasörü exe'siz kalmasın
                    if (!File.Exists(exeYolu))
                        File.Move(eskiExe, exeYolu);
                }

                Logger.Info($"Güncelleme dosyaları kopyalandı: {programKlasoru}");
            }
            finally
            {
                Directory.Delete(geciciKlasor, true);
            }
        }
    }
}
