/*
 * Page that keeps its run id and binds a list view model built from it when the page appears.
 */
namespace PTTracker.Views
{
    using ViewModel.Runs;
    using Xamarin.Forms;

    /// <summary>
    /// ViewProgramRunList
    /// </summary>
    public partial class ViewProgramRunList : ContentPage
    {
        private readonly int _runId;

        public ViewProgramRunList(int runId)
        {
            InitializeComponent();
            _runId = runId;
        }

        protected override void OnAppearing()
        {
            // This runs on each appearance, so returning to this page replaces the earlier view
            // model with a new one.
            BindingContext = new ViewModelProgramRunList(Navigation, _runId);
        }
    }
}
