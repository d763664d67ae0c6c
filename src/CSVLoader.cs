/*
 * Turns a CSV resource into a header list plus records that look fields up by header name, with
 * each CSVRecord built against the table's shared header list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a CSV TextAsset from Resources: the first line holds the headers, each further non-empty
/// line is one record, and fields are split on commas.
/// </summary>
public class CSVLoader
{
    public CSVTable LoadCSV(string path)
    {
        CSVTable table = new CSVTable();
        // A missing resource makes Resources.Load return null, so reading its text here throws
        // NullReferenceException.
        string[] lines = Resources.Load<TextAsset>(path).text.Split('\n');
        foreach (string raw in lines)
        {
            string line = raw.TrimEnd('\r');
            if (line.Length == 0)
            {
                continue;
            }
            // Every comma splits, even inside quotes: a,"b,c" yields the three fields a, "b and
            // c".
            string[] fields = line.Split(',');
            if (table.Headers.Count == 0)
            {
                table.Headers.AddRange(fields);
            }
            else
            {
                table.Records.Add(new CSVRecord(table.Headers, fields));
            }
        }
        return table;
    }
}

public class CSVTable
{
    public List<string> Headers = new List<string>();
    public List<CSVRecord> Records = new List<CSVRecord>();
}

public class CSVRecord
{
    private Dictionary<string, string> _fields = new Dictionary<string, string>();

    public CSVRecord(List<string> headers, string[] fields)
    {
        // Fields past the last header are dropped, and headers without a field stay absent; a
        // repeated header keeps the later field.
        for (int i = 0; i < headers.Count && i < fields.Length; i++)
        {
            _fields[headers[i]] = fields[i];
        }
    }

    public string GetField(string header)
    {
        string value;
        // An absent header leaves value null, so GetField returns null instead of throwing.
        _fields.TryGetValue(header, out value);
        return value;
    }
}
