/*
 * Holds one calendar day's mood, flow, sex and symptom entries and persists each edit as soon as
 * it is made. Each command handler writes one field of DayStatus and calls SaveDayStatus.
 * SaveDayStatus then deletes or saves the row, syncs the cycle's bleed days and broadcasts refresh
 * messages. After saving, the handler raises a change notice for the matching text property, which
 * rereads DayStatus. Both constructors leave DayStatus non-null, so the text getters can read it
 * directly.
 */
using System;

using Xamarin.Forms;

using Ralsarex.ZalviDex;
using Ralsarex.ZalviDex.Controls;
using Ralsarex.ZalviDex.Services;

namespace Ralsarex.ZalviDex.ViewModels
{
    /// <summary>
    /// Day Agenda view model. Describes day status and observations
    /// </summary>
    public class AgendaDayStatusViewModel : BaseViewModel
    {
        private INavigation navigation;
        /// <summary>
        /// A new AgendaService per view model; it handles both saving and deleting, and it is also
        /// the sender of the calendar refresh messages.
        /// </summary>
        private AgendaService agendaService;

        // User command to change day status
        public Command<MoodStatus> ChangeMoodCommand { get; set; }
        public Command<FlowStatus> ChangeFlowCommand { get; set; }
        /// <summary>
        /// Sex arrives as a string from the view and is parsed in ChangeSex, unlike the other
        /// commands, which are bound to enum values.
        /// </summary>
        public Command<string> ChangeSexCommand { get; set; }
        public Command<ObservationsStatus> ChangeSymptomCommand { get; set; }

