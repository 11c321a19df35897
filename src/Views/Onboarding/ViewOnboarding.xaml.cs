/*
 * Xamarin.Forms page code-behind that builds its compiled XAML once, then assigns a fresh
 * onboarding view model, given its navigation and true, on each appearance.
 */
using PTTracker.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewOnboarding : ContentPage
    {
        public ViewOnboarding()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Setting this here rather than in the constructor means every return to the page
            // replaces the previous view model.
            BindingContext = new ViewModelOnboarding(Navigation, true);
        }
    }
}
