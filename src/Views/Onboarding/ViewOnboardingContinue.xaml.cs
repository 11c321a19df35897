/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PTTracker.Views{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewOnboardingContinue : ContentView {

        public ViewOnboardingContinue () {

            // Builds the XAML-declared elements; they don't exist before this call.
            InitializeComponent ();

        }
    }

}
