using System.Linq;
using SQLite;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Ralsarex.ZalviDex.Controls;

namespace Ralsarex.ZalviDex.Data
{
    /// <summary>
    /// Storage contract for pills, bleed days, agenda events and per-day logs; methods that return
    /// single pills may return null when nothing matches.
    /// </summary>
    public interface IRepository
    {
        /// <summary>
        /// Retrieves all pills from 4 months ago to far future ordered by date in descending order
        /// </summary>
        /// <returns>ICollection of PillDay</returns>
        ICollection<PillDay> GetPills();

        /// <summary>
        /// Like GetPills but starts at the given date instead of a fixed window.
        /// </summary>
        ICollection<PillDay> GetPillsSince(DateTime since);

        /// <summary>
        /// Receives the pills already taken in the current cycle.
        /// </summary>
        void ResetCycle(ICollection<PillDay> pillsTaken);

        /// <summary>
        /// Updates the pill the day. if the records does not exist, it is create
        /// </summary>
        /// <param name="pill">Pill.</param>
        void SavePill(PillDay pill);

        /// <summary>
        /// Removes pills dated before the given date, for example to trim history.
        /// </summary>
        void DeleteAllBefore(DateTime date);

        /// <summary>
        /// Both overloads remove a pill, one by its date and one by its unique id string.
        /// </summary>
        void DeletePill(DateTime day);

        void DeletePill(string pillDayUId);

        /// <summary>
        /// Gets the pill at the date, if any.
        /// </summary>
        /// <returns>The pill at.</returns>
        /// <param name="date">Date.</param>
        PillDay GetPillAt(DateTime date);

        /// <summary>
        /// Gets the start pill.
        /// </summary>
        /// <returns>The start pill.</returns>
        PillDay GetStartPill();

        /// <summary>
        /// Gets the last pill recorded;
        /// </summary>
        /// <returns>The last pill.</returns>
        PillDay GetLastPill();

        /// <summary>
        /// Gets the first (oldest) recorded pill
        /// </summary>
        /// <returns>The first pill.</returns>
        PillDay GetOldestPill();

        /// <summary>
        /// Gets the last pill with either taken or taken late.
        /// </summary>
        /// <returns>The last pill taken.</returns>
        PillDay GetLastPillTaken();

        /// <summary>
        /// Gets the last pill with pause status
        /// </summary>
        /// <returns>The last pause.</returns>
        PillDay GetLastPause();

        /// <summary>
        /// Indicates if there is at least one pill recorded
        /// </summary>
        /// <returns><c>true</c>, if a pill was found, <c>false</c> otherwise.</returns>
        bool HasAnyPill();

        /// <summary>
        /// True when at least one pill marks a cycle start.
        /// </summary>
        bool HasCycleStartPill();

        /// <summary>
        /// Checks the days from sinceDate onward; its result decides whether advice can treat the
        /// recent pattern as regular.
        /// </summary>
        bool WasLastDaysRegular(DateTime sinceDate);

        /// <summary>
        /// Gets the Cycle Start Pill that started the cycle before the last pause.
        /// </summary>
        /// <returns>The start before last pause.</returns>
        PillDay GetStartBeforeLastPause();

        /// <summary>
        /// Used to tell whether anything was taken after a point in time, such as after the last
        /// pause.
        /// </summary>
        bool HasAnyPillTakenAfter(DateTime afterDate);

        /// <summary>
        /// Bleed days are stored apart from PillCalendarDay flow, so both may need updating when a
        /// day is edited.
        /// </summary>
        void AddBleedDay(DateTime day);

        void DeleteBleedDay(DateTime day);

        /// <summary>
        /// Checks if there was bleed that day
        /// </summary>
        /// <returns><c>true</c>, if there was bleed at day, <c>false</c> otherwise.</returns>
        /// <param name="day">Day.</param>
        bool WasThereBleedAt(DateTime day);

        void DeleteAllBleedDays();

        /// <summary>
        /// Gets the events of the agenda.
        /// </summary>
        /// <returns>The agenda events.</returns>
        /// <param name="startDate">Start date.</param>
        /// <param name="endDate">End date.</param>
        ICollection<AgendaEvent> GetAgendaEvents(DateTime startDate, DateTime endDate);

        /// <summary>
        /// Unlike GetAgendaEvents, this takes no range and the implementation picks the upcoming
        /// window.
        /// </summary>
        ICollection<AgendaEvent> GetAgendaEventAtNextDays();

        void SaveAgendaEvent(AgendaEvent ev);

        void DeleteAgendaEvent(AgendaEvent ev);

        PillCalendarDay GetDayStatusAt(DateTime date);

        void SaveDayStatus(PillCalendarDay dayStatus);

        void DeleteDayStatus(PillCalendarDay dayStatus);

        /// <summary>
        /// A null filter presumably means that field is not filtered on; the result is a count of
        /// matching days.
        /// </summary>
        int GetDayStatusReport(DateTime startDate, DateTime endDate, MoodStatus? mood, FlowStatus? flow, ObservationsStatus? observationsStatus);

        ICollection<PillCalendarDay> GetMonthDayStatus(DateTime startDate, DateTime endDate);

        /// <summary>
        /// Async twin of GetMonthDayStatus for callers that must not block the UI thread.
        /// </summary>
        Task<List<PillCalendarDay>> GetAsyncMonthDayStatus(DateTime startDate, DateTime endDate);
    }
}
