/*
 * Classifies how one interval sits against another: the tens digit places the start and the units
 * digit the end (1 before, 2 at start, 3 during, 4 at end, 5 after), so 13 starts before and ends
 * during.
 */
namespace Framework.Interfaces.Time
{
    public enum TimeIntervalComparison
    {
        None =                          0,
        CompletelyBefore =             11,
        StartsBeforeEndsAtStart =      12,
        StartsBeforeEndsDuring =       13,
        StartsBeforeEndsWith =         14,
        StartsBeforeEndsAfter =        15,
        StartsWithEndsImmediately =    22,
        StartsWithEndsDuring =         23,
        StartsWithEndsWith =           24,
        StartsWithEndsAfter =          25,
        StartsDuringEndsDuring =       33,
        StartsDuringEndsWith =         34,
        StartsDuringEndsAfter =        35,
        StartsAtEndEndsImmediately =   44,
        StartsAtEndEndsAfter =         45,
        CompletelyAfter =              55
    } // enum
} // namespace Framework.Interfaces.Time
