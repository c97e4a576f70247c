/*
 * Pairs an event registration id with a payment amount. Both are supplied through the constructor
 * and stay settable afterwards.
 */
namespace RALVONO.Mobile.Models.ViewModels
{
    public class PaymentCreateModel
    {
        public PaymentCreateModel(int eventRegistrationId, decimal amount)
        {
            this.EventRegistrationId = eventRegistrationId;
            this.Amount = amount;
        }
        public int EventRegistrationId { get; set; }
        public decimal Amount { get; set; }
    }
}
