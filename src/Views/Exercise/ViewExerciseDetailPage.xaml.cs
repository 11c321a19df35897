/*
 * Shows one exercise: the constructor's id and the page's Navigation go to a view model built once
 * per page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PTTracker.ViewModel;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExerciseDetailPage : ContentPage
    {
        public ViewExerciseDetailPage(int exerciseId)
        {
            InitializeComponent();
            BindingContext = new ViewModelExerciseDetails(Navigation, exerciseId);
        }
    }
}
