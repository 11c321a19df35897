/*
 * Code-behind for a content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PTTracker.Views
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExercise : ContentView
    {
        public ViewExercise()
        {
            // Builds the child elements defined in XAML.
            InitializeComponent ();
        }
    }
}
