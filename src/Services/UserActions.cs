namespace Ralsarex.ZalviDex.Services
{
    /// <summary>
    /// Defines the actions for the user notification
    /// </summary>
    public enum UserActions
    {
        /// <summary>
        /// User is waiting for the next pill. User has to take/delay nothing
        /// </summary>
        WAIT_NEXT_PILL,

        /// <summary>
        /// User should take one pill at least one hour before the indicated time
        /// </summary>
        SHOULD_TAKE_ONE_PILL_1H,

        /// <summary>
        /// User should take one pill now or delay
        /// </summary>
        SHOULD_TAKE_ONE_PILL,

        /// <summary>
        /// User should take two pills now or delay
        /// </summary>
        SHOULD_TAKE_TWO_PILLS,

        /// <summary>
        /// User should take two pills or start the pause between 3rd and 13th days of cycle
        /// </summary>
        SHOULD_TAKE_TWO_PILLS_OR_PAUSE,

        /// <summary>
        /// User should pause or take the last pill. He has only 12 hours left
        /// </summary>
        SHOULD_PAUSE_NEAR_END,

        /// <summary>
        /// User should pause since it will be normal in the middle of the cycle
        /// </summary>
        SHOULD_PAUSE,

        /// <summary>
        /// User should pause or take one more pill today
        /// </summary>
        SHOULD_PAUSE_PLUS_ONE_PILL,

        /// <summary>
        /// USer should pause or take two more pills today
        /// </summary>
        SHOULD_PAUSE_PLUS_TWO_PILLS,

        /// <summary>
        /// User should recycle. He should register it
        /// </summary>
        SHOULD_RECYCLE,

        /// <summary>
        /// User reached the end of the cycle. Warn that he should pause or recycle
        /// </summary>
        END_OF_CYCLE,

        /// <summary>
        /// User is at pause since days 25 to 30. Give notice.
        /// </summary>
        AT_PAUSE
    }
}
