/*
 * A Xamarin.Forms content view whose layout comes from its paired XAML.
 */
using Xamarin.Forms;

namespace PTTracker.Views
{
    public partial class ViewExerciseCard : ContentView
    {
        public ViewExerciseCard()
        {
            // Builds the XAML elements; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
