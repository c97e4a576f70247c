/*
 * A payment history record holding its id, request trace, payment reference and required amount.
 */
namespace RALVONO.Mobile.Models.ViewModels
{
    public class PaymentHistoryModel
    {
        public PaymentHistoryModel()
        {
        }

        public int PaymentHistoryId { get; set; }
        public string RequestTrace { get; set; }
        public string PaymentReference { get; set; }
        public decimal RequiredAmount { get; set; }
    }
}
