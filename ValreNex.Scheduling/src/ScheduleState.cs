/*
 * Lifecycle states that Schedule.UpdateState moves between; TASK_STATE_ENABLED aliases Active.
 */
namespace ValreNex.Scheduling
{
	public enum ScheduleState
	{
		Added = 0,
		Active = 1,
		InactiveTransition = 2,
		InvalidTransition = 3,
		Deleted = 4,
		InactiveSteadyState = 5,
		InvalidSteadyState = 6,
		TASK_STATE_ENABLED = Active,
	}
}
