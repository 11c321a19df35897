/*
 * A menu page that hands its Navigation to the view model and reports a screen view to analytics
 * each time it appears.
 */
using Xamarin.Forms;

using PTTracker.ViewModel;
using PTTracker.Helpers;

namespace PTTracker.Views
{
    public partial class ViewMenu : ContentPage
    {
        public ViewMenu()
        {
            InitializeComponent();
            // The view model gets this page's Navigation so its commands can open other pages.
            BindingContext = new ViewModelMenu(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsSendHelper analyticsSendHelper = new AnalyticsSendHelper();
            AnalyticsSendHelper.AnalyticsScreenNameValues analyticsScreenNameValues = new AnalyticsSendHelper.AnalyticsScreenNameValues
            {
                Source = "ViewMenu code behind",
                ShowError = true,
                ScreenName = "ViewMenu"
            };
            // Sent on every appearance, not only the first.
            analyticsSendHelper.AnalyticsScreenSendCommand.Execute(analyticsScreenNameValues);
        }
    }
}
