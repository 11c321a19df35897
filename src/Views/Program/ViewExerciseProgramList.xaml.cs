/*
 * Page code-behind that loads its compiled XAML, then binds a new program-list view model, given
 * the page's navigation, each time it appears.
 */
using PTTracker.ViewModel.Program;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExerciseProgramList : ContentPage
    {
        public ViewExerciseProgramList()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, so returning to this page replaces the binding context
            // with a new view model.
            this.BindingContext = new ViewModelExerciseProgramList(this.Navigation);
        }
    }
}
