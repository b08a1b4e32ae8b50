namespace ValreNex.Scheduling
{
	/// <summary>
	/// Schedule id values. The database assigns the id when a schedule is inserted.
	/// </summary>
	public static class ScheduleId
	{
		/// <summary>
		/// No id yet, as NomAccessor uses 0 for a schedule it has not found.
		/// </summary>
		public const int NULL = 0;
	}
}
