/*
 * Shows one exercise program run in detail: the constructor keeps the run, and each appearance
 * binds a view model built from it and the page's navigation.
 */
using PTTracker.Models;
using PTTracker.ViewModel.Report;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewReportDetail : ContentPage
    {
        ExerciseProgramRunPlus _runPlus = null;

        public ViewReportDetail(ExerciseProgramRunPlus runPlus)
        {
            InitializeComponent();

            _runPlus = runPlus;

            // remove highlight color when item is selected
            DetailsList.ItemSelected += (sender, e) => ((ListView)sender).SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            // A new view model is built on every appearance, so returning to this page rebinds
            // fresh state from the same run.
            BindingContext = new ViewModelReportDetail(Navigation, _runPlus);
        }
    }
}
