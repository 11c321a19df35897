using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PTTracker.ViewModel;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExerciseDetailPage : ContentPage
    {
        public ViewExerciseDetailPage(int contactID)
        {
            InitializeComponent();
            BindingContext = new ViewModelExerciseDetails(Navigation, contactID);
        }
    }
}
