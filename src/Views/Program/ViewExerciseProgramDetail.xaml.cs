using PTTracker.ViewModel.Program;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExerciseProgramDetail : ContentPage
    {
        /// <summary>
        /// Builds the page's XAML-defined controls, then binds them to a view model for the given
        /// program id.
        /// </summary>
        public ViewExerciseProgramDetail(int programId)
        {
            InitializeComponent();
            // The view model receives this page's navigation and the program id, and the XAML
            // bindings resolve against it.
            this.BindingContext = new ViewModelExerciseProgramDetail(this.Navigation, programId);
        }
    }
}
