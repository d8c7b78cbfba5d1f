using System;

namespace Syrorix.Helpers
{
    /// <summary>
    /// Program güncelleme yardımcısı
    /// </summary>
    public static class UpdateHelper
    {
        public static void GuncellemeBaslat()
        {
            throw new NotImplementedException("Issue #7: güncelleme");
        }
    }
}
