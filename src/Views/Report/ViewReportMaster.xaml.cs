/*
 * Shows a report page whose view model gets a start date worked out once from the chosen report
 * type, counted back from the current time, or DateTime.MinValue for AllTime.
 */
using PTTracker.Models;
using PTTracker.ViewModel;
using PTTracker.ViewModel.Report;
using System;
using Xamarin.Forms;

namespace PTTracker.Views
{
    public partial class ViewReportMaster : ContentPage
    {
        private DateTime _dateTime;

        public ViewReportMaster(ReportType reportType)
        {
            InitializeComponent();
            _dateTime = CalculateStartDate(reportType);
        }

        protected override void OnAppearing()
        {
            // A new view model is built on every appearance, but the date stays the one set at
            // construction, so a DateWeek1 page shown again later still starts seven days before
            // it was created.
            BindingContext = new ViewModelReportMaster(Navigation, _dateTime);
        }

        private DateTime CalculateStartDate(ReportType reportType)
        {
            switch (reportType)
            {
                case ReportType.DateOne:
                    return DateTime.Now.AddDays(-2);
                case ReportType.DateTwo:
                    return DateTime.Now.AddDays(-5);
                case ReportType.DateWeek1:
                    return DateTime.Now.AddDays(-7);
                case ReportType.DateWeek2:
                    return DateTime.Now.AddDays(-14);
                case ReportType.DateWeek3:
                    return DateTime.Now.AddDays(-21);
                case ReportType.DateMonth:
                    return DateTime.Now.AddMonths(-1);
                case ReportType.AllTime:
                    return DateTime.MinValue;
                default:
                    // Any other value falls back to seven days back, the same as DateWeek1.
                    System.Console.WriteLine("Invalid reporting date. Using a week");
                    return DateTime.Now.AddDays(-7);
            }
        }
    }
}
