/*
 * Holds state shared by the program-run view models: the run and run-detail records, navigation,
 * the repository, and the program and pain-level lists that pickers bind to. Each list and
 * selection setter ignores null, and choosing a program copies its id onto the run record.
 */
namespace PTTracker.ViewModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using PTTracker.Helpers;
    using PTTracker.Models;
    using PTTracker.Services;
    using Xamarin.Forms;

    public class ViewModelProgramRunBase : INotifyPropertyChanged
    {
        public ExerciseProgramRun _table;
        public ExerciseProgramRunDetail _tableDetail;
        public INavigation _navigation;
        public IRepositoryExercise _repository;

        private List<ExerciseProgram> _exercisePrograms;
        private ExerciseProgram _selectedItem;
        private List<PainLevel> _painLevels;

        public int RunId { get; set; }

        public List<ExerciseProgram> ExercisePrograms
        {
            get => _exercisePrograms;
            set
            {
                // Null is ignored, so a binding cannot clear a list that is already loaded.
                if (value == null)
                {
                    return;
                }

                _exercisePrograms = value;
                NotifyPropertyChanged();
            }
        }

        public ExerciseProgram SelectedProgramItem
        {
            get => _selectedItem;
            set
            {
                if (value == null)
                {
                    return;
                }

                _selectedItem = value;
                // _table must be assigned before a program is selected, because the id is written
                // straight onto it.
                _table.ExerciseProgramId = value.Id;
                NotifyPropertyChanged();
            }
        }

        public List<PainLevel> PainLevels
        {
            get => _painLevels;
            set
            {
                if (value == null)
                {
                    return;
                }

                _painLevels = value;
                NotifyPropertyChanged();
            }
        }

        public List<PainLevel> GetPainLevels()
        {
            // Reads the pain levels from GeneratePainLevels.UserPainLevels; PainLevels is not set
            // by this call.
            return GeneratePainLevels.UserPainLevels;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
