namespace PTTracker.Views
{
    using ViewModel;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// ViewProgramRunStart
    /// </summary>
    public partial class ViewProgramRunStart : ContentPage
    {
        public ViewProgramRunStart()
        {
            // Loads the XAML layout before the page is shown.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Each appearance builds a fresh view model from this page's Navigation, replacing any
            // earlier binding context and its state.
            BindingContext = new ViewModelProgramRunStart(Navigation);
        }
    }
}
