/*
 * Turns a CSV file into a list of column objects, one per distinct non-parameter header, each
 * holding one string per data row, and fills the caller's parameterMap with one pair per header
 * that has a slash after its first character. The header line is read first and decides, by column
 * index, where every later cell goes: into the next kept column, into a parameter pair, or
 * nowhere. The reader and stream are closed in the finally block even when parsing throws.
 */
using SIDCmd;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SIDCmd
{
    public class CsvFileHelper
    {
        /// <summary>
        /// Reads the first line as headers and every later line as one data row, split on plain
        /// commas with no quoting. Slash headers go into parameterMap keyed by parameter and get no
        /// column; repeated headers are kept only once, and their later cells are skipped.
        /// </summary>
        public static List<MsmParaColumn> ParseCsv(string filePath, System.Collections.Hashtable parameterMap)
        {
            List<MsmParaColumn> allColumns = new List<MsmParaColumn>();
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            StreamReader streamReader = new StreamReader(fileStream);
            String line = "";

            String[] values = null;
            String[] headers = null;

            int columnNumber = 0;
            bool bheader = true;
            // keptHeaders detects repeated headers, while duplicateColumns and parameterColumns
            // record, by header index, which cells of each data row are skipped or routed to a
            // pair.
            HashSet<string> keptHeaders = new HashSet<string>();
            HashSet<int> duplicateColumns = new HashSet<int>();
            System.Collections.Hashtable parameterColumns = new System.Collections.Hashtable();

            try
            {
                while ((line = streamReader.ReadLine()) != null)
                {
                    if (bheader)
                    {
                        headers = line.Split(',');
                        bheader = false;
                        columnNumber = headers.Length;
                        for (int i = 0; i < columnNumber; i++)
                        {
                            string header = headers[i];
                            // map
                            if (header.IndexOf('/') > 0) // parameters and arguments
                            {
                                String[] headerParts = header.Split('/');
                                MsmParaPair pair = new MsmParaPair(headerParts[1], headerParts[0]);
                                parameterMap.Add(headerParts[1], pair);
                                parameterColumns.Add(i, headerParts[1]);
                                continue;
                            }
                            if (keptHeaders.Contains(header)) // In the case of multiple dimensions of the same item
                            {
                                duplicateColumns.Add(i);
                            }
                            else
                            {
                                // alter
                                bool isAlter = false;
                                // A header containing '_alter' anywhere but at position 0 marks a
                                // column whose cells go to _altervalue instead of _value.
                                if (header.IndexOf("_alter") > 0)
                                {
                                    isAlter = true;
                                }
                                MsmParaColumn pColumn = new MsmParaColumn(header, isAlter);
                                allColumns.Add(pColumn);
                                keptHeaders.Add(header);
                            }
                        }
                    }
                    else
                    {
                        values = line.Split(',');
                        int j = 0;
                        // j counts kept columns in the order they were added. With headers
                        // a,a,w/W,b the cells at indexes 0 and 3 go to columns 0 and 1. Each row
                        // must have at least as many cells as the header, or values[i] throws.
                        for (int i = 0; i < columnNumber; i++)
                        {
                            if ((!(duplicateColumns.Contains(i))) && (!(parameterColumns.Contains(i))) && (allColumns.Count > j) )
                            {
                                // Alter columns still get a 'null' entry in _value, so every kept
                                // column keeps exactly one _value entry per data row.
                                if (allColumns[j]._alter)
                                {
                                    allColumns[j]._value.Add("null");
                                    allColumns[j]._altervalue.Add(values[i]);
                                }
                                else
                                {
                                    allColumns[j]._value.Add(values[i]);
                                }
                                j++;
                            }
                            if (parameterColumns.Contains(i))
                            {
                                string param = (string)parameterColumns[i];
                                if (parameterMap.Contains(param)) 
                                {
                                    ((MsmParaPair)parameterMap[param])._value.Add(values[i]);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                streamReader.Close();
                fileStream.Close();
            }

            return allColumns;
        }
    }
}
