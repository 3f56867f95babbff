/*
 * Reads a CSV text asset into rows of cells and serves them by row and column, giving an empty
 * string or a default for anything out of range or unparsable. Parse walks the text one character
 * at a time and handles quoted cells with doubled quotes, CR, LF and CRLF line ends, and a BOM.
 * EndLine commits a row only when its line held data, so blank lines are skipped and never
 * counted.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RPGBase
{
    // CSV表: 第0行是表头, 数据从第1行开始
    public class TableFile
    {
        private List<string[]> _rows = new List<string[]>();

        /// <summary>
        /// The count includes header row 0, so data rows run from 1 to Height - 1.
        /// </summary>
        public int Height { get { return _rows.Count; } }

        public TableFile(string fname)
        {
            TextAsset ta = ResLoader.Load<TextAsset>(fname);
            // A missing asset leaves the table empty, so Height is 0 and every lookup gives an
            // empty string or the default.
            if (ta)
                Parse(ta.text);
        }

        public string GetString(int row, int col)
        {
            if (row < 0 || row >= _rows.Count)
                return string.Empty;

            string[] cells = _rows[row];
            if (col < 0 || col >= cells.Length)
                return string.Empty;

            return cells[col];
        }

        public int GetInt(int row, int col, int defValue = 0)
        {
            int v;
            // Trim lets " 12 " parse as 12, while an empty or out-of-range cell falls back to
            // defValue.
            if (int.TryParse(GetString(row, col).Trim(), out v))
                return v;
            return defValue;
        }

        void Parse(string text)
        {
            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool inQuote = false;
            bool lineHasData = false;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\uFEFF')
                    continue;

                if (inQuote)
                {
                    if (c == '"')
                    {
                        // A doubled quote inside quotes is one literal quote: "a""b" reads as a"b.
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            cell.Append('"');
                            i++;
                        }
                        else
                            inQuote = false;
                    }
                    else
                        cell.Append(c);
                    // Inside quotes, commas and line breaks stay part of the cell.
                    continue;
                }

                if (c == '"')
                {
                    inQuote = true;
                    lineHasData = true;
                }
                else if (c == ',')
                {
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                    lineHasData = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    // CRLF counts as one line end, so it does not make an empty row.
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    EndLine(cells, cell, lineHasData);
                    lineHasData = false;
                }
                else
                {
                    cell.Append(c);
                    lineHasData = true;
                }
            }
            // A last line with no trailing newline is still committed.
            EndLine(cells, cell, lineHasData);
        }

        void EndLine(List<string> cells, StringBuilder cell, bool lineHasData)
        {
            // A line holding only a comma has data and gives a row of two empty cells, while an
            // empty line gives no row.
            if (lineHasData)
            {
                cells.Add(cell.ToString());
                _rows.Add(cells.ToArray());
            }
            cells.Clear();
            cell.Length = 0;
        }
    }
}
