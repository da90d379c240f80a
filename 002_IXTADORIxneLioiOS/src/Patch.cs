/*
 * SQLite row holding a version number, unique as the primary key, and the time it was logged.
 */
using System;
using SQLite;

namespace IXTADOR.IxneLio.iOS
{
	public class Patch
	{
		[PrimaryKey]
		public int Version { get; set; }

		public DateTime Logged { get; set; }
	}
}
