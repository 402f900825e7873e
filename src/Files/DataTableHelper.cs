/*
 * Moves tabular data between DataTables, typed record lists, CSV files (through CsvHelper) and
 * Excel workbooks (through EPPlus ExcelPackage). Before writing, writers clear an existing file's
 * ReadOnly attribute, and most set it again afterwards, so files stay read-only between calls.
 * Overloads that take a directory create it first and then write to fileName, which is the full
 * path. Exceptions are caught and shown through NoticeBoxService.ShowException, and the method
 * then returns null or false. The Excel writers reject unusable tables with a MsgBoxService error
 * dialog.
 */
using CsvHelper;
using CsvHelper.Configuration;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GallaNix.Extensions;
using GallaNix.Service;

namespace GallaNix.Files
{
    public static class DataTableHelper
    {
        public static DataTable ToDataTable<T>(this IEnumerable<T> data)
        {
            // Columns come from the public properties of the declared type T, in TypeDescriptor
            // order. Nullable<X> properties become columns of type X, because a DataTable column
            // cannot be typed as Nullable.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            DataTable dataTable = new DataTable();
            for (int i = 0; i < properties.Count; i++)
            {
                PropertyDescriptor propertyDescriptor = properties[i];
                dataTable.Columns.Add(propertyDescriptor.Name, Nullable.GetUnderlyingType(propertyDescriptor.PropertyType) ?? propertyDescriptor.PropertyType);
            }

            // One buffer array serves every item. Each slot is overwritten for every item before
            // Rows.Add is called.
            object[] dataRows = new object[properties.Count];
            foreach (T item in data)
            {
                for (int j = 0; j < dataRows.Length; j++)
                {
                    if (properties[j] != null)
                    {
                        dataRows[j] = properties[j].GetValue(item);
                    }
                }

                dataTable.Rows.Add(dataRows);
            }

            return dataTable;
        }


        public static DataTable ReadFromCsv(string fileName)
        {
            // A missing file returns null with no notice.
            if (!File.Exists(fileName))
            {
                return null;
            }

            try
            {
                DataTable dataTable = new DataTable();
                using StreamReader streamReader = new StreamReader(fileName);
                using CsvParser parser = new CsvParser(streamReader, new CsvConfiguration(CultureInfo.InvariantCulture) { BadDataFound = null });
                string[] record = null;
                bool isHeader = true;
                while (true)
                {
                    if (!parser.Read())
                    {
                        streamReader.Close();
                        break;
                    }

                    record = parser.Record;
                    // The first record becomes the column names, and all columns are string-typed.
                    // A repeated header name makes Columns.Add throw, and the catch then returns
                    // null.
                    if (isHeader)
                    {
                        foreach (string columnName in record)
                        {
                            dataTable.Columns.Add(columnName);
                        }

                        isHeader = false;
                    }
                    else if (dataTable.Columns.Count == record.Length)
                    {
                        dataTable.Rows.Add(record);
                    }

                    // Yields the rest of the time slice after each record.
                    Thread.Sleep(0);
                }

                return dataTable;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return null;
            }
        }

        public static List<T> ReadFromCsv<T>(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }

            try
            {
                using StreamReader reader = new StreamReader(fileName);
                using CsvReader csv = new CsvReader(reader, CultureInfo.InvariantCulture);
                // ToList runs the lazy GetRecords enumeration while the reader is still open
                // inside the using scope. Header names are mapped to the members of T.
                return csv.GetRecords<T>().ToList();
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return null;
            }
        }

        /// <summary>
        /// filePath is used only to create the directory. The file written is fileName.
        /// </summary>
        public static void WriteToCsv(this DataTable table, string filePath, string fileName)
        {
            if (table == null) return;

            // 判断目录是否存在 如果不存在则创建目录
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            if (File.Exists(fileName))
            {
                File.SetAttributes(fileName, FileAttributes.Normal);
            }
            // 文件已有内容时只追加行，不再写列名
            bool hasHeader = File.Exists(fileName) && new FileInfo(fileName).Length > 0;

            try
            {
                int count = table.Columns.Count; // 得到列的数量

                // Append mode is on, so existing rows are kept and new ones are added after them.
                StreamWriter writer = new StreamWriter(fileName, true, Encoding.UTF8);
                StringBuilder strb = new StringBuilder();
                // The !hasHeader condition makes this loop run zero times when the file already
                // has content.
                for (int i = 0; i < count && !hasHeader; i++)  //写列名
                {
                    // The last column ends the line. Every other column is followed by a comma.
                    if (i == count - 1)
                    {
                        strb.AppendLine(table.Columns[i].ColumnName);
                    }
                    else
                    {
                        strb.Append(table.Columns[i].ColumnName + ",");
                    }
                }

                foreach (DataRow row in table.Rows)           //写行内容
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (i == count - 1)
                        {
                            strb.AppendLine(ToCsvField(row[i]));
                        }
                        else
                        {
                            strb.Append(ToCsvField(row[i]) + ",");
                        }
                    }
                }
                // The whole text is built in memory and written in a single call.
                writer.Write(strb.ToString());
                strb.Clear();
                writer.Close();
                writer.Dispose();

