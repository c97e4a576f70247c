namespace RALVONO.Mobile.Helpers.Base
{
    /// <summary>
    /// Base of the view models: the busy flag and text that the loading overlay binds.
    /// </summary>
    public class BaseViewModel : ViewModelBase
    {
        private bool _isBusy;
        private string _loadingText = "Loading...";

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public string LoadingText
        {
            get => _loadingText;
            set => SetProperty(ref _loadingText, value);
        }
    }
}
