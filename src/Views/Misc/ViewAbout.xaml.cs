/*
 * Code-behind for a page that binds a ViewModelAnalytics, given its navigation, once at
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PTTracker.ViewModel;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewAbout : ContentPage
    {
        public ViewAbout()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so the XAML elements already exist when the
            // context is set.
            base.BindingContext = new ViewModelAnalytics(base.Navigation);
        }
    }
}
