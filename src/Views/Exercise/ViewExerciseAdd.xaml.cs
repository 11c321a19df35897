/*
 * Xamarin.Forms page that binds to a new exercise-add view model while it is shown and drops that
 * binding once it is hidden.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PTTracker.ViewModel;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExerciseAdd : ContentPage
    {
        public ViewExerciseAdd()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Created anew on each appearance, so no view model instance carries over between
            // visits.
            BindingContext = new ViewModelExerciseAdd(Navigation);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            BindingContext = null;
        }
    }
}
