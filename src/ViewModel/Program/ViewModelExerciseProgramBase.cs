/*
 * Holds what the exercise program pages share: the ExerciseProgram being edited in _table, the
 * navigation and the repository, all set by the derived view models' constructors. Name and
 * SelectedExercises read and write straight through _table, so _table must be assigned before a
 * view binds to them. Change notifications go through NotifyPropertyChanged, which uses the
 * calling member's name unless a name is given.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PTTracker.Models;
using PTTracker.Services;
using Xamarin.Forms;

namespace PTTracker.ViewModel.Program
{
    public class ViewModelExerciseProgramBase : INotifyPropertyChanged
    {
        public ExerciseProgram _table;
        public INavigation _navigation;
        public IRepositoryExercise _repository;

        #region Bindings
        public string Name
        {
            get { return _table.Name; }
            set
            {
                _table.Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public List<int> SelectedExercises
        {
            // Nothing is stored here: each get asks _table for its exercise ids and each set
            // passes the list to SetExerciseIds, without raising PropertyChanged.
            get { return _table.GetExerciseIds(); }
            set { _table.SetExerciseIds(value); }
        }

        private List<Exercise> _exerciseList;
        public List<Exercise> ExerciseList
        {
            get { return _exerciseList; }
            set
            {
                _exerciseList = value;
                NotifyPropertyChanged("ExerciseList-Program");
            }
        }

        private List<ExerciseProgram> _exercisePrograms;
        public List<ExerciseProgram> ExercisePrograms
        {
            get { return _exercisePrograms; }
            set
            {
                // A null assignment is ignored and the previous list is kept.
                if (value != null)
                {
                    _exercisePrograms = value;
                    NotifyPropertyChanged("ExercisePrograms");
                }
            }
        }
        #endregion


        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
