/*
 * ParseCSV reads the stream line by line and skips the header rows and blank lines. It splits each
 * remaining line with SplitLine, optionally converts each cell with ConvertCell, and adds one row
 * list per line to the table. Quoted fields may contain commas and doubled quotes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Reads comma separated values into a CSVTable.
/// </summary>
public static class ParseCSVHelper {
    private static readonly string[] DateTimeFormats = { "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm", "yyyy-MM-ddTHH:mm:ss", "dd.MM.yyyy HH:mm" };

    #region Parse

    // rows before firstRowIndex (the header) are skipped; convertValues boxes cells as DateTime or float where they parse as such
    public static CSVTable ParseCSV(StreamReader reader, bool convertValues, int firstRowIndex) {
        CSVTable table = new CSVTable();
        int rowIndex = 0;
        string line;
        while ((line = reader.ReadLine()) != null) {
            // rowIndex counts every line read, blank ones too, so a firstRowIndex of 1 skips
            // exactly the first physical line.
            if (rowIndex++ < firstRowIndex || line.Trim().Length == 0) {
                continue;
            }

            List<object> row = new List<object>();
            foreach (string cell in SplitLine(line)) {
                row.Add(convertValues ? ConvertCell(cell) : cell);
            }
            table.Table.Add(row);
        }

        return table;
    }

    private static List<string> SplitLine(string line) {
        List<string> cells = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++) {
            char c = line[i];
            if (c == '"') {
                // Inside quotes, two quotes in a row give one literal quote and the second is
                // skipped. Any other quote opens or closes quoting and is dropped, so "x""y" gives
                // the cell x"y.
                if (quoted && i + 1 < line.Length && line[i + 1] == '"') {
                    cell.Append('"');
                    i++;
                } else {
                    quoted = !quoted;
                }
            } else if (c == ',' && !quoted) {
                cells.Add(cell.ToString());
                cell.Length = 0;
            } else {
                cell.Append(c);
            }
        }
        // The last cell is added after the loop, so a line with n commas outside quotes gives n+1
        // cells, and a trailing comma gives an empty last cell.
        cells.Add(cell.ToString());
        return cells;
    }

    private static object ConvertCell(string cell) {
        string text = cell.Trim();
        if (text.Length == 0) {
            // Blank or whitespace-only cells become null.
            return null;
        }

        float number;
        // Numbers are tried first, with the invariant culture, so "1.5" gives 1.5f and "12" is a
        // float rather than a date.
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
            return number;
        }

        DateTime date;
        // The listed exact formats are tried first, then a general invariant parse; text that is
        // neither stays a trimmed string.
        if (DateTime.TryParseExact(text, DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
            || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
            return date;
        }

        return text;
    }

    #endregion
}
