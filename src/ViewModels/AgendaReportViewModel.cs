/*
 * Builds the counts behind the monthly or yearly agenda report. The constructor picks up the
 * current cycle phase and loads every count at once, so values exist before any binding reads
 * them. Each count is paired with a Has flag that is true only when the count is above zero, so
 * the page can hide empty rows. The flow total is summed from the three flow counts instead of
 * being queried. These properties raise no change notifications, so a later LoadData call changes
 * values without telling the view.
 */
using SQLite;
using System;
using System.ComponentModel;
using Ralsarex.ZalviDex.Services;
using Ralsarex.ZalviDex.Controls;

namespace Ralsarex.ZalviDex.ViewModels
{
    public class AgendaReportViewModel : BaseViewModel, INotifyPropertyChanged
    {
        CycleService cycleService;
        AgendaService agendaService;
        public CyclePhases Phase { get; private set; }
        public String Title { get; set; }
        public String CurrentPeriod { get; set; }

        public bool ShowYearReport { get; set; }

        public bool HasReport { get; set; }

        #region Mood
        public int HappyDays { get; set; }
        public bool HasHappyDays { get; set; }
        public int LibidinousDays { get; set; }
        public bool HasLibidinousDays { get; set; }
        public int ForgottenDays { get; set; }
        public bool HasForgottenDays { get; set; }
        public int StressedDays { get; set; }
        public bool HasStressedDays { get; set; }
        public int ExhausteddDays { get; set; }
        public bool HasExhaustedDays { get; set; }
        public int SadDays { get; set; }
        public bool HasSadDays { get; set; }
        #endregion

        #region Flow
        public int LowFlowDays { get; set; }
        public bool HasLowFlowDays { get; set; }
        public int ModerateFlowDays { get; set; }
        public bool HasModerateFlowDays { get; set; }
        public int HighFlowDays { get; set; }
        public bool HasHighFlowDays { get; set; }
        public int FlowDays { get; set; }
        public bool HasFlowDays { get; set; }
        #endregion

        #region Observations
        public int HeadacheDays { get; set; }
        public bool HasHeadacheDays { get; set; }
        public int Irregular_AppetiteDays { get; set; }
        public bool HasIrregular_AppetiteDays { get; set; }
        public int SleepyDays { get; set; }
        public bool HasSleepyDays { get; set; }
        public int AcneDays { get; set; }
        public bool HasAcneDays { get; set; }
        public int Weight_GainDays { get; set; }
        public bool HasWeight_GainDays { get; set; }
        public int Breast_TendernessDays { get; set; }
        public bool HasBreast_TendernessDays { get; set; }
        public int CrampsDays { get; set; }
        public bool HasCrampsDays { get; set; }
        public int NauseaDays { get; set; }
        public bool HasNauseaDays { get; set; }
        public int ConstipationDays { get; set; }
        public bool HasConstipationDays { get; set; }
        #endregion

        public AgendaReportViewModel(DateTime startDate, bool fullYear = false)
        {
            cycleService = CycleService.Instance;
            Phase = cycleService.Phase;
            agendaService = new AgendaService();
            // Set to the opposite of fullYear: true while a monthly report is shown and false for
            // the yearly one.
            ShowYearReport = !fullYear;
            LoadData(startDate,fullYear);
          
        }

