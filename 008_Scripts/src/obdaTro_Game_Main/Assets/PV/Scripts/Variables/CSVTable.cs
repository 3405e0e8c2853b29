using System.Collections.Generic;

/// <summary>
/// The rows of a parsed CSV file, each a list of cells (DateTime, float, string or null for an empty cell).
/// </summary>
public class CSVTable {
    private readonly List<List<object>> _table = new List<List<object>>();

    public List<List<object>> Table {
        get { return _table; }
    }
}
