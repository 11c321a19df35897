/*
 * Backs the report menu. Seven commands each push a report page built with a different
 * Report.ReportType, from DateOne through AllTime, onto the same navigation stack. No state beyond
 * the navigation is kept, and this class never calls NotifyPropertyChanged.
 */
using System.Windows.Input;

namespace PTTracker.ViewModel
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using PTTracker.Helpers;
    using PTTracker.Models;
    using PTTracker.ViewModel;
    using PTTracker.Views;
    using Xamarin.Forms;

    public class ViewModelReportMenu : INotifyPropertyChanged
    {
        public INavigation _navigation;

        public ViewModelReportMenu(INavigation navigation)
        {
            _navigation = navigation;

            // Each lambda captures a constant report type, so the page that opens depends only on
            // which command the view binds.
            DateOneCommand = new Command(async () => await ShowReport(Report.ReportType.DateOne));
            DateTwoCommand = new Command(async () => await ShowReport(Report.ReportType.DateTwo));

            DateWeek1Command = new Command(async () => await ShowReport(Report.ReportType.DateWeek1));
            DateWeek2Command = new Command(async () => await ShowReport(Report.ReportType.DateWeek2));
            DateWeek3Command = new Command(async () => await ShowReport(Report.ReportType.DateWeek3));
            DateMonthCommand = new Command(async () => await ShowReport(Report.ReportType.DateMonth));

            AllTimeCommand = new Command(async () => await ShowReport(Report.ReportType.AllTime));
        }


        public ICommand DateOneCommand { get; private set; }
        public ICommand DateTwoCommand { get; private set; }
        public ICommand DateWeek1Command { get; private set; }
        public ICommand DateWeek2Command { get; private set; }
        public ICommand DateWeek3Command { get; private set; }
        public ICommand DateMonthCommand { get; private set; }
        public ICommand AllTimeCommand { get; private set; }

        private async Task ShowReport(Report.ReportType reportType)
        {
            // The report type is passed to ViewReportMaster unchanged, and a new page is created
            // on every execution.
            await _navigation.PushAsync(new ViewReportMaster(reportType));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
