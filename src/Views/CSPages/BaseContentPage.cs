/*
 * Subclasses MainBaseContentPage with an empty constructor, adding no behavior of its own.
 */
using Xamarin.Forms;

namespace RALVONO.Mobile.Views.CSPages
{
    public class BaseContentPage : MainBaseContentPage
    {
        public BaseContentPage()
        {
            
        }
    }
}
