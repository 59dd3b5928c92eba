/*
 * xUnit tests that run SqlCeHelper and Cbo against a database in a temporary file. xUnit makes a
 * new instance for each test, so each test gets its own file from Path.GetTempFileName, and
 * Dispose deletes it afterwards. Every helper call opens a new connection through Connect. Tests
 * build their schema through Run, which hands SQL to ExecuteSqlCommands, and read back through
 * Select, so most checks also depend on those two helpers.
 */
namespace Leap.Timesheet.SqlCeDataAccess.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlServerCe;
    using System.Diagnostics;
    using System.IO;
    using Xunit;

    public class SqlCeHelperTests : IDisposable
    {
        /// <summary>
        /// Approved has value 1, the integer the tests put in the Status column when they expect
        /// Approved back.
        /// </summary>
        public enum EntryStatus { Open, Approved }

        public class Entry
        {
            public int Id { get; set; }
            public string Description { get; set; }
            public int Minutes { get; set; }
            public EntryStatus Status { get; set; }
            public DateTime Day { get; set; }
        }

        /// <summary>
        /// Has no properties and no table; the tests expect Insert to return -1 and Select to
        /// return null for it.
        /// </summary>
        public class Absent
        {
        }

        /// <summary>
        /// With AUTOINCREMENT, ids in the new table start at 1, which the expected ids in the tests
        /// rely on.
        /// </summary>
        private const string CreateEntry = "CREATE TABLE Entry (Id INTEGER PRIMARY KEY AUTOINCREMENT, Description TEXT, Minutes INTEGER, Status INTEGER, Day DATETIME)";
        /// <summary>
        /// Gives rows with ids 1 and 2, leaving Status and Day NULL.
        /// </summary>
        private const string TwoEntries = "INSERT INTO Entry (Description, Minutes) VALUES ('first', 10), ('second', 20)";
        private readonly string file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(file);
        }

        private SqlCeConnection Connect()
        {
            return SqlCeHelper.CreateConnection("Data Source=" + file);
        }

        private void Run(params string[] commands)
        {
            SqlCeHelper.ExecuteSqlCommands(commands, Connect());
        }

        private List<Entry> Select()
        {
            return SqlCeHelper.Select<Entry>(Connect());
        }

        [Fact]
        public void ExecuteSqlCommandsSkipsEmptyCommandsAndLogsAFailingOneAndGoesOn()
        {
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            // The listener is attached only around Run, so the log holds just what that call wrote
            // through Trace.
            Trace.Listeners.Add(listener);
            // Creates the table, then passes an empty string, a null, an INSERT into a missing
            // table and finally the two rows; the test expects the last command to run despite the
            // failure before it.
            Run(CreateEntry, "", null, "INSERT INTO Nowhere VALUES (1)", TwoEntries);
            Trace.Listeners.Remove(listener);
            Assert.Equal(2, Select().Count);
            Assert.Contains("no such table: Nowhere", log.ToString());
        }

        [Fact]
        public void InsertReturnsTheNewIdentityAndStoresTheObject()
        {
            Run(CreateEntry);
            Entry entry = new Entry { Description = "design", Minutes = 90, Status = EntryStatus.Approved, Day = new DateTime(2026, 12, 10) };
            // The object's Id stays 0 on both calls, so 1 and 2 can only be the keys the table
            // assigned, which Insert is expected to return.
            Assert.Equal(1, SqlCeHelper.Insert(entry, Connect()));
            Assert.Equal(2, SqlCeHelper.Insert(entry, Connect()));
            // Index 1 is the second row; the tuple checks that the enum comes back from its
            // integer and the DateTime round-trips.
            Entry stored = Select()[1];
            Assert.Equal((2, "design", 90, EntryStatus.Approved, entry.Day), (stored.Id, stored.Description, stored.Minutes, stored.Status, stored.Day));
            Assert.Equal(-1, SqlCeHelper.Insert(new Absent(), Connect()));
        }

        [Fact]
        public void SelectTurnsRowsIntoObjects()
        {
            // This table has no Day column and adds an unmatched Extra column, so Select has to
            // map only the columns that match properties.
            Run("CREATE TABLE Entry (Id INTEGER PRIMARY KEY, Description TEXT, Minutes INTEGER, Status INTEGER, Extra TEXT)",
                "INSERT INTO Entry VALUES (1, 'a', 45, 1, 'x'), (2, NULL, NULL, NULL, 'y')");
            List<Entry> entries = Select();
            Assert.Equal((1, "a", 45, EntryStatus.Approved), (entries[0].Id, entries[0].Description, entries[0].Minutes, entries[0].Status));
            // Row 2's NULLs are expected to come back as the property defaults: null, 0 and Open
            // (enum 0).
            Assert.Equal((2, null, 0, EntryStatus.Open), (entries[1].Id, entries[1].Description, entries[1].Minutes, entries[1].Status));
            Assert.Null(SqlCeHelper.Select<Absent>(Connect()));
        }

        [Fact]
        public void UpdateChangesOnlyTheRowWithTheObjectsKey()
        {
            Run(CreateEntry, TwoEntries);
            // Id 1 names the first row; Status is left at Open.
            Entry entry = new Entry { Id = 1, Description = "changed", Minutes = 15, Day = new DateTime(2026, 12, 5) };
            Assert.Equal(1, SqlCeHelper.Update(entry, Connect()));
            List<Entry> entries = Select();
            Assert.Equal(("changed", 15, entry.Day), (entries[0].Description, entries[0].Minutes, entries[0].Day));
            // Row 2 is unchanged, so the update reached only the row with the object's key.
            Assert.Equal(("second", 20), (entries[1].Description, entries[1].Minutes));
        }

        [Fact]
        public void DeleteRemovesOnlyTheRowWithTheObjectsKey()
        {
            Run(CreateEntry, TwoEntries);
            // Only Id is set, so the key alone has to identify the row.
            Assert.Equal(1, SqlCeHelper.Delete(new Entry { Id = 1 }, Connect()));
            Assert.Equal("second", Assert.Single(Select()).Description);
        }

        [Fact]
        public void ExecuteSelectQueryRunsOnlySelects()
        {
            Run(CreateEntry, TwoEntries);
            string connectionString = "Data Source=" + file;
            // Leading spaces and lower case still count as a select.
            DataTable table = SqlCeHelper.ExecuteSelectQuery(connectionString, "   select Description from Entry order by Id");
            Assert.Equal("second", table.Rows[1]["Description"]);
            // Both a non-select statement and a select followed by a second statement after a
            // semicolon must be refused. The count afterwards shows that neither deleted anything.
            Assert.Throws<ApplicationException>(() => SqlCeHelper.ExecuteSelectQuery(connectionString, "DELETE FROM Entry"));
            Assert.Throws<ApplicationException>(() => SqlCeHelper.ExecuteSelectQuery(connectionString, "SELECT Id FROM Entry; DELETE FROM Entry"));
            Assert.Equal(2, Select().Count);
        }

        [Fact]
        public void FillCollectionConvertsAnyReadersValues()
        {
            // The reader comes from a DataTable rather than a database, so FillCollection is
            // checked against a plain IDataReader with string columns.
            DataTable table = new DataTable();
            table.Columns.Add("Status", typeof(string));
            table.Columns.Add("Description", typeof(string));
            table.Rows.Add("1", DBNull.Value);
            IDataReader reader = table.CreateDataReader();
            // The string "1" has to become EntryStatus.Approved, and DBNull has to become a null
            // Description.
            Entry entry = Assert.Single(Cbo.FillCollection<Entry>(reader));
            Assert.Equal((EntryStatus.Approved, null), (entry.Status, entry.Description));
            // FillCollection is expected to close the reader it was given.
            Assert.True(reader.IsClosed);
        }
    }
}