        /// <summary>
        /// The day agenda status
        /// </summary>
        public PillCalendarDay DayStatus { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// MoodStatus.None and any unlisted value fall through to an empty string, so a day with no
        /// mood shows no label.
        /// </summary>
        public string MoodText
        {
            get
            {
                switch (DayStatus.Mood)
                {
                    case MoodStatus.Happy_Willing:
                        return Resources.MoodStatus_Happy_Willing;
                    case MoodStatus.Sad:
                        return Resources.MoodStatus_Sad;
                    case MoodStatus.Libidinous:
                        return Resources.MoodStatus_Libidinous;
                    case MoodStatus.Forgotten:
                        return Resources.MoodStatus_Forgotten;
                    case MoodStatus.Stressed_Tense:
                        return Resources.MoodStatus_Stressed_Tense;
                    case MoodStatus.Exhausted_Sleepy:
                        return Resources.MoodStatus_Exhausted_Sleepy;

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Only separates "no flow" from "any flow", so every non-None FlowStatus gives the same
        /// text.
        /// </summary>
        public string FlowText => DayStatus.Flow == FlowStatus.None ? Resources.SexText_No : Resources.SexText_Yes;
        public string SexText => DayStatus.HadSex ? Resources.SexText_Yes : Resources.SexText_No;
        /// <summary>
        /// Like MoodText, ObservationsStatus.None and any unlisted value give an empty string.
        /// </summary>
        public string SymptomText
        {
            get
            {
                switch (DayStatus.Observation)
                {
                    case ObservationsStatus.Headache:
                        return Resources.ObservationsStatus_Headache;
                    case ObservationsStatus.Irregular_Appetite:
                        return Resources.ObservationsStatus_Irregular_Appetite;
                    case ObservationsStatus.Sleepy:
                        return Resources.ObservationsStatus_Sleepy;
                    case ObservationsStatus.Acne:
                        return Resources.ObservationsStatus_Acne;
                    case ObservationsStatus.Weight_Gain:
                        return Resources.ObservationsStatus_Weight_Gain;
                    case ObservationsStatus.Breast_Tenderness:
                        return Resources.ObservationsStatus_Breast_Tenderness;
                    case ObservationsStatus.Cramps:
                        return Resources.ObservationsStatus_Cramps;
                    case ObservationsStatus.Nausea:
                        return Resources.ObservationsStatus_Nausea;
                    case ObservationsStatus.Constipation:
                        return Resources.ObservationsStatus_Constipation;

                    default:
                        return "";
                }
            }
        }

        public AgendaDayStatusViewModel(INavigation navigation, DateTime day)
        {
            this.navigation = navigation;
            agendaService = new AgendaService();

            // A new day starts with every field at its default, which is exactly the state
            // SaveDayStatus treats as "delete". So nothing is stored until the user sets a value
            // other than the default.
            DayStatus = new PillCalendarDay
            {
                Date = day,
                Flow = FlowStatus.None,
                HadSex = false,
                Mood = MoodStatus.None,
                Observation = ObservationsStatus.None
            };

            ChangeMoodCommand = new Command<MoodStatus>(ChangeMood);
            ChangeFlowCommand = new Command<FlowStatus>(ChangeFlow);
            ChangeSexCommand = new Command<string>(ChangeSex);
            ChangeSymptomCommand = new Command<ObservationsStatus>(ChangeSymptom);

            // Resources.Date receives the day number and the full month name in the current
            // culture; for March 14 these are 14 and the culture's name for March.
            Title = string.Format(Resources.Date, day.Day, day.ToString("MMMM"));

        }
        public AgendaDayStatusViewModel(INavigation navigation, PillCalendarDay dayStatus)
        {
            this.navigation = navigation;
            agendaService = new AgendaService();

            // Keeps the caller's instance rather than a copy, so every change made through the
            // commands also shows in the object that was passed in.
            DayStatus = dayStatus;

            ChangeMoodCommand = new Command<MoodStatus>(ChangeMood);
            ChangeFlowCommand = new Command<FlowStatus>(ChangeFlow);
            ChangeSexCommand = new Command<string>(ChangeSex);
            ChangeSymptomCommand = new Command<ObservationsStatus>(ChangeSymptom);

            Title = string.Format(Resources.Date, dayStatus.Date.Day, dayStatus.Date.ToString("MMMM"));

        }

        /// <summary>
        /// Save (update) Day Agenda status to database
        /// </summary>
        private void SaveDayStatus()
        {
            // Note 09/04/2018 (Patch)
            // If day->update where every fields are default, we must delete row
            // This bug is due to fact that day->edit remove day and save new day,
            // because Day row is missing Id (actually day.Id = 0).
            if (DayStatus.Mood == MoodStatus.None
                && DayStatus.Flow == FlowStatus.None
                && DayStatus.Observation == ObservationsStatus.None
                && !DayStatus.HadSex)
            {
                // Every field is back to its default, so the row is removed rather than stored
                // empty. Setting one value and then clearing it again therefore leaves no row.
                agendaService.DeleteDayStatus(DayStatus);
            }
            else
            {
                agendaService.SaveDayStatus(DayStatus);
            }

            // Any flow other than None marks the date as a bleed day for the cycle service;
            // clearing the flow removes it. This runs on every save, even when only mood or
            // symptom changed.
            if (DayStatus.Flow != FlowStatus.None)
            {
                CycleService.Instance.AddBleedDay(DayStatus.Date);
            }
            else
            {
                CycleService.Instance.RemoveBleedDay(DayStatus.Date);
            }

            // Android listeners are sent a separate calendar-refresh message; every other platform
            // gets the generic database-changed message instead.
            if (Device.RuntimePlatform == "Android")
            {
                MessagingCenter.Send(agendaService, Messages.REFRESH_CALENDAR_ANDROID);
            }
            else
            {
                MessagingCenter.Send(agendaService, Messages.DATABASE_CHANGED);
            }
             
            // Bleeding day color may have changed, so let page know it
            MessagingCenter.Send(this, Messages.BLEED_CHANGED);
        }

        /// <summary>
        /// Change and save Day mood to database
        /// </summary>
        /// <param name="moodStatus">The newly selected Day mood</param>
        void ChangeMood(MoodStatus moodStatus)
        {
            // The field is set before saving because SaveDayStatus reads the whole DayStatus to
            // choose between delete and save. The notice comes last so the text reflects the
            // stored value.
            DayStatus.Mood = moodStatus;
            SaveDayStatus();
            NotifyPropertyChanged(nameof(MoodText));
        }
        /// <summary>
        /// Change and save Day flow to database
        /// </summary>
        /// <param name="flowStatus">The newly selected Day flow</param>
        void ChangeFlow(FlowStatus flowStatus)
        {

            DayStatus.Flow = flowStatus;
            SaveDayStatus();

            NotifyPropertyChanged(nameof(FlowText));
        }

        void ChangeSex(string hadSex)
        {
            // Convert.ToBoolean accepts "True" or "False" in any casing and returns false for
            // null. Any other string throws a FormatException, and in that case nothing is saved.
            bool sex = Convert.ToBoolean(hadSex);
            DayStatus.HadSex = sex;
            SaveDayStatus();
            NotifyPropertyChanged(nameof(SexText));
        }
        void ChangeSymptom(ObservationsStatus observationsStatus)
        {
            // Only one observation is kept per day, so choosing a new symptom replaces the
            // previous one.
            DayStatus.Observation = observationsStatus;
            SaveDayStatus();
            NotifyPropertyChanged(nameof(SymptomText));
        }

    }
}
