using System.Collections.Generic;
using FluentValidation;

using PTTracker.Models;

namespace PTTracker.Validator
{
	/// <summary>
	/// Rules for a new exercise program: a name not used yet.
	/// </summary>
	public class ValidatorExerciseProgramAdd : AbstractValidator<ExerciseProgram>
	{
		public ValidatorExerciseProgramAdd(IList<string> names)
		{
			RuleFor(x => x.Name).NotEmpty().WithMessage("Please enter a name for the exercise program")
				.Must(name => !names.Contains(name)).WithMessage("This exercise program name is already used, please enter another one");
		}
	}

	/// <summary>
	/// Rules for an exercise program that is updated: a name.
	/// </summary>
	public class ValidatorExerciseProgramUpdate : AbstractValidator<ExerciseProgram>
	{
		public ValidatorExerciseProgramUpdate()
		{
			// No check against other program names here, unlike the add rule.
			RuleFor(x => x.Name).NotEmpty().WithMessage("Please enter a name for the exercise program");
		}
	}
}
