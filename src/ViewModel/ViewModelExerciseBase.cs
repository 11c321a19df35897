/*
 * Shared base for the add and details exercise view models. It exposes the fields of the single
 * Exercise in _exercise as bindable properties and raises PropertyChanged on each set. Subclass
 * constructors assign _exercise, _exerciseNavigation and _exerciseRepository. The wrapper
 * properties read and write _exercise directly, so it must be set before any binding reads them.
 */
using System.ComponentModel;
using Xamarin.Forms;
using PTTracker.Models;
using PTTracker.Services;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.CompilerServices;

namespace PTTracker.ViewModel
{
	public class ViewModelExerciseBase : INotifyPropertyChanged
    {
        /// <summary>
        /// These are public fields set by subclasses. The wrappers keep no copies, so replacing
        /// _exercise changes what every property returns.
        /// </summary>
        public Exercise _exercise;
        public INavigation _exerciseNavigation;
        public IRepositoryExercise _exerciseRepository;


        public string Name
        {
            get
            {
                return _exercise.Name;
            }
            set
            {
                _exercise.Name = value;
                NotifyPropertyChanged();
            }
        }

        public string Link
        {
            get
            {
                return _exercise.Link;
            }
            set
            {
                _exercise.Link = value;
                NotifyPropertyChanged();
            }
        }

        public string Description
        {
            get
            {
                return _exercise.Description;
            }
            set
            {
                _exercise.Description = value;
                NotifyPropertyChanged();
            }
        }

        public int Repetitions
        {
            get
            {
                return _exercise.Repetitions;
            }
            set
            {
                _exercise.Repetitions = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Holds the message for the repetitions entry; the subclasses set it to an empty string
        /// when the count is valid.
        /// </summary>
        string _repetitionsError;
        public string RepetitionsError
        {
            get { return _repetitionsError; }
            set
            {
                _repetitionsError = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Written into Repetitions by the subclasses whenever the repetitions text is not a
        /// positive whole number; being negative, it never equals a valid count.
        /// </summary>
        public const int InvalidRepetitions = -234;
        public string HoldTimes
        {
            get
            {
                return _exercise.HoldTimes;
            }
            set
            {
                _exercise.HoldTimes = value;
                NotifyPropertyChanged();
            }
        }

        public string Sets
        {
            get
            {
                return _exercise.Sets;
            }
            set
            {
                _exercise.Sets = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Not tied to _exercise; a subclass or view assigns it separately.
        /// </summary>
        List<Exercise> _exerciseList;
        public List<Exercise> ExerciseList
        {
            get
            {
                return _exerciseList;
            }
            set
            {
                _exerciseList = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
