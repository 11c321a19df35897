/*
 * Loads a compiled XAML content view and binds it to a crash-analytics view model built with this
 * view's navigation.
 */
using PTTracker.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewConsentAnalytics : ContentView
    {
        public ViewConsentAnalytics()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so the elements loaded from XAML inherit this
            // view model as their binding context.
            BindingContext = new ViewModelCrashAnalytics(this.Navigation, true);
        }
    }
}
