/*
 * A hand-written typed DataSet with one Appointment table, so the demo reads and writes
 * appointments through typed rows. The table overrides GetRowType and NewRowFromBuilder, so every
 * row it creates is an AppointmentRow, whose properties read and write cells by column name. A
 * column with a default reads back that default when its cell is null. The date and colour columns
 * have no default, and reading one of them while it is null throws, so callers check
 * IsBusyColorNull or IsBackColorNull first.
 */
namespace PrivoTra.CalendarDemo {
	using System;
	using System.Collections;
	using System.Data;

	/// <summary>
	/// The typed data set the demo saves to and loads from XML: one table, Appointment, with a
	/// column for each appointment value the demo keeps. The two colours are ARGB values and may
	/// be null.
	/// </summary>
	public class Apps : DataSet {
		private AppointmentDataTable tableAppointment;

		public Apps() {
			DataSetName = "Apps";
			tableAppointment = new AppointmentDataTable();
			Tables.Add(tableAppointment);
		}

		public AppointmentDataTable Appointment {
			get { return tableAppointment; }
		}

		/// <summary>
		/// IEnumerable lets a foreach walk the table directly; the items are its rows, each an
		/// AppointmentRow.
		/// </summary>
		public class AppointmentDataTable : DataTable, IEnumerable {
			internal AppointmentDataTable() : base("Appointment") {
				Columns.Add("DateBegin", typeof(DateTime));
				Columns.Add("DateEnd", typeof(DateTime));
				// DefaultValue fills new rows, and value<T> returns it for a null cell.
				Columns.Add("Text", typeof(string)).DefaultValue = "";
				Columns.Add("ToolTip", typeof(string)).DefaultValue = "";
				// These columns have no default, so a colour stays null until it is set.
				Columns.Add("BusyColor", typeof(int));
				Columns.Add("BackColor", typeof(int));
				Columns.Add("AllDay", typeof(bool)).DefaultValue = false;
				Columns.Add("LinkWithNext", typeof(bool)).DefaultValue = false;
				Columns.Add("ResourceIndex", typeof(int)).DefaultValue = 0;
				Columns.Add("Progress", typeof(int)).DefaultValue = 0;
			}

			public AppointmentRow this[int index] {
				get { return (AppointmentRow)Rows[index]; }
			}

			/// <summary>
			/// NewRow goes through NewRowFromBuilder, so the cast holds. The row joins the table
			/// only through AddAppointmentRow.
			/// </summary>
			public AppointmentRow NewAppointmentRow() {
				return (AppointmentRow)NewRow();
			}

			public void AddAppointmentRow(AppointmentRow row) {
				Rows.Add(row);
			}

			public IEnumerator GetEnumerator() {
				return Rows.GetEnumerator();
			}

			protected override Type GetRowType() {
				return typeof(AppointmentRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
				return new AppointmentRow(builder);
			}
		}

		public class AppointmentRow : DataRow {
			internal AppointmentRow(DataRowBuilder builder) : base(builder) {
			}

			public DateTime DateBegin {
				// Casting a DBNull cell throws InvalidCastException, because this column has no
				// default to fall back on.
				get { return (DateTime)this["DateBegin"]; }
				set { this["DateBegin"] = value; }
			}

			public DateTime DateEnd {
				get { return (DateTime)this["DateEnd"]; }
				set { this["DateEnd"] = value; }
			}

			public string Text {
				// The as cast turns a DBNull cell into null instead of throwing.
				get { return this["Text"] as string; }
				set { this["Text"] = value; }
			}

			public string ToolTip {
				get { return this["ToolTip"] as string; }
				set { this["ToolTip"] = value; }
			}

			public int BusyColor {
				// Throws for a null cell; IsBusyColorNull tells whether the cell is null.
				get { return (int)this["BusyColor"]; }
				set { this["BusyColor"] = value; }
			}

			public int BackColor {
				get { return (int)this["BackColor"]; }
				set { this["BackColor"] = value; }
			}

			public bool AllDay {
				get { return value<bool>("AllDay"); }
				set { this["AllDay"] = value; }
			}

			public bool LinkWithNext {
				get { return value<bool>("LinkWithNext"); }
				set { this["LinkWithNext"] = value; }
			}

			public int ResourceIndex {
				get { return value<int>("ResourceIndex"); }
				set { this["ResourceIndex"] = value; }
			}

			public int Progress {
				get { return value<int>("Progress"); }
				set { this["Progress"] = value; }
			}

			/// <summary>
			/// A value missing from a loaded file reads as the column's default.
			/// </summary>
			T value<T>(string column) {
				// Example: a file with no Progress value loads that cell as DBNull, and this
				// returns 0, the column default.
				return (T)(IsNull(column) ? Table.Columns[column].DefaultValue : this[column]);
			}

			public bool IsBusyColorNull() {
				return IsNull("BusyColor");
			}

			public bool IsBackColorNull() {
				return IsNull("BackColor");
			}
		}
	}
}
