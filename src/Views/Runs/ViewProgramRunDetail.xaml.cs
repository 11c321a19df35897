/*
 * Page whose binding context is a ViewModelProgramRunDetail, built once in the constructor from
 * the page's Navigation and the run detail id.
 */
namespace PTTracker.Views
{
    using ViewModel;
    using Xamarin.Forms;

    /// <summary>
    /// ViewProgramRunDetail
    /// </summary>
    public partial class ViewProgramRunDetail : ContentPage
    {
        public ViewProgramRunDetail(int runDetailId)
        {
            InitializeComponent();
            BindingContext = new ViewModelProgramRunDetail(Navigation, runDetailId);
        }
    }
}
