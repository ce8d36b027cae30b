using System;
using System.Linq;

namespace Ralsarex.ZalviDex.Services
{
    /// <summary>
    /// Selects the reminder kind: daily pill intake or the pause period.
    /// </summary>
    public enum AlarmTypes
    {
        PILL_ALARM, PAUSE_ALARM
    }

    /// <summary>
    /// Describes a the service that manages all the pill daily alarms
    /// </summary>
    public interface IAlarmService
    {
        /// <summary>
        /// Indicates if the alarm is set
        /// </summary>
        bool AlarmIsOn { get; set; }

        /// <summary>
        /// Defines repetition minutes in case there is no response (tap) from the user
        /// </summary>
        int AlarmRepeatMinutes { get; set; }

        /// <summary>
        /// Set the reminder
        /// </summary>
        /// <param name="date">Date.</param>
        /// <param name="alarmType">Alarm type.</param>
        void SetReminder(DateTime date, AlarmTypes alarmType = AlarmTypes.PILL_ALARM);

        /// <summary>
        /// Cancels all the current reminderes
        /// </summary>
        void CancelAllReminderes();

        /// <summary>
        /// Gets or sets the name of the sound file to be played when the alarm is raised.
        /// </summary>
        /// <value>The name of the sound file.</value>
        string AlarmSoundFileName { get; set; }
    }
}
