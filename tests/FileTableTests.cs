/*
 * Writes DataTables, DataSets and plain records to CSV and Excel files through the GallaNix.Files
 * helpers and reads them back, checking header handling, append against overwrite, quoting, sheet
 * choice and passwords. Each test instance gets its own temporary directory, which Dispose
 * removes.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using GallaNix.Files;
using Xunit;

namespace GallaNix.Tests
{
    /// <summary>
    /// Record type for the tests; ToDataTable and the CSV writers turn its two properties into the
    /// columns Channel and Voltage, in that order.
    /// </summary>
    public class Reading
    {
        public string Channel { get; set; }
        public double Voltage { get; set; }
    }

    public class FileTableTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance, and xUnit builds one instance per test, so no two tests share
        /// files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "gallanix-files-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    // Directory.Delete fails on read-only files, so each file is reset to normal
                    // attributes first.
                    File.SetAttributes(f, FileAttributes.Normal);
                }
                Directory.Delete(dir, true);
            }
        }

        private static DataTable Table(string name, params (string, double)[] rows)
        {
            var table = rows.Select(r => new Reading { Channel = r.Item1, Voltage = r.Item2 }).ToDataTable();
            table.TableName = name;
            return table;
        }

        /// <summary>
        /// Every cell as a string, with null cells left null, so results compare as text whatever
        /// column types the reader chose.
        /// </summary>
        private static string[][] Cells(DataTable table) =>
            table.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(c => c?.ToString()).ToArray()).ToArray();

        [Fact]
        public void CsvTableWritesHeaderOnceThenAppendsRows()
        {
            string file = Path.Combine(dir, "t.csv");
            DataTable table = Table("t", ("A", 3.5));
            Assert.Equal(typeof(double), table.Columns["Voltage"].DataType);
            // A nullable double column is stored as double, with the missing value as DBNull.
            DataTable nullable = new[] { new { Voltage = (double?)1.5 }, new { Voltage = (double?)null } }.ToDataTable();
            Assert.Equal(typeof(double), nullable.Columns["Voltage"].DataType);
            Assert.Equal(DBNull.Value, nullable.Rows[1]["Voltage"]);

            table.WriteToCsv(dir, file);
            // Once the file exists, writing appends rows without a second header. A field with a
            // comma is quoted and quotes inside it are doubled: C,"D" becomes "C,""D""".
            Table("t", ("B,b", 4)).WriteToCsv(file);
            Table("t", ("C,\"D\"", 5)).WriteToCsv(dir, file);
            Assert.Equal(new[] { "Channel,Voltage", "A,3.5", "\"B,b\",4", "\"C,\"\"D\"\"\",5" }, File.ReadAllLines(file));

            DataTable read = DataTableHelper.ReadFromCsv(file);
            Assert.Equal(new[] { "Channel", "Voltage" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Reading undoes the quoting; a missing file gives null.
            Assert.Equal(new[] { new[] { "A", "3.5" }, new[] { "B,b", "4" }, new[] { "C,\"D\"", "5" } }, Cells(read));
            Assert.Null(DataTableHelper.ReadFromCsv(Path.Combine(dir, "none.csv")));
        }

        [Fact]
        public void CsvRecordsWriteWithHeaderAndAppendWithout()
        {
            string file = Path.Combine(dir, "r.csv");
            Assert.True(new[] { new Reading { Channel = "A", Voltage = 1.25 } }.WriteToCsv(dir, file));
            Assert.True(new[] { new Reading { Channel = "B", Voltage = 2 } }.AppendToCsv(file));
            // Appending no records returns false and writes nothing.
            Assert.False(new Reading[0].AppendToCsv(file));
            Assert.True(new[] { new Reading { Channel = "D", Voltage = 4 } }.WriteToCsv(dir, file, append: true));
            Assert.Equal(new[] { "Channel,Voltage", "A,1.25", "B,2", "D,4" }, File.ReadAllLines(file));

            var records = DataTableHelper.ReadFromCsv<Reading>(file);
            Assert.Equal(new[] { "A", "B", "D" }, records.Select(r => r.Channel));
            Assert.Equal(new[] { 1.25, 2.0, 4.0 }, records.Select(r => r.Voltage));

            // Without append the writer replaces the file, header included.
            Assert.True(new[] { new Reading { Channel = "C", Voltage = 3 } }.WriteToCsv(file));
            Assert.Equal(new[] { "Channel,Voltage", "C,3" }, File.ReadAllLines(file));
        }

        [Fact]
        public void ExcelWritesReadsAndAppends()
        {
            string file = Path.Combine(dir, "book.xlsx");
            Table("Cells", ("A", 3.5)).WriteToExcel(dir, file);
            Assert.True(Table("Cells", ("B", 4)).AppendDataToExcel(file));
            // Appending to a sheet name the workbook lacks fails; only an existing sheet takes
            // rows.
            Assert.False(Table("Other", ("C", 1)).AppendDataToExcel(file));

            // With no sheet named, the first sheet is read and the table takes its name.
            DataTable first = DataTableHelper.ReadFromExcel(file);
            Assert.Equal("Cells", first.TableName);
            Assert.Equal(new[] { new[] { "A", "3.5" }, new[] { "B", "4" } }, Cells(first));
            Assert.Null(DataTableHelper.ReadFromExcel(Path.Combine(dir, "none.xlsx")));

            // Writing again replaces the sheet's rows rather than adding to them.
            Table("Cells", ("C", 5)).WriteToExcel(dir, file);
            Assert.Equal(new[] { new[] { "C", "5" } }, Cells(DataTableHelper.ReadFromExcel(file)));
        }

        [Fact]
        public void ExcelDataSetAndPassword()
        {
            string file = Path.Combine(dir, "set.xlsx");
            var set = new DataSet();
            set.Tables.Add(Table("One", ("A", 1)));
            set.Tables.Add(Table("Two", ("B", 2)));
            set.WriteToExcel(dir, file);

            var more = new DataSet();
            more.Tables.Add(Table("Two", ("C", 3)));
            // Appending a DataSet adds each table's rows to the sheet of the same name and leaves
            // the first sheet alone.
            Assert.True(more.AppendDataToExcel(file));
            Assert.Equal(new[] { new[] { "A", "1" } }, Cells(DataTableHelper.ReadFromExcel(file)));
            Assert.Equal(new[] { new[] { "B", "2" }, new[] { "C", "3" } }, Cells(DataTableHelper.ReadFromExcel(file, "Two")));
            set.WriteToExcel(dir, file);
            Assert.Equal(new[] { new[] { "B", "2" } }, Cells(DataTableHelper.ReadFromExcel(file, "Two")));

            string locked = Path.Combine(dir, "locked.xlsx");
            Table("Secret", ("D", 4)).WriteToExcel(dir, locked, false, "pw");
            Assert.Equal(new[] { new[] { "D", "4" } }, Cells(DataTableHelper.ReadFromExcel(locked, "Secret", "pw")));
            // With a password, the sheet can be named or left out, in which case the first sheet
            // is read.
            Assert.Equal(new[] { new[] { "D", "4" } }, Cells(DataTableHelper.ReadFromExcel(locked, passWord: "pw")));
        }
    }
}
