/*
 * Page code-behind that builds its XAML view and binds a new add-program view model, given the
 * page's navigation, whenever it appears.
 */
using PTTracker.ViewModel;
using PTTracker.ViewModel.Program;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExerciseProgramAdd : ContentPage
    {
        public ViewExerciseProgramAdd()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, so returning to the page replaces the previous view model
            // and any state it held.
            BindingContext = new ViewModelExerciseProgramAdd(this.Navigation);
        }
    }
}
