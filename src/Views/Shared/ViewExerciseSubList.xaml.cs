/*
 * Wraps an exercise list defined in XAML and clears each row selection right after it is made.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PTTracker.Models;

namespace PTTracker.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExerciseSubList : ContentView
    {
        public ViewExerciseSubList()
        {
            // This must run first because it creates the ExerciseList element that is subscribed
            // to below.
            InitializeComponent();

            // Clearing the selection re-raises ItemSelected with a null item, and assigning null
            // again then changes nothing.
            ExerciseList.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };

        }
    }
}
