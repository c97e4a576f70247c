/*
 * Sets up a password-reset page that binds a view model built from this page's navigation and adds
 * a Close toolbar button.
 */
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ResetPasswordControl : BaseContentPage
	{
		public ResetPasswordControl()
		{
			InitializeComponent ();

			BindingContext = new ResetPasswordViewModel (Navigation);

		    // Close calls PopModalAsync, so this page is meant to be shown as a modal.
		    ToolbarItems.Add(new ToolbarItem()
		    {
		        Text = "Close",
		        Command = new Command(() => Navigation.PopModalAsync())

            });

		    Title = "Reset Password";
        }
	}
}
