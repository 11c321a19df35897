using FluentValidation;

using PTTracker.Models;

namespace PTTracker.Validator
{
	/// <summary>
	/// Rules for starting a run: a program and a starting pain level chosen (both start unset).
	/// </summary>
	public class ValidatorProgramRunAdd : AbstractValidator<ExerciseProgramRun>
	{
		public ValidatorProgramRunAdd()
		{
			// An id of 0 or less means no program has been chosen.
			RuleFor(x => x.ExerciseProgramId).GreaterThan(0).WithMessage("Please select an exercise program");
			// 0 is a valid pain level; only a negative value fails, so the unset value has to be
			// below 0.
			RuleFor(x => x.PainLevelStart).GreaterThanOrEqualTo(0).WithMessage("Please select a starting pain level");
		}
	}

	/// <summary>
	/// Rules for finishing a run: an ending pain level chosen.
	/// </summary>
	public class ValidatorProgramRunUpdate : AbstractValidator<ExerciseProgramRun>
	{
		public ValidatorProgramRunUpdate()
		{
			// Same rule as the starting level: 0 passes, a negative value means none was chosen.
			RuleFor(x => x.PainLevelEnd).GreaterThanOrEqualTo(0).WithMessage("Please select an ending pain level");
		}
	}

	/// <summary>
	/// Rules for a set of a run that is recorded: it is no longer in its initial state.
	/// </summary>
	public class ValidatorProgramRunDetailUpdate : AbstractValidator<ExerciseProgramRunDetail>
	{
		public ValidatorProgramRunDetailUpdate()
		{
			// A set that is still in its initial state has not been recorded as done, partial or
			// skipped.
			RuleFor(x => x.Initial).Equal(false).WithMessage("Please mark the exercise set as done, partial or skipped");
		}
	}
}
