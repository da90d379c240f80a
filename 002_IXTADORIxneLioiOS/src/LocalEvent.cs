/*
 * SQLite row for a named event with a start and an end time. The database assigns Id on insert.
 */
using System;
using SQLite;

namespace IXTADOR.IxneLio.iOS
{
	public class LocalEvent
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }

		public string Name { get; set; }

		public DateTime Start { get; set; }

		public DateTime End { get; set; }
	}
}
