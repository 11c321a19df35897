/*
 * Page whose binding context is a ViewModelProgramRunFinish, built once in the constructor from
 * the page's Navigation and the run id.
 */
namespace PTTracker.Views
{
    using ViewModel;
    using Xamarin.Forms;

    /// <summary>
    /// ViewProgramRunFinish
    /// </summary>
    public partial class ViewProgramRunFinish : ContentPage
    {
        public ViewProgramRunFinish(int runId)
        {
            InitializeComponent();
            BindingContext = new ViewModelProgramRunFinish(Navigation, runId);
        }
    }
}
