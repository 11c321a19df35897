/*
 * Xamarin.Forms content page whose constructor builds its layout from XAML.
 */
using Xamarin.Forms;

namespace PTTracker
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
