namespace Syrorix.Models.Sync
{
    /// <summary>
    /// Mikro KDV oranı (%10, %20) ile SYVEZA KDV oranı (%10, %20) eşleştirmesi
    /// </summary>
    public class VergiEslestirme
    {
        /// <summary>
        /// Mikro'daki KDV vergi pointer numarası
        /// </summary>
        public int MikroVergiPntr { get; set; }

        /// <summary>
        /// KDV oranı yüzdesi (10, 20)
        /// </summary>
        public decimal MikroVergiYuzde { get; set; }

        /// <summary>
        /// SYVEZA'deki departman ID'si (eşleştirilen)
        /// </summary>
        public int? Pos312DepartmentId { get; set; }

        /// <summary>
        /// SYVEZA departman adı
        /// </summary>
        public string Pos312DepartmentName { get; set; }

        /// <summary>
        /// SYVEZA KDV oranı (%10, %20)
        /// </summary>
        public decimal? Pos312TaxValue { get; set; }

        /// <summary>
        /// A mapping counts as matched only when a department ID is set. The department name and
        /// tax value are not checked, so either may still be null on a matched entry. ToString
        /// chooses its format from this flag.
        /// </summary>
        public bool IsEslesti => Pos312DepartmentId.HasValue;

        public override string ToString()
        {
            if (IsEslesti)
                return $"MikroVergiPntr:{MikroVergiPntr} (%{MikroVergiYuzde}) → Pos312Dept:{Pos312DepartmentId} ({Pos312DepartmentName})";
            return $"MikroVergiPntr:{MikroVergiPntr} (%{MikroVergiYuzde}) → ❌ EŞLEŞME YOK!";
        }
    }
}
