using System.Collections.Generic;
using FluentValidation;

using PTTracker.Models;

namespace PTTracker.Validator
{
	/// <summary>
	/// Rules for a new exercise set: a name not used yet, and a positive repetition count.
	/// </summary>
	public class ValidatorExerciseAdd : AbstractValidator<Exercise>
	{
		public ValidatorExerciseAdd(IList<string> names)
		{
			RuleFor(x => x.Name).NotEmpty().WithMessage("Please enter a name for the exercise set")
				.Must(name => !names.Contains(name)).WithMessage("This exercise set name is already used, please enter another one");
			// Rejects zero as well as negative counts.
			RuleFor(x => x.Repetitions).GreaterThan(0).WithMessage("Please enter a positive number as the repetition count");
		}
	}

	/// <summary>
	/// Rules for an exercise set that is updated: a name, and a positive repetition count.
	/// </summary>
	public class ValidatorExerciseUpdate : AbstractValidator<Exercise>
	{
		public ValidatorExerciseUpdate()
		{
			// No uniqueness check on update, so a set whose name is unchanged still passes.
			RuleFor(x => x.Name).NotEmpty().WithMessage("Please enter a name for the exercise set");
			RuleFor(x => x.Repetitions).GreaterThan(0).WithMessage("Please enter a positive number as the repetition count");
		}
	}
}
