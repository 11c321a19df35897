/*
 * Builds the report menu page and binds it to a view model that receives the page's navigation.
 */
using Xamarin.Forms;
using PTTracker.ViewModel;

namespace PTTracker.Views
{
	public partial class ViewReportMenu : ContentPage
	{
		public ViewReportMenu()
		{
			InitializeComponent();
			BindingContext = new ViewModelReportMenu(this.Navigation);
		}
	}
}
