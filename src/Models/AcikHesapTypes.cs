/*
 * Pairs a numeric payment id with a string payment code.
 */
namespace Syrorix.Services
{
    internal class AcikHesapType
    {
        public int Pos312PaymentId { get; set; }
        public string MikroPaymentCode { get; set; }
    }
}
