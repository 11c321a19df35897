/*
 * Backs the report page for one program run. The constructor opens a connection, and FetchData
 * copies the given ExerciseProgramRunPlus into the bindable name, start and end times and pain
 * levels. It then loads the run's detail rows from the repository using the run's Id. If the
 * connection fails, the error is passed to App.DatabaseError and nothing is loaded, so every
 * binding keeps its default value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PTTracker.Models;
using PTTracker.Services;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace PTTracker.ViewModel.Report
{
    public class ViewModelReportDetail : INotifyPropertyChanged
    {
        public INavigation _navigation;
        public IRepositoryExercise _repository;

        public ViewModelReportDetail(INavigation navigation, ExerciseProgramRunPlus runPlus)
        {
            _navigation = navigation;

            GetMyDBConnection getConn = new GetMyDBConnection();
            if (getConn == null || getConn.Connection == null)
            {
                string verNum = VersionTracking.CurrentVersion;
                string errMsg = "No error message";

                if (getConn.ConnException != null &&
                   !string.IsNullOrEmpty(getConn.ConnException.Message))
                {
                    errMsg = getConn.ConnException.Message;
                }

                App.DatabaseError(verNum, "ViewModelReportDetail() constructor", errMsg);
                return;
            }
            _repository = new RepositoryExercise(getConn.Connection);
            FetchData(runPlus);
        }

        private void FetchData(ExerciseProgramRunPlus runPlus)
        {
            // SelectedItem must be set first, since SetRunBinders reads every value from it.
            SelectedItem = runPlus;
            SetRunBinders();
            // Detail rows come from GetProgramRunDetailsPlusOrderByFinish for this run's Id; a
            // null result leaves RunDetails unchanged.
            RunDetails = _repository.GetProgramRunDetailsPlusOrderByFinish(runPlus.Id);
        }

        private void SetRunBinders()
        {
            // Each assignment raises its own PropertyChanged, so the header fields refresh one by
            // one from the run passed to the constructor.
            SetName = SelectedItem.Name;
            RunDateTimeStart = SelectedItem.RunDateTimeStart;
            PainStart = SelectedItem.PainLevelStart;
            RunDateTimeEnd = SelectedItem.RunDateTimeEnd;
            PainEnd = SelectedItem.PainLevelEnd;
        }

        #region Bindings

        /// <summary>
        /// Plain auto-property that raises no notification; the view gets the run's values through
        /// the separate bound properties set from it.
        /// </summary>
        public ExerciseProgramRunPlus SelectedItem { get; set; }

        private List<ExerciseProgramRunDetailPlus> _runDetail;
        public List<ExerciseProgramRunDetailPlus> RunDetails
        {
            get { return _runDetail; }
            set
            {
                // Null is ignored, so RunDetails keeps its previous list, or stays null if none
                // was ever set.
                if (value != null)
                {
                    _runDetail = value;
                    NotifyPropertyChanged("RunDetails");
                }
            }
        }

        private string _setName;
        public string SetName
        {
            get { return _setName; }
            set
            {
                _setName = value;
                NotifyPropertyChanged("SetName");
            }
        }

        private DateTime _runDateStart;
        public DateTime RunDateTimeStart
        {
            get { return _runDateStart; }
            set
            {
                _runDateStart = value;
                NotifyPropertyChanged("RunDateTimeStart");
            }
        }

        public int _painStart;
        public int PainStart
        {
            get { return _painStart; }
            set
            {
                _painStart = value;
                NotifyPropertyChanged("PainStart");
            }
        }

        private DateTime _runDateEnd;
        public DateTime RunDateTimeEnd
        {
            get { return _runDateEnd; }
            set
            {
                _runDateEnd = value;
                NotifyPropertyChanged("RunDateTimeEnd");
            }
        }

        private int _painEnd;
        public int PainEnd
        {
            get { return _painEnd; }
            set
            {
                _painEnd = value;
                NotifyPropertyChanged("PainEnd");
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass explicit names; the CallerMemberName default applies only when no name is
        /// given.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
