// Stand-ins for the phone's own services: the speaker (IAudio), analytics (ITrackService) and
// notifications (IAlarmService). Each prints what it does, since there is no real device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralsarex.ZalviDex;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;

namespace Phone
{
    public class PhoneAudio : IAudio
    {
        public void PlayAudioFile(string fileName) => Screen.Off("som toca " + fileName);
    }

    public class PhoneTrackService : ITrackService
    {
        public void TrackView(string viewName) => Screen.Off("tracking: tela " + viewName);

        public void TrackEvent(string eventName, string propertyName, string value) => Screen.Off($"tracking: evento {eventName} {propertyName}={value}");
    }

    /// <summary>
    /// The reminders: each one comes at its time (on the app's clock) with its message and sound;
    /// a pill reminder repeats every AlarmRepeatMinutes until it is replaced. While the alarm is
    /// off, as the phone's notifications, none is set and none comes: those set before are dropped.
    /// </summary>
    public class PhoneAlarmService : AlarmServiceBase, IAlarmService
    {
        readonly Dictionary<AlarmTypes, DateTime> reminders = new Dictionary<AlarmTypes, DateTime>();
        readonly Timer timer;

        public PhoneAlarmService()
        {
            keyValueStorageService = DependencyService.Get<IKeyValueStorage>();
            timer = new Timer(_ => MainThread.Post(Check), null, 1000, 1000);
        }

        public IReadOnlyDictionary<AlarmTypes, DateTime> Reminders => reminders;

        public void SetReminder(DateTime date, AlarmTypes alarmType = AlarmTypes.PILL_ALARM)
        {
            if (!AlarmIsOn)
                return;
            lock (reminders)
                reminders[alarmType] = date;
            Screen.Off($"lembrete marcado: {alarmType} em {date:dd/MM/yyyy HH:mm}");
        }

        public void CancelAllReminderes()
        {
            lock (reminders)
                reminders.Clear();
            Screen.Off("lembretes cancelados");
        }

        /// <summary>Brings every reminder whose time has come.</summary>
        public void Check()
        {
            var now = CalendarService.Now;
            List<KeyValuePair<AlarmTypes, DateTime>> due;
            lock (reminders)
                due = reminders.Where(r => r.Value <= now).ToList();

            // The switch is read from the preferences only when a reminder is due.
            if (due.Count > 0 && !AlarmIsOn)
            {
                lock (reminders)
                    reminders.Clear();
                return;
            }

            foreach (var reminder in due)
            {
                if (reminder.Key == AlarmTypes.PAUSE_ALARM)
                    Screen.Off($"notificação: {Resources.ALERT_TITLE_PAUSE_LAST_DAY} - {Resources.ALERT_MESSAGE_PAUSE_LAST_DAY} (som {AlarmSoundFileName})");
                else
                    Screen.Off($"notificação: {Resources.ALERT_MESSAGE_TIME_TO_TAKE_PILL} (som {AlarmSoundFileName})");

                lock (reminders)
                {
                    if (reminder.Key == AlarmTypes.PILL_ALARM)
                        reminders[reminder.Key] = reminder.Value.AddMinutes(Math.Max(1, AlarmRepeatMinutes) * Math.Floor((now - reminder.Value).TotalMinutes / Math.Max(1, AlarmRepeatMinutes) + 1));
                    else
                        reminders.Remove(reminder.Key);
                }
            }
        }
    }
}
