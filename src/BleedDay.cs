/*
 * SQLite row for one bleed day, keyed by a string id and holding its date.
 */
using System;
using SQLite;
using Xamarin.Essentials;

namespace Ralsarex.ZalviDex
{
	public class BleedDay
	{
		[PrimaryKey]
		public string BleedDayUId { get; set; }

		public DateTime Date { get; set; }
	}
}
