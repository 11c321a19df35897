/*
 * Code-behind page that loads its XAML first, then binds a new ViewModelDatabase built with this
 * page's own Navigation.
 */
namespace PTTracker.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ViewDatabase : global::Xamarin.Forms.ContentPage {
        
        public ViewDatabase() {
            this.InitializeComponent();
            this.BindingContext = new ViewModel.ViewModelDatabase(this.Navigation);
        }
    }
}
