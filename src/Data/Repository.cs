/*
 * Stores and queries pill days, bleed days, agenda events and calendar day statuses in SQLite.
 * Each public method opens its own connection from the ISQLite provider, runs one query or write,
 * and disposes the connection, so no connection is held between calls. The constructor must run
 * first: it resolves the provider and creates the four tables. Save methods look up an existing
 * row by key to choose between insert and update. Date lookups compare DateTime values exactly, so
 * callers must pass dates in the same form they were stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;
using SQLite;
using Xamarin.Forms;
using Ralsarex.ZalviDex.Services;

namespace Ralsarex.ZalviDex.Data
{
  public class Repository : IRepository
  {
    /// <summary>
    /// Assigned only in CreateDataBase; every method gets its connections from it.
    /// </summary>
    private ISQLite sql;

    public Repository()
    {
      this.CreateDataBase();
    }

    public Repository(ISQLite sql)
    {
      this.CreateDataBase(sql);
    }

    /// <summary>
    /// A null provider falls back to DependencyService. CreateTable only creates a table that does
    /// not exist yet, so running this on every construction keeps existing rows.
    /// </summary>
    private void CreateDataBase(ISQLite sql = null)
    {
      this.sql = sql;
      if (sql == null)
      {
        this.sql = DependencyService.Get<ISQLite>();
      }

      using (var conn = this.sql.GetConnection())
      {
        conn.CreateTable<PillDay>();
        conn.CreateTable<BleedDay>();
        conn.CreateTable<AgendaEvent>();
        conn.CreateTable<ZalviDex.Controls.PillCalendarDay>();
      }
    }

    /* Public method implementation */

    // Get the cycle of pills
    public ICollection<PillDay> GetPills()
    {
      using (var conn = this.sql.GetConnection())
      {
        // ToArray runs the query before the connection is disposed at the end of the using block.
        return conn.Table<PillDay>().ToArray();
      }
    }

    /// <summary>
    /// Replaces the whole stored cycle: every PillDay row is deleted, then the given pills are
    /// inserted. A null collection leaves the table empty.
    /// </summary>
    public void ResetCycle(ICollection<PillDay> pillsTaken)
    {
      using (var conn = this.sql.GetConnection())
      {
        conn.DeleteAll<PillDay>();
        if (pillsTaken != null)
        {
          // The true argument makes the insert run in one transaction.
          conn.InsertAll(pillsTaken, true);
        }
      }
    }

    public void SavePill(PillDay pill)
    {
      using (var conn = this.sql.GetConnection())
      {
        // Matches on PillDayUId, so a pill with a known id overwrites its row and a new id adds
        // one.
        PillDay p = conn.Find<PillDay>(t => t.PillDayUId == pill.PillDayUId);
        if (p == null)
        {
          conn.Insert(pill);
        }
        else
        {
          conn.Update(pill);
        }
      }
    }

    public PillDay GetPillAt(DateTime date)
    {
      using (var conn = this.sql.GetConnection())
      {
        // SingleOrDefault throws if two rows share the exact same Date, and returns null if none
        // does.
        return conn.Table<PillDay>().Where(p => p.Date == date).SingleOrDefault();
      }
    }

    public void DeleteAllBefore(DateTime date)
    {
      using (var conn = this.sql.GetConnection())
      {
        // Inclusive: the row dated exactly at date is deleted too.
        conn.Table<PillDay>().Delete(p => p.Date <= date);
      }
    }

    public PillDay GetStartPill()
    {
      using (var conn = this.sql.GetConnection())
      {
        // Newest CYCLE_START row, or null when there is none.
        return conn.Table<PillDay>().
          Where(p => p.DayStatus == DayStatus.CYCLE_START).
          OrderByDescending(p => p.Date).
          Take(1).
          FirstOrDefault();
      }
    }

    public PillDay GetLastPillTaken()
    {
      using (var conn = this.sql.GetConnection())
      {
        // Unlike HasAnyPillTakenAfter, JUMPED counts here alongside TAKEN and TAKEN_LATE.
        return conn.Table<PillDay>().
          Where(p => p.Status == PillStatus.TAKEN || p.Status == PillStatus.TAKEN_LATE || p.Status == PillStatus.JUMPED).
          OrderByDescending(p => p.Date).
          Take(1).
          FirstOrDefault();
      }
    }

    public PillDay GetLastPill()
    {
      using (var conn = this.sql.GetConnection())
      {
        return conn.Table<PillDay>().OrderByDescending(p => p.Date).Take(1).FirstOrDefault();
      }
    }

    public PillDay GetOldestPill()
    {
      using (var conn = this.sql.GetConnection())
      {
        return conn.Table<PillDay>().OrderBy(p => p.Date).Take(1).FirstOrDefault();
      }
    }

    public PillDay GetLastPause()
    {
      using (var conn = this.sql.GetConnection())
      {
        return conn.Table<PillDay>().
          Where(p => p.DayStatus == DayStatus.PAUSE_START).
          OrderByDescending(p => p.Date).
          Take(1).
          FirstOrDefault();
      }
    }

    /// <summary>
    /// With a pause on day 10 and cycle starts on days 1 and 12, returns day 1. With no pause at
    /// all, returns the newest cycle start strictly before today.
    /// </summary>
    public PillDay GetStartBeforeLastPause()
    {
      DateTime lastPauseDate = CalendarService.Today;
      PillDay lastPause = this.GetLastPause();
      if (lastPause != null)
      {
        lastPauseDate = lastPause.Date;
      }

      using (var conn = this.sql.GetConnection())
      {
        return conn.Table<PillDay>().
          Where(p =>
            p.DayStatus == DayStatus.CYCLE_START &&
            p.Date < lastPauseDate
          ).
          OrderByDescending(p => p.Date).
          Take(1).
          FirstOrDefault();
      }
    }

    public bool HasAnyPill()
    {
      using (var conn = this.sql.GetConnection())
      {
        return conn.Table<PillDay>().Any();
      }
    }

    public bool HasCycleStartPill()
    {
      using (var conn = this.sql.GetConnection())
      {
        return conn.Table<PillDay>().Any(p => p.DayStatus == DayStatus.CYCLE_START);
      }
    }

    public bool WasLastDaysRegular(DateTime sinceDate)
    {
      using (var conn = this.sql.GetConnection())
      {
        // Returns true when some day strictly after sinceDate has a status other than TAKEN, which
        // includes TAKEN_LATE and JUMPED. Returns false when no such day exists.
        return conn.Table<PillDay>().Any(p => p.Status != PillStatus.TAKEN && p.Date > sinceDate);
      }
    }

    public ICollection<PillDay> GetPillsSince(DateTime since)
    {
      using (var conn = this.sql.GetConnection())
      {
        return conn.Table<PillDay>().Where(p => p.Date >= since).ToArray();
      }
    }

    /// <summary>
    /// Removes every PillDay row whose Date equals day exactly. The overload below removes by id
    /// instead.
    /// </summary>
    public void DeletePill(DateTime day)
    {
      using (var conn = this.sql.GetConnection())
      {
        conn.Table<PillDay>().Delete(b => b.Date == day);
      }
    }

    public void DeletePill(string pillDayUId)
    {
      using (var conn = this.sql.GetConnection())
      {
        conn.Table<PillDay>().Delete(b => b.PillDayUId == pillDayUId);
      }
    }

    public void AddBleedDay(DateTime day)
    {
      using (var conn = this.sql.GetConnection())
      {
        // A date that is already stored returns early, so this method never adds a second bleed
        // row for the same date.
        var bleedDay = conn.Table<BleedDay>().SingleOrDefault(b => b.Date == day);
        if (bleedDay != null)
        {
          return;
        }

        // Each new bleed day gets a fresh GUID string as its id.
        conn.Insert(new BleedDay()
        {
          BleedDayUId = Guid.NewGuid().ToString(),
          Date = day
        });
      }
    }

    public void DeleteBleedDay(DateTime day)
    {
      using (var conn = this.sql.GetConnection())
      {
        conn.Table<BleedDay>().Delete(b => b.Date == day);
      }
    }

    public bool WasThereBleedAt(DateTime day)
    {
      using (var conn = this.sql.GetConnection())
      {
        // SingleOrDefault throws if the date was stored more than once.
        var bleedDay = conn.Table<BleedDay>().SingleOrDefault(b => b.Date == day);
        if (bleedDay != null)
          return true;
      }

      return false;
    }

    public void DeleteAllBleedDays()
    {
      using (var conn = this.sql.GetConnection())
      {
        conn.DeleteAll<BleedDay>();
      }
    }

    public ICollection<AgendaEvent> GetAgendaEvents(DateTime startDate, DateTime endDate)
    {
      using (var conn = this.sql.GetConnection())
      {
        // Overlap test with inclusive bounds. An event from day 3 to day 5 is returned for a range
        // of day 5 to day 9, because 3 <= 9 and 5 >= 5.
        return conn.Table<AgendaEvent>().Where(a => a.StartDate <= endDate && a.EndDate >= startDate).ToArray();
      }
    }

    public void SaveAgendaEvent(AgendaEvent ev)
    {
      using (var conn = this.sql.GetConnection())
      {
        AgendaEvent p = conn.Find<AgendaEvent>(t => t.AgendaEventUId == ev.AgendaEventUId);
        if (p == null)
        {
          conn.Insert(ev);
        }
        else
        {
          conn.Update(ev);
        }
      }
    }

    public void DeleteAgendaEvent(AgendaEvent ev)
    {
      using (var conn = this.sql.GetConnection())
      {
        // Deletes only when a row with the same AgendaEventUId exists. The given object is passed
        // to Delete.
        AgendaEvent p = conn.Find<AgendaEvent>(t => t.AgendaEventUId == ev.AgendaEventUId);
        if (p != null)
        {
          conn.Delete(ev);
        }
      }
    }

    public bool HasAnyPillTakenAfter(DateTime afterDate)
    {
      using (var conn = this.sql.GetConnection())
      {
        // Inclusive of afterDate. JUMPED days do not count as taken here.
        return conn.Table<PillDay>().Any(p => p.Date >= afterDate && (p.Status == PillStatus.TAKEN || p.Status == PillStatus.TAKEN_LATE));
      }
    }

    public ICollection<AgendaEvent> GetAgendaEventAtNextDays()
    {
      // Window runs from today through today plus 4 days, inclusive.
      DateTime startDayPeriod = CalendarService.Today;
      DateTime endDayPeriod = startDayPeriod.AddDays(4);

      using (var conn = this.sql.GetConnection())
      {
        // The first two clauses match events that start or end inside the window. The third
        // matches events already running at today. Example: today is day 10, so the window is days
        // 10 to 14. An event from day 8 to day 20 fails the first two clauses but passes the
        // third.
        return conn.Table<AgendaEvent>().
          Where(a => 
            (a.StartDate >= startDayPeriod && a.StartDate <= endDayPeriod) || 
            (a.EndDate >= startDayPeriod && a.EndDate <= endDayPeriod) || 
            (a.StartDate <= startDayPeriod && a.EndDate >= startDayPeriod)).
          ToArray();
      }
    }

    // Get day status
    public ICollection<ZalviDex.Controls.PillCalendarDay> GetMonthDayStatus(DateTime startDate, DateTime endDate)
    {
      using (var conn = this.sql.GetConnection())
      {
        // Half-open range: a day at endDate is excluded, so passing the first day of the next
        // month as endDate covers one whole month.
        return conn.Table<ZalviDex.Controls.PillCalendarDay>().Where(a => a.Date >= startDate && a.Date < endDate).ToArray();
      }
    }

    public async Task<List<ZalviDex.Controls.PillCalendarDay>> GetAsyncMonthDayStatus(DateTime startDate, DateTime endDate)
    {
      // Same half-open range as GetMonthDayStatus, run through the provider's async connection.
      return await this.sql.GetAsyncConnection().Table<ZalviDex.Controls.PillCalendarDay>().Where(a => a.Date >= startDate && a.Date < endDate).ToListAsync();
    }

    public ZalviDex.Controls.PillCalendarDay GetDayStatusAt(DateTime date)
    {
      using (var conn = this.sql.GetConnection())
      {
        return conn.Table<ZalviDex.Controls.PillCalendarDay>().Where(p => p.Date == date).SingleOrDefault();
      }
    }

    /// <summary>
    /// The existence check strips the time of day: a status at 14:30 is looked up at midnight of
    /// the same date. Insert and Update then use dayStatus exactly as given.
    /// </summary>
    public void SaveDayStatus(ZalviDex.Controls.PillCalendarDay dayStatus)
    {
      using (var conn = this.sql.GetConnection())
      {
        // Check if this daty already exists
        if (conn.Find<ZalviDex.Controls.PillCalendarDay>(p => p.Date == dayStatus.Date.Date) == null)
        {
          conn.Insert(dayStatus);
        }
        else
        {
          conn.Update(dayStatus);
        }
      }
    }

    public void DeleteDayStatus(ZalviDex.Controls.PillCalendarDay dayStatus)
    {
      using (var conn = this.sql.GetConnection())
      {
        // Uses the same midnight lookup as SaveDayStatus before deleting the given object.
        if (conn.Find<ZalviDex.Controls.PillCalendarDay>(p => p.Date == dayStatus.Date.Date) != null)
        {
          conn.Delete(dayStatus);
        }
      }
    }

    /// <summary>
    /// Counts days in the half-open range that match every non-null filter. Passing null for mood,
    /// flow and observations counts all days in the range.
    /// </summary>
    public int GetDayStatusReport(DateTime startDate, DateTime endDate,
                                  ZalviDex.Controls.MoodStatus? mood,
                                  ZalviDex.Controls.FlowStatus? flow,
                                  ZalviDex.Controls.ObservationsStatus? observationsStatus)
    {
      using (var conn = this.sql.GetConnection())
      {
        var query = conn.Table<ZalviDex.Controls.PillCalendarDay>().
          Where(a => a.Date >= startDate && a.Date < endDate);

        if (mood != null)
        {
          query = query.
            Where(a => a.Mood == mood);
        }

        if (flow != null)
        {
          query = query.
            Where(a => a.Flow == flow);
        }

        if (observationsStatus != null)
        {
          query = query.
            Where(a => a.Observation == observationsStatus);
        }

        // Count runs as one query with all the chosen filters combined by AND.
        return query.Count();
      }
    }
  }
}
