/*
 * Holds string constants whose values each equal their own field name. Senders and receivers read
 * these fields, so a message key is spelled in one place only.
 */
namespace Ralsarex.ZalviDex
{
    public class Messages
    {
        public static readonly string CYCLE_RESETED = "CYCLE_RESETED";
        public static readonly string APP_RESUMED = "APP_RESUMED";
        public static readonly string PILL_TIME_CHANGED = "PILL_TIME_CHANGED";
        public static readonly string REFRESH_AFTER_EDIT = "REFRESH_AFTER_EDIT";
        public static readonly string REFRESH_CALENDAR_ANDROID = "REFRESH_CALENDAR_ANDROID";
        public static readonly string REFRESH_CALENDAR_IOS = "REFRESH_CALENDAR_IOS";
        public static readonly string REFRESH_AFTER_NOTIFICATION = "REFRESH_AFTER_NOTIFICATION";
        /// <summary>
        /// Adding a key means adding a field whose value is distinct from all the others here.
        /// </summary>
        public static readonly string DATABASE_CHANGED = "DATABASE_CHANGED";
        public static readonly string MONTH_CHANGED = "MONTH_CHANGED";
        public static readonly string BLEED_CHANGED = "BLEED_CHANGED";
    }
}
