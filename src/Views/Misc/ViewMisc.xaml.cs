/*
 * Page code-behind that loads its compiled XAML layout, then binds it to a ViewModelMisc built
 * from the page's Navigation.
 */
namespace PTTracker.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ViewMisc : global::Xamarin.Forms.ContentPage {
        
        public ViewMisc() {
            this.InitializeComponent();
            // Bindings declared in the XAML resolve against this view model.
            this.BindingContext = new ViewModel.ViewModelMisc(this.Navigation);
        }
    }
}
