/*
 * Code-behind for a page that builds a new ViewModelExerciseList, given the page's navigation,
 * each time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PTTracker.ViewModel;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExerciseList : ContentPage
    {
        public ViewExerciseList()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.BindingContext = new ViewModelExerciseList(base.Navigation);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clearing the context on disappearing means the next appearance binds to a freshly
            // built view model.
            base.BindingContext = null;
        }
    }
}