                // The file is left read-only. The next write clears the attribute first.
                File.SetAttributes(fileName, FileAttributes.ReadOnly);
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
            }
        }

        /// <summary>
        /// This overload never writes a header line and always appends rows to fileName.
        /// </summary>
        public static void WriteToCsv(this DataTable table, string fileName)
        {
            if (table == null) return;

            // 文件存在时取消只读属性
            if (File.Exists(fileName))
            {
                File.SetAttributes(fileName, FileAttributes.Normal);
            }
            try
            {
                int count = table.Columns.Count; // 得到列的数量

                StreamWriter writer = new StreamWriter(fileName, true, Encoding.UTF8);
                StringBuilder strBuilder = new StringBuilder();
                foreach (DataRow row in table.Rows)
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (i == count - 1)
                        {
                            strBuilder.AppendLine(ToCsvField(row[i]));
                        }
                        else
                        {
                            strBuilder.Append(ToCsvField(row[i]) + ",");
                        }
                    }
                }
                writer.Write(strBuilder.ToString());
                strBuilder.Clear();
                writer.Close();
                writer.Dispose();
                File.SetAttributes(fileName, FileAttributes.ReadOnly);
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
            }
        }

        /// <summary> 含逗号、引号或换行的值加引号，值中的引号双写 </summary>
        private static string ToCsvField(object value)
        {
            // Null becomes an empty field. For example, a,"b becomes "a,""b": the value is wrapped
            // in quotes with its inner quote doubled. Values without a comma, quote or line break
            // are written unchanged.
            string text = value?.ToString() ?? "";
            return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        /// <summary> csv writes </summary>
        /// <param name="records">key valuers </param>
        public static bool WriteToCsv<T>(this IEnumerable<T> records, string filePath, string fileName, bool append = true)
        {
            // Null or empty input returns false without touching the file.
            if (records == null || !records.Any())
                return false;
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            // Rows are appended only when append is true and the file exists. Otherwise the file
            // is rewritten from scratch, with a header.
            return append && File.Exists(fileName) ? records.AppendToCsv(fileName) : records.WriteToCsv(fileName);
        }

        public static bool WriteToCsv<T>(this IEnumerable<T> records, string fileName)
        {
            if (records == null || !records.Any())
                return false;

            if (File.Exists(fileName))
            {
                File.SetAttributes(fileName, FileAttributes.Normal);
            }

            try
            {
                using StreamWriter writer = new StreamWriter(fileName);
                using CsvWriter csv = new CsvWriter(writer, CultureInfo.InvariantCulture);
                csv.WriteRecords(records);
                File.SetAttributes(fileName, FileAttributes.ReadOnly);
                return true;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
        }

        /// <summary> csv 追加记录 </summary>
        /// <param name="records">key valuers </param>
        public static bool AppendToCsv<T>(this IEnumerable<T> records, string fileName)
        {
            if (records == null || !records.Any())
                return false;

            if (File.Exists(fileName))
            {
                File.SetAttributes(fileName, FileAttributes.Normal);
            }

            try
            {
                // HasHeaderRecord = false keeps appended rows from repeating the header.
                var config = new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false, };
                // FileMode.Append creates the file if it is missing and places writes at its end.
                using var stream = File.Open(fileName, FileMode.Append);
                using var writer = new StreamWriter(stream);
                using var csv = new CsvWriter(writer, config);
                csv.WriteRecords(records);
                File.SetAttributes(fileName, FileAttributes.ReadOnly);
                return true;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
        }

        /// <summary> 读取Excel</summary>
        /// <param name="sheetName">对应Excel中的sheetName，如果不输入则读取第一个</param>
        /// <param name="passWord">Excel 只读密码</param>
        public static DataTable ReadFromExcel(string fileName, string sheetName = null, string passWord = null)
        {
            if (!File.Exists(fileName))
            {
                // A missing file is only logged, with no notice shown, and null is returned.
                LogExtension.LogInfo("File Not Exists!");
                return null;
            }
            try
            {
                FileInfo file = new FileInfo(fileName);
                using ExcelPackage package = !string.IsNullOrEmpty(passWord)
                   ? new ExcelPackage(file, passWord) : new ExcelPackage(file);
                //判断sheetName
                var worksheetObj = string.IsNullOrEmpty(sheetName)
                    ? package.Workbook.Worksheets.FirstOrDefault() : package.Workbook.Worksheets[sheetName];
                return worksheetObj == null ? null : WorksheetToTable(worksheetObj);
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return null;
            }
        }

        //将工作表转换成表格
        private static DataTable WorksheetToTable(ExcelWorksheet worksheet)
        {
            try
            {
                //1.行数 列数
                int rows = worksheet.Dimension.End.Row;
                int cols = worksheet.Dimension.End.Column;
                if (rows == 0 || cols == 0) return null;

                DataTable dataTable = new DataTable(worksheet.Name);

                //2.创建DataTable表头  1行1列（EXCEL的坐标起始是1。所以这里设置i从1开始）
                for (var i = 1; i <= cols; i++)
                {
                    // Row 1 supplies the column names. A blank header cell has a null Value, so
                    // ToString throws and the whole read returns null through the catch.
                    dataTable.Columns.Add(worksheet.Cells[1 /*第几行*/, i].Value.ToString());
                }

                //3.读取数据
                for (int i = 2; i <= rows; i++)
                {
                    DataRow row = dataTable.Rows.Add();
                    for (int j = 1; j <= cols; j++)
                    {
                        // The index is shifted by one because DataTable columns are 0-based while
                        // Excel columns are 1-based.
                        row[j - 1] = worksheet.Cells[i, j].Value?.ToString();
                    }
                }

                return dataTable;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return null;
            }
        }

        /// <summary> Excel Write DataTable</summary>
        /// <param name="filePath">Excel 保存路径（绝对路径）</param>
        /// <param name="fileName">Excel 保存名称（绝对路径含文件名）</param>
        /// <param name="isReadOnly">是否只读</param>
        /// <param name="passWord">Excel 只读密码</param>
        public static void WriteToExcel(this DataTable dt, string filePath, string fileName, bool isReadOnly = true, string passWord = null)
        {
            // TableName is required because it becomes the worksheet name.
            if (dt == null || dt.Columns.Count == 0 || string.IsNullOrEmpty(dt.TableName))
            {
                MsgBoxService.ShowError("The dataTabel is empty !");
                return;
            }
            // An empty filePath skips directory creation, and only fileName is used.
            if (!string.IsNullOrEmpty(filePath) && !Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            if (File.Exists(fileName))
            {
                File.SetAttributes(fileName, FileAttributes.Normal);
            }

            try
            {
                FileInfo file = new FileInfo(fileName);
                // Opening the package on an existing file loads its other sheets, and SaveAs
                // writes them back unchanged.
                using (ExcelPackage package = new ExcelPackage(file))
                {
                    //同名Sheet已存在时替换
                    if (package.Workbook.Worksheets[dt.TableName] != null) package.Workbook.Worksheets.Delete(dt.TableName);
                    ExcelWorksheet worksheet = package.Workbook.Worksheets.Add(dt.TableName);
                    // true writes the column names into row 1, and data begins at row 2.
                    worksheet.Cells["A1"].LoadFromDataTable(dt, true);
                    //是否加密
                    if (!string.IsNullOrEmpty(passWord))
                    {
                        package.SaveAs(file, passWord);
                    }
                    else
                    {
                        package.SaveAs(file);
                    }
                }
                //是否只读
                if (isReadOnly)
                {
                    // The read-only attribute is set only on request. A cleared attribute is not
                    // restored when isReadOnly is false.
                    File.SetAttributes(fileName, FileAttributes.ReadOnly);
                }
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
            }
        }

        //追加一个Sheet 将DataTable 添加到Excel
        public static bool AppendDataToExcel(this DataTable dt, string fileName)
        {
            // Appending needs an existing file that already contains a sheet named after
            // dt.TableName.
            if (dt == null || string.IsNullOrEmpty(dt.TableName) || dt.Columns.Count == 0)
            {
                MsgBoxService.ShowError("The dataTabel is empty !");
                return false;
            }
            if (!File.Exists(fileName))
            {
                MsgBoxService.ShowError("File is not exists");
                return false;
            }
            try
            {
                FileInfo file = new FileInfo(fileName);
                if (file.IsReadOnly)
                {
                    File.SetAttributes(fileName, FileAttributes.Normal);
                }
                using (ExcelPackage package = new ExcelPackage(file))
                {
                    //判断要追加的表格是否已经存在
                    var worksheetObj = package.Workbook.Worksheets[dt.TableName];
                    if (worksheetObj == null)
                    {
                        // A missing sheet returns false, and nothing is saved.
                        return false;
                    }

                    // New rows start directly below the last used row and carry no header, because
                    // of false.
                    int rows = worksheetObj.Dimension.End.Row;
                    worksheetObj.Cells[rows + 1, 1].LoadFromDataTable(dt, false);
                    package.Save();

                    //是否只读
                    if (file.IsReadOnly)
                    {
                        // The read-only attribute is set again when file.IsReadOnly reports it.
                        File.SetAttributes(fileName, FileAttributes.ReadOnly);
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
        }

        /// <summary>
        /// Writes each table that has a name and at least one column as its own sheet, and silently
        /// skips the others.
        /// </summary>
        public static void WriteToExcel(this DataSet ds, string filePath, string fileName)
        {
            if (ds == null || ds.Tables.Count == 0)
            {
                return;
            }
            if (!string.IsNullOrEmpty(filePath) && !Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            if (File.Exists(fileName))
            {
                File.SetAttributes(fileName, FileAttributes.Normal);
            }
            try
            {
                FileInfo file = new FileInfo(fileName);
                using (ExcelPackage package = new ExcelPackage(file))
                {
                    foreach (DataTable dt in ds.Tables)
                    {
                        //excel表名 ,同一个workbook中Worksheet的Name不能相同
                        if (string.IsNullOrEmpty(dt.TableName) || dt.Columns.Count == 0) continue;
                        // Sheet names must be unique within a workbook, so a same-named sheet is
                        // deleted before the new one is added.
                        if (package.Workbook.Worksheets[dt.TableName] != null) package.Workbook.Worksheets.Delete(dt.TableName);
                        ExcelWorksheet worksheet = package.Workbook.Worksheets.Add(dt.TableName);
                        worksheet.Cells["A1"].LoadFromDataTable(dt, true);
                    }
                    // The package is saved only if the workbook ends up with at least one sheet.
                    if (package.Workbook.Worksheets.Count != 0)
                    {
                        package.SaveAs(file);
                    }
                }

                //只读
                File.SetAttributes(fileName, FileAttributes.ReadOnly);
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
            }
        }

        /// <summary> 将DataSet 中的Tables 逐个追加到Excel</summary>
        /// <summary> 追加时 DataSet 中的Tables 的TableName在Excel中需要存在</summary>
        /// <param name="ds"> 追加的数据</param>
        public static bool AppendDataToExcel(this DataSet ds, string fileName)
        {
            // A missing file is only logged, and false is returned.
            if (!File.Exists(fileName))
            {
                LogExtension.LogInfo("File is not exists");
                return false;
            }
            try
            {
                // The attribute is cleared whether or not the file was read-only, and set to
                // read-only again after saving.
                File.SetAttributes(fileName, FileAttributes.Normal);
                FileInfo file = new FileInfo(fileName);

                using (ExcelPackage package = new ExcelPackage(file))
                {
                    foreach (DataTable dt in ds.Tables)
                    {
                        // A table is skipped here only when it has neither a name nor any columns.
                        // A named table with no columns still goes on to the sheet lookup.
                        if (string.IsNullOrEmpty(dt.TableName) && dt.Columns.Count == 0)
                            continue;
                        //判断要追加的表格是否已经存在
                        var worksheetObj = package.Workbook.Worksheets[dt.TableName];
                        if (worksheetObj == null)
                        {
                            // Tables without a matching sheet are skipped silently. The method
                            // still returns true even if nothing was appended.
                            continue;
                        }

                        int rows = worksheetObj.Dimension.End.Row;
                        // Each table is appended below its sheet's last used row, without a
                        // header.
                        worksheetObj.Cells[rows + 1, 1].LoadFromDataTable(dt, false);
                    }
                    if (package.Workbook.Worksheets.Count != 0)
                    {
                        package.SaveAs(file);
                    }

                    //只读
                    File.SetAttributes(fileName, FileAttributes.ReadOnly);
                    return true;
                }
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
        }
    }
}
