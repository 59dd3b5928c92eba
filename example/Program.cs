/*
 * Runs a console walk-through of SqlCeHelper against a new database file in the temp folder. It
 * creates a TimeEntry table, inserts two entries, then updates one and deletes the other, printing
 * all rows after each stage. It then runs an ad-hoc query, and shows that ExecuteSelectQuery is
 * expected to refuse a DELETE with an ApplicationException, which is caught and printed. Each call
 * that takes a connection gets a fresh one from CreateConnection, built from the same connection
 * string.
 */
namespace Leap.Timesheet.Example
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using Leap.Timesheet.SqlCeDataAccess;

    public enum EntryStatus { Open, Approved }

    /// <summary>
    /// Each property has a column of the same name in the table Main creates. Id is the
    /// AUTOINCREMENT key that Insert's return value is copied back into.
    /// </summary>
    public class TimeEntry
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public int Minutes { get; set; }
        public EntryStatus Status { get; set; }
        public DateTime Day { get; set; }
    }

    public static class Program
    {
        public static void Main()
        {
            // Routes Trace output to the console, so anything written through Trace (as LogHelper
            // does) appears next to the printed results.
            Trace.Listeners.Add(new ConsoleTraceListener());
            string file = Path.Combine(Path.GetTempPath(), "leap-timesheet-example.db");
            // Removes a database left by an earlier run so CREATE TABLE meets no existing table;
            // File.Delete does not throw when the file is absent.
            File.Delete(file);
            string connectionString = "Data Source=" + file;

            SqlCeHelper.ExecuteSqlCommands(new[] { "CREATE TABLE TimeEntry (Id INTEGER PRIMARY KEY AUTOINCREMENT, Description TEXT, Minutes INTEGER, Status INTEGER, Day DATETIME)" },
                SqlCeHelper.CreateConnection(connectionString));
            TimeEntry design = new TimeEntry { Description = "Design", Minutes = 90, Day = new DateTime(2026, 12, 9) };
            TimeEntry review = new TimeEntry { Description = "Review", Minutes = 30, Day = new DateTime(2026, 12, 10) };
            // The objects were built without an Id, so the key returned by Insert is stored here;
            // the Update and Delete calls below depend on it.
            design.Id = SqlCeHelper.Insert(design, SqlCeHelper.CreateConnection(connectionString));
            review.Id = SqlCeHelper.Insert(review, SqlCeHelper.CreateConnection(connectionString));
            Console.WriteLine("Inserted ids {0} and {1}", design.Id, review.Id);
            Print(connectionString);

            // Both changes reach the database through the single Update call below.
            design.Minutes = 120;
            design.Status = EntryStatus.Approved;
            Console.WriteLine("Updated {0} row(s)", SqlCeHelper.Update(design, SqlCeHelper.CreateConnection(connectionString)));
            Console.WriteLine("Deleted {0} row(s)", SqlCeHelper.Delete(review, SqlCeHelper.CreateConnection(connectionString)));
            Print(connectionString);

            // Unlike the other calls, this one takes the connection string itself and returns the
            // rows as a DataTable.
            DataTable table = SqlCeHelper.ExecuteSelectQuery(connectionString, "SELECT Description, Minutes FROM TimeEntry");
            foreach (DataRow row in table.Rows) {
                Console.WriteLine("Query: {0} {1}", row["Description"], row["Minutes"]);
            }
            // DELETE is passed on purpose: the catch expects ExecuteSelectQuery to reject it with
            // an ApplicationException and prints the message instead of ending the program.
            try {
                SqlCeHelper.ExecuteSelectQuery(connectionString, "DELETE FROM TimeEntry");
            }
            catch (ApplicationException ex) {
                Console.WriteLine("Refused: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads every row back as TimeEntry objects through Select&lt;T&gt; on a fresh connection;
        /// the {4:yyyy-MM-dd} format prints only the date part of Day.
        /// </summary>
        private static void Print(string connectionString)
        {
            foreach (TimeEntry entry in SqlCeHelper.Select<TimeEntry>(SqlCeHelper.CreateConnection(connectionString))) {
                Console.WriteLine("{0}: {1}, {2} min, {3}, {4:yyyy-MM-dd}", entry.Id, entry.Description, entry.Minutes, entry.Status, entry.Day);
            }
        }
    }
}
