/*
 * One FAQ entry; VisibleHuman is get-only with no initializer, so it stays null.
 */
namespace RALVONO.Mobile.Models.ViewModels
{
    public class EventFaqViewModel
    {
        public string Answer { get; set; }

        public int Id { get; set; }

        public string Question { get; set; }

        public bool Visible { get; set; }

        public string VisibleHuman { get; }
    }
}