        /// <summary>
        /// Each count is a separate repository query over the same date range, from startDate up
        /// to endDate not included, so a report runs twenty queries.
        /// </summary>
        public void LoadData(DateTime startDate, bool fullYear)
        {
            DateTime endDate;

            if (fullYear)
            {
                this.Title = Resources.Agenda_Year_Report;
                this.CurrentPeriod = $"{Resources.Agenda_Year} {startDate.Year}";
                // The yearly range runs from startDate to 31 December of its year, included, so a
                // startDate later than 1 January shortens the year.
                endDate = new DateTime(startDate.Year + 1, 1, 1);
            }
            else
            {
                this.Title = Resources.Agenda_Report;
                // The "MMMM" format gives the full month name in the current culture, placed
                // before the localized word and the year.
                this.CurrentPeriod = $"{startDate.ToString("MMMM")} {Resources.Agenda_From} {startDate.Year}";
                // A start of 1 March gives 1 March to 31 March, included. A start of 15 January
                // gives 15 January to 14 February instead.
                endDate = startDate.AddMonths(1);
            }

            // Unfiltered call: any stored day in the range counts, so HasReport is false only when
            // the range holds no day records at all.
            this.HasReport = agendaService.GetDayStatusReport(startDate, endDate) > 0;

            //Mood
            HappyDays = agendaService.GetDayStatusReport(startDate, endDate, mood: Controls.MoodStatus.Happy_Willing);
            this.HasHappyDays = HappyDays > 0;

            this.LibidinousDays = agendaService.GetDayStatusReport(startDate, endDate, mood: Controls.MoodStatus.Libidinous);
            this.HasLibidinousDays = this.LibidinousDays > 0;

            this.ForgottenDays = agendaService.GetDayStatusReport(startDate, endDate, mood: Controls.MoodStatus.Forgotten);
            this.HasForgottenDays = this.ForgottenDays > 0;

            this.StressedDays = agendaService.GetDayStatusReport(startDate, endDate, mood: Controls.MoodStatus.Stressed_Tense);
            this.HasStressedDays = this.StressedDays > 0;

            // The count is stored in ExhausteddDays while its flag is HasExhaustedDays; bindings
            // must use these exact names.
            this.ExhausteddDays = agendaService.GetDayStatusReport(startDate, endDate, mood: Controls.MoodStatus.Exhausted_Sleepy);
            this.HasExhaustedDays = this.ExhausteddDays > 0;

            this.SadDays = agendaService.GetDayStatusReport(startDate, endDate, mood: Controls.MoodStatus.Sad);
            this.HasSadDays = this.SadDays > 0;

            //Flow
            this.LowFlowDays = agendaService.GetDayStatusReport(startDate, endDate, flow: Controls.FlowStatus.Low);
            this.HasLowFlowDays = this.LowFlowDays > 0;

            this.ModerateFlowDays = agendaService.GetDayStatusReport(startDate, endDate, flow: Controls.FlowStatus.Moderate);
            this.HasModerateFlowDays = this.ModerateFlowDays > 0;

            this.HighFlowDays = agendaService.GetDayStatusReport(startDate, endDate, flow: Controls.FlowStatus.High);
            this.HasHighFlowDays = this.HighFlowDays > 0;


            // Summed instead of queried, so it covers only the three levels; with 2 low, 3
            // moderate and 0 high days, FlowDays is 5 and HasFlowDays is true.
            this.FlowDays = this.LowFlowDays + this.ModerateFlowDays + this.HighFlowDays;
            this.HasFlowDays = this.FlowDays > 0;

            //Observations
            this.HeadacheDays = agendaService.GetDayStatusReport(startDate, endDate, observationsStatus: Controls.ObservationsStatus.Headache);
            this.HasHeadacheDays = this.HeadacheDays > 0;

            this.Irregular_AppetiteDays = agendaService.GetDayStatusReport(startDate, endDate, observationsStatus: Controls.ObservationsStatus.Irregular_Appetite);
            this.HasIrregular_AppetiteDays = this.Irregular_AppetiteDays > 0;

            this.SleepyDays = agendaService.GetDayStatusReport(startDate, endDate, observationsStatus: Controls.ObservationsStatus.Sleepy);
            this.HasSleepyDays = this.SleepyDays > 0;

            this.AcneDays = agendaService.GetDayStatusReport(startDate, endDate, observationsStatus: Controls.ObservationsStatus.Acne);
            this.HasAcneDays = this.AcneDays > 0;

            this.Weight_GainDays = agendaService.GetDayStatusReport(startDate, endDate, observationsStatus: Controls.ObservationsStatus.Weight_Gain);
            this.HasWeight_GainDays = this.Weight_GainDays > 0;

            this.Breast_TendernessDays = agendaService.GetDayStatusReport(startDate, endDate, observationsStatus: Controls.ObservationsStatus.Breast_Tenderness);
            this.HasBreast_TendernessDays = this.Breast_TendernessDays > 0;

            this.CrampsDays = agendaService.GetDayStatusReport(startDate, endDate, observationsStatus: Controls.ObservationsStatus.Cramps);
            this.HasCrampsDays = CrampsDays > 0;

            this.NauseaDays = agendaService.GetDayStatusReport(startDate, endDate, observationsStatus: Controls.ObservationsStatus.Nausea);
            this.HasNauseaDays = this.NauseaDays > 0;

            this.ConstipationDays = agendaService.GetDayStatusReport(startDate, endDate, observationsStatus: Controls.ObservationsStatus.Constipation);
            this.HasConstipationDays = this.ConstipationDays > 0;
        }
    }
}
