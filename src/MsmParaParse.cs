/*
 * Builds a JavaScript modelling script for one row of a parameter CSV and returns that row's part
 * number. The columns from CsvFileHelper are regrouped so '_alter' columns merge into their base
 * columns, and values encoded in the part number are written back into their argument columns. The
 * chosen row becomes a block of var statements, followed by a base template from JS-base, any
 * selected fragments from JS-alter, and save and export calls. The script is written to a
 * JS-generated folder next to the CSV's directory.
 */
using SIDCmd;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data; // for DataTable
using System.IO;
using System.Data.Common;
using System.Collections;
using System.Text;

using radf_cli;

namespace SIDCmd
{
    public class MsmParaParse
    {
        /// <summary>
        /// Escapes the backslash, both quote kinds, CR, LF and the U+2028/U+2029 line terminators,
        /// so the result can sit inside a single- or double-quoted JavaScript literal. For example,
        /// C:\a'b becomes C:\\a\'b.
        /// </summary>
        private static string EscapeJsString(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\u2028': sb.Append("\\u2028"); break;
                    case '\u2029': sb.Append("\\u2029"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Accepts names made of letters, digits, '_' and '$' that don't start with a digit,
        /// because column names are written unquoted after 'var'. So width_1 passes, while 1a and
        /// outer-d fail.
        /// </summary>
        private static bool IsJsIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name) || char.IsDigit(name[0]))
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '$'))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// iRow is the zero-based data row, not counting the header. It must be below the row count
        /// or the indexing below throws. A null filename returns an empty string without reading
        /// any file.
        /// </summary>
        public static string Process(string filename
            , int iRow = 0)
        {
            if (filename == null)
            {
                return "";
            }

            Hashtable parameterMap = new Hashtable();
            List < MsmParaColumn> allcolumns = CsvFileHelper.ParseCsv(filename, parameterMap);

            // Every kept column has one _value entry per data row, so the first column's count is
            // the row count. A CSV with no kept column makes this index throw.
            int DataRowsCount = allcolumns[0]._value.Count;
            List<MsmParaColumn> alterColumns = new List<MsmParaColumn>();
            for (int i = 0; i < allcolumns.Count; i++)
            {
                if (allcolumns[i]._alter)
                {
                    alterColumns.Add(allcolumns[i]);
                    // Alter columns are pulled out so the merge below matches only plain columns.
                    // The i-- keeps the item that slides into slot i from being skipped.
                    allcolumns.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < alterColumns.Count; i++)
            {
                string s = alterColumns[i]._header;
                int alterIndex = s.IndexOf("_alter");
                if (alterIndex > 0)
                {
                    // Six is the length of '_alter', so 'hole_alter' becomes 'hole'. A plain
                    // column of that name takes over the alter values and keeps its own _value.
                    // With no match, the alter column is appended at the end, still holding its
                    // 'null' placeholders.
                    s = s.Remove(alterIndex, 6);
                    alterColumns[i]._header = s;
                    bool merged = false;
                    for (int j = 0; j < allcolumns.Count; j++)
                    {
                        if ( (!allcolumns[j]._alter) && (s == allcolumns[j]._header))
                        {
                            allcolumns[j]._alter = true;
                            allcolumns[j]._altervalue = alterColumns[i]._altervalue;
                            merged = true;
                        }
                    }
                    if (!merged)
                    {
                        allcolumns.Add(alterColumns[i]);
                    }
                }
            }
            alterColumns.Clear();
            DataTable data = new DataTable();

            foreach(MsmParaColumn column in allcolumns)
            {
                if (column._header == "partnumber")
                {
                    for (int i = 0; i < column._value.Count; i++)
                    {
                        // Each '-'-separated segment of a part number is split at its first ASCII
                        // digit (codes 48 to 57). For 'ABC-W20-L35', 'W20' gives text 'W' and
                        // number '20', while 'ABC' has no digit and is ignored.
                        string[] every_partnumber = column._value[i].Split('-');
                        foreach (string split_partnumber in every_partnumber)
                        {
                            int num_count = 0;
                            bool is_num = false;
                            for (int j = 0; j < split_partnumber.Length; j++)//partnumberのうち、文字か数値か
                            {
                                Int16 Num = Convert.ToInt16(split_partnumber[j]);
                                if (47 < Num && Num < 58)
                                {
                                    is_num = true;
                                    num_count = j;
                                    break;
                                }
                            }
                            if (is_num)//文字型と数値型が見つかったら
                            {
                                string partnumber_text = split_partnumber.Substring(0, num_count);
                                string partnumber_num = split_partnumber.Substring(num_count, (split_partnumber.Length - num_count));
                                // The text is looked up as a parameter key. With a header
                                // 'width/W', row i of column 'width' and of the W pair are both
                                // overwritten with '20'.
                                if(parameterMap.Contains(partnumber_text))
                                {
                                    MsmParaPair pair = (MsmParaPair)parameterMap[partnumber_text];
                                    for (int j = 0; j < allcolumns.Count; j++)
                                    {
                                        if (allcolumns[j]._header == pair._argument)//それぞれの値を参照
                                        {
                                            allcolumns[j]._value[i] = partnumber_num;
                                            pair._value[i] = partnumber_num;
                                        }
                                    }
                                }
                                
                            }
                        }
                    }
                }
            }   
            foreach (MsmParaColumn partCol in allcolumns)
            { 
                // One DataTable column is created per remaining header, in list order, so index j
                // below matches allcolumns[j].
                DataColumn dataCol = new DataColumn(partCol._header);

                data.Columns.Add(dataCol);
            }

            for (int i = 0; i < DataRowsCount; i++) 
            {
                DataRow newRow = data.NewRow();
                for (int j = 0; j < allcolumns.Count; j++)
                {
                    newRow[j] = allcolumns[j]._value[i];// わざわざループを作っているのはどうかと思うがしかたがない・・
                }
                data.Rows.Add(newRow);
            }

            int colCount = data.Columns.Count;
            string partName = null;
            // If no column is named partnumber, partName stays null and each output name built
            // below is just its extension, such as '.js'.
            foreach(MsmParaColumn column in allcolumns)
            {
                if (column._header == "partnumber")
                {
                    partName = column._value[iRow];
                }
            }
            // Rejects part numbers that can't be file names on this platform, such as 'A/B',
            // because partName goes into three output paths.
            if (partName != null && partName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new ArgumentException("Invalid part number: " + partName);
            }
            
            FileInfo file_info = new FileInfo(filename);

            // For a CSV in folder csv and part 'ABC-W20', the script path is
            // csv\..\JS-generated\ABC-W20.js.
            string scriptFileName = file_info.DirectoryName
                + "\\..\\JS-generated\\" + partName + ".js";

            /** scriptファイルを生成 */
            string strBuff = null;
            strBuff += "//variable\n";
                
            string strVariable = null;
            // Every column becomes a string variable for row iRow, such as var width = '20';, so
            // the template sees numbers as strings. The value is escaped because it sits inside
            // single quotes.
            for (int i = 0; i < colCount; i++)
            {
                string columnName = data.Columns[i].Caption;
                string columnValue = data.Rows[iRow].ItemArray[i].ToString();
                if (!IsJsIdentifier(columnName))
                {
                    throw new FormatException("Invalid column name: " + columnName);
                }
                strVariable += "var "
                    + columnName
                    + " = '" + EscapeJsString(columnValue) + "';"
                    + "\n";
            }
            strBuff += strVariable;

            string templateFileName = null;
            foreach(MsmParaColumn column in allcolumns)
            {
                if(column._header == "modelingTempletFileName")
                {
                    templateFileName = column._value[iRow];
                }
            }
            StreamReader reader = null;
            string lineBuf = null;
            strBuff += "//base\n";
            string strBase = null;
            DirectoryInfo jsBaseDirectory = new DirectoryInfo(file_info.DirectoryName + "\\..\\JS-base");
            // The name from modelingTempletFileName selects JS-base\<name>.js. GetFiles treats it
            // as a search pattern, and with no match the base section stays empty.
            FileInfo[] file = jsBaseDirectory.GetFiles(templateFileName + ".js");
            if (file.Length != 0)
            {
                reader = new StreamReader(file[0].FullName, System.Text.Encoding.UTF8);
                while ((lineBuf = reader.ReadLine()) != null)
                {
                    // LoadScript lines naming Feature3D.js or Feature2D.js are replaced by a call
                    // that loads that file from JS-library by absolute path with forward slashes.
                    // Every other line is copied unchanged.
                    if (lineBuf.StartsWith("AGM.Document.LoadScript"))
                    {
                        if (lineBuf.IndexOf("Feature3D.js") > 0)
                        {
                            string filepath = file_info.DirectoryName
                                + "\\..\\JS-library\\"
                                + "Feature3D.js";
                            filepath = filepath.Replace("\\", "/");
                            lineBuf = "AGM.Document.LoadScript(\""
                                + filepath
                                + "\");";
                        }
                        else if (lineBuf.IndexOf("Feature2D.js") > 0)
                        {
                            string filepath = file_info.DirectoryName
                                + "\\..\\JS-library\\"
                                + "Feature2D.js";
                            filepath = filepath.Replace("\\", "/");
                            lineBuf = "AGM.Document.LoadScript(\""
                                + filepath
                                 + "\");";
                        }
                    }
                    strBase += lineBuf + "\n";
                }
                reader.Close();
                strBuff += strBase;
            }
                
            strBuff += "//alter\n";
             string strAlterBuf = null;
            DirectoryInfo jsAlterDirectory = new DirectoryInfo(file_info.DirectoryName + "\\..\\JS-alter");

            foreach (MsmParaColumn column in allcolumns)
            {
                if (column._alter)
                {
                    string alterfilename = column._altervalue[iRow];
                    
                    // A fragment is loaded only when this row's alter value starts with 'C'.
                    // Header 'hole' with value 'C2' loads JS-alter\hole_C2.js. Fragments are
                    // appended in column order, and a missing file is skipped.
                    if ((alterfilename.Length > 0) && (alterfilename[0] == 'C'))
                    {
                        string alterfile = column._header + "_" + alterfilename + ".js";
                        FileInfo[] fi = jsAlterDirectory.GetFiles(alterfile);
                        
                        if (fi.Length != 0)
                        {
                            reader = new StreamReader(fi[0].FullName, System.Text.Encoding.UTF8);
                            while ((lineBuf = reader.ReadLine()) != null)
                            {
                                strAlterBuf += lineBuf + "\n";
                            }
                            reader.Close();
                        }
                    }
                }
            }
            strBuff += strAlterBuf;

            //  Save the solid model

            string strFile = file_info.DirectoryName
                + "\\..\\AGM-output\\ACIS\\"
                + partName
                + ".sat";
            // The path sits inside double quotes in the script, so escaping doubles each
            // backslash.
            strFile = EscapeJsString(strFile);
            strBuff = strBuff + "AGM.Modelling.SaveSat(\"" + strFile + "\", 16);\n";

            //  Export the solid model

            string strStepFile = file_info.DirectoryName
                + "\\..\\AGM-output\\STEP\\"
                + partName
                + ".step";
            strStepFile = EscapeJsString(strStepFile);
            strBuff = strBuff + "AGM.Modelling.ExportFile(\"" + strStepFile + "\");";

            // Overwrites any earlier script for the same part number.
            StreamWriter writer = new StreamWriter(scriptFileName, false, System.Text.Encoding.UTF8);
            writer.Write(strBuff);
            writer.Close();

            /* Store JScriptFileName */
            RadfUtilityCli.SetMisumiJScriptPath(
                scriptFileName);


            // Null when the CSV has no partnumber column.
            return (partName);
        }
    }
}
