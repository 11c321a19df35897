/*
 * Builds the consent clickwrap page from compiled XAML and binds it to a view model given this
 * page's navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PTTracker.ViewModel;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewConsentClickwrap : ContentPage
    {
       
        public ViewConsentClickwrap()
        {         
            
            InitializeComponent();

            // The view model gets this page's INavigation, so page changes run from this page.
            this.BindingContext = new ViewModelConsentClickwrap(this.Navigation);

        }
        


    }
}
