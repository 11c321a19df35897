using Xamarin.Forms;

namespace PTTracker.Behavior
{
    /// <summary>
    /// Putting Numeric entries in the position where they are in a particular
    /// age group, like 20-29 and have the fixed portion set in the numeric
    /// was unappealing, so I finally rolled my own sort of behavior class.
    /// Only issue with this solution is you can still enter invalid numbers
    /// yet that the entry will turn red and tell you your are way off base
    /// no excuse for not having a valid value on this field.
    /// </summary>
    public static class BehaviorNumericValidation
    {
        /// <summary>
        /// Gets the attach behavior.
        /// </summary>
        /// <returns><c>true</c>, if attach behavior was gotten, <c>false</c> otherwise.</returns>
        /// <param name="view">View.</param>
        public static bool GetAttachBehavior(BindableObject view)
        {
            // Views that never set the property read the default false from CreateAttached.
            return (bool)view.GetValue(AttachBehaviorProperty);
        }

        /// <summary>
        /// Sets the attach behavior.
        /// </summary>
        /// <param name="view">View.</param>
        /// <param name="value">If set to <c>true</c> value.</param>
        public static void SetAttachBehavior(BindableObject view, bool value)
        {
            view.SetValue(AttachBehaviorProperty, value);
        }

        /// <summary>
        /// Creates the attach behavior.
        /// </summary>
        /// <uses>
        /// Just add the following snippet.
        /// local:BehaviorNumericValidation.AttachBehavior="true"
        /// </uses>
        public static readonly BindableProperty AttachBehaviorProperty =
            BindableProperty.CreateAttached("AttachBehavior",
                                            typeof(bool),
                                            typeof(BehaviorNumericValidation),
                                            false,
                                            propertyChanged: OnAttachBehaviorChanged);

        /// <summary>
        /// Raises the attach behavior changed event.
        /// </summary>
        /// <param name="bindable">Bindable for the object.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void OnAttachBehaviorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Only Entry views are handled; setting the property on any other view has no effect.
            var entry = bindable as Entry;
            if (entry == null)
            {
                return;
            }

            // The property is declared as bool, so newValue is always a boxed bool here.
            var attachBehavior = (bool)newValue;

            if (attachBehavior)
            {
                // The handler is static, so no instance is held by the entry's event.
                entry.TextChanged += OnEntryTextChanged;
            }
            else
            {
                // Detaching stops further checks but leaves whatever TextColor was last set,
                // including red.
                entry.TextChanged -= OnEntryTextChanged;
            }
        }

        /// <summary>
        /// Raises the entry text changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        private static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Empty or null text fails the parse, so clearing the entry turns it red. Decimals
            // like "2.5" and values beyond the int range also fail.
            var isThatAnInt = IsThatAnInt(args.NewTextValue);

            ((Entry)sender).TextColor = isThatAnInt ? Color.Default : Color.Red;
        }

        /// <summary>
        /// Determines if this particular value is an int or not.
        /// </summary>
        /// <param name="questionableText">Questionable text.</param>
        /// <returns>True if the value is valid.</returns>
        public static bool IsThatAnInt(string questionableText)
        {
            // Uses the current culture; a leading sign and surrounding whitespace are accepted.
            return (int.TryParse(questionableText, out _));
        }

        /// <summary>
        /// Determines whether this instance get that possible value as an int.
        /// </summary>
        /// <returns>The that possible value as an int.</returns>
        /// <param name="questionableText">Questionable text.</param>
        public static int? GetThatPossibleValueAsAnInt(string questionableText)
        {
            // "42" gives 42, while "abc", "" or null give null, so callers can tell an invalid
            // value from a real zero.
            if(int.TryParse(questionableText, out int targetInt))
            {
                return targetInt;
            }
            
            return null;
        }
    }
}
