/*
 * Groups pill days into blisters of 30 for display, each pill wrapped in a PillDayViewModel.
 * CreateFromTakenPills sorts the recorded pills by date and splits them into numbered blisters. It
 * then pads the last blister with future NOT_TAKEN_YET days through Fill. GetNextBlister continues
 * from a blister's last day, leaving a five-day gap after a pause start. The other methods push
 * refreshes, preview clearing and edit state down to each pill, and RefreshWeekDays reaches the
 * View that is assigned from outside.
 */
using Ralsarex.ZalviDex.Services;
using CarouselView.FormsPlugin.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Ralsarex.ZalviDex.ViewModels
{
    public class BlisterViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public ObservableCollection<PillDayViewModel> Pills { get; set; }
        public int BlisterNumber { get; set; }
        public Action<PillDayViewModel> PillTappedAction { get; private set; }

        /// <summary>
        /// Private, so blisters are only built through CreateFromTakenPills and GetNextBlister.
        /// </summary>
        private BlisterViewModel(int number, Action<PillDayViewModel> pillTappedAction)
        {
            BlisterNumber = number;
            Pills = new ObservableCollection<PillDayViewModel>();
            PillTappedAction = pillTappedAction;
        }

        public PillDayViewModel FirstPill
        {
            get
            {
                if (Pills == null || Pills.Count == 0)
                    return null;

                return Pills.First();
            }
        }

        public PillDayViewModel LastPill
        {
            get
            {
                if (Pills == null || Pills.Count == 0)
                    return null;
                return Pills.Last();
            }
        }

        public PillDayViewModel FindPillByDate(DateTime date)
        {
            // Dates are compared exactly, time included, and SingleOrDefault throws if two pills
            // in the blister share the same date.
            return Pills.SingleOrDefault(p => p.PillDay.Date == date);
        }

        public PillDayViewModel[] FindShouldHaveBeenTakenByNowPills()
        {
            if (Pills == null || Pills.Count == 0)
                return new PillDayViewModel[] { };

            return Pills.Where(p => p.ShouldHaveBeenTakenByNow).ToArray();
        }

        public static ICollection<BlisterViewModel> CreateFromTakenPills(ICollection<PillDay> pills, Action<PillDayViewModel> pillTappedAction)
        {
            var blisterNumber = 1;
            var result = new List<BlisterViewModel>();
            var currentBlister = new BlisterViewModel(blisterNumber, pillTappedAction);
            result.Add(currentBlister);

            var takenPills = pills.OrderBy(p => p.Date);
            var count = 0;
            
            foreach(var pil in takenPills)
            {
                currentBlister.Pills.Add(new PillDayViewModel(pil));
                count++;

                // A new blister starts after every 30th pill unless that pill starts a cycle. If
                // the 30th pill is CYCLE_START, the next check is at the 60th, so one blister can
                // then hold up to 60 pills.
                if (count % 30 == 0 && pil.DayStatus != DayStatus.CYCLE_START)
                {
                    blisterNumber++;
                    currentBlister = new BlisterViewModel(blisterNumber, pillTappedAction);
                    result.Add(currentBlister);
                }
            }

            var startDate = CalendarService.Today;

            // para el caso se se crearon los blisters y no se tomó ninguna pill
            if (pills.Count > 0)
            {
                // The latest recorded date is used, so padding starts the next day; for a last
                // pill on the 10th, padding starts on the 11th.
                var lastPillRegistered = takenPills.Max(p => p.Date);
                startDate = lastPillRegistered.AddDays(1);
            }

            // Only the last blister is padded. If the split just created an empty blister, it
            // receives all 30 future days.
            currentBlister.Fill(startDate);

            // With no recorded pills, the single blister holds 30 days from today, and its first
            // day is marked as the start of a cycle.
            if (pills.Count == 0)
                currentBlister.Pills.First().PillDay.DayStatus = DayStatus.CYCLE_START;

            return result;
        }

        private void Fill(DateTime startDate)
        {
            var date = startDate;

            // Fill tops the blister up to 30 days. A blister that already holds 30 or more gets
            // nothing added.
            while (Pills.Count < 30)
            {
                var pillDay = new PillDay
                {
                    PillDayUId = Guid.NewGuid().ToString(),
                    Date = date,
                    Status = PillStatus.NOT_TAKEN_YET
                };
                Pills.Add(new PillDayViewModel(pillDay));
                date = date.AddDays(1);
            }
        }

        public static BlisterViewModel GetNextBlister(BlisterViewModel lastBlister, Action<PillDayViewModel> pillTappedAction)
        {
            var newBlister = new BlisterViewModel(lastBlister.BlisterNumber + 1, pillTappedAction);
            var days = 1;

            var pd = lastBlister.Pills.Last();
            // After a pause start the next blister begins five days later, for example on the 15th
            // after a last pill on the 10th. Otherwise it begins the following day.
            if (pd.PillDay.DayStatus == DayStatus.PAUSE_START)
            {
                days = 5;
            }

            newBlister.Fill(pd.PillDay.Date.AddDays(days));
            return newBlister;
        }

        public void RefreshStatus(bool fullRefresh = false)
        {
            // A partial refresh only touches pills dated up to five days past today; later days
            // are skipped unless fullRefresh is true.
            var todayPlusPause = CalendarService.Today.AddDays(5);
            var pillsToRefresh = Pills.ToList();

            if (!fullRefresh)
                pillsToRefresh = pillsToRefresh.Where(p => p.PillDay.Date <= todayPlusPause).ToList();

            foreach (var pillVM in pillsToRefresh)
            {
                pillVM.RefreshStatus();
            }

            NotifyPropertyChanged(nameof(BlisterNumberText));
        }

        public string BlisterNumberText
        {
            get { return string.Format(Resources.N_blister, BlisterNumber); }
        }

        public void CleanPreviews()
        {
            foreach (var pillVM in Pills)
            {
                if (pillVM.IsPreviewTake)
                    pillVM.IsPreviewTake = false;

                if (pillVM.IsPausePreview)
                    pillVM.IsPausePreview = false;
            }
        }

        public override string ToString()
        {
            var result = "";
            var count = 1;
            foreach (var pillVM in Pills)
            {
                result += pillVM.SymbolText;

                // A newline follows every seventh symbol, so 30 pills print as four full weeks and
                // a line of two.
                if (count % 7 == 0)
                    result += "\n";
                count++;
            }
            return result;
        }

        public void RefreshWeekDays()
        {
            // View stays null until a view is attached, and the call is then skipped.
            if (View == null)
                return;

            View.RefreshWeekDaysLabels();
        }

        public void SetEditMode(PillEditModes value)
        {
            foreach (var pillVM in Pills)
            {
                pillVM.RefreshEditPillMode();
            }
        }

        /// <summary>
        /// Limpia los posibles dias jumped, y deja que se recalcule
        /// </summary>
        public void CorrectJumpedPillsAfterEdit()
        {
            var pillsOrdered = Pills.OrderBy(p => p.PillDay.Date);
            // The latest JUMPED day by date is the starting point. If a pill was taken after it,
            // the jumps stand and nothing changes.
            var lastJumped = pillsOrdered.LastOrDefault(p => p.PillDay.Status == PillStatus.JUMPED);

            if (lastJumped == null)
                return;

            if (CycleService.Instance.HasAnyPillTakenAfter(lastJumped.PillDay.Date))
                return;

            // En este punto es necesario limpiar los jumped que hay después de un día tomado para que se recalculen
            var index = Array.IndexOf(pillsOrdered.ToArray(), lastJumped);
            // Walking backward stops at the first day that is not JUMPED, so only the unbroken run
            // ending at the last jump is reset and its stored pills are deleted.
            for (var x = index; x >= 0; x--)
            {
                if (Pills[x].PillDay.Status != PillStatus.JUMPED)
                    break;

                Pills[x].PillDay.Status = PillStatus.NOT_TAKEN_YET;
                CycleService.Instance.DeletePill(Pills[x].PillDay.Date);
            }
        }

        public void CleanPillQuestionMarks()
        {
            foreach (var pillVM in Pills)
            {
                pillVM.IsQuestionVisible = false;
            }
        }

        public BlisterView View { get; set; }
    }
}
