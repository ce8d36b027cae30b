/*
 * Enums for a day's place in the cycle and a pill's taken state.
 */
namespace Ralsarex.ZalviDex
{
    public enum DayStatus
    {
        NORMAL, PAUSE_START, CYCLE_START
    }

    public enum PillStatus
    {
        NOT_TAKEN_YET, LATE24, TAKEN, TAKEN_LATE, JUMPED
    }
}
