/*
 * Plain data holders: MsmParaColumn carries one CSV column's header and its per-row values, and
 * MsmParaPair carries the two parts of one slash header and its per-row values.
 */
using System.Collections.Generic;

namespace SIDCmd
{
    public class MsmParaColumn
    {
        public string _header { get; set; }
        public List<string> _value { get; set; }
        /// <summary>
        /// ParseCsv fills this with the cells of '_alter' columns. MsmParaParse may later point a
        /// plain column's _altervalue at that same list.
        /// </summary>
        public List<string> _altervalue { get; set; }
        public bool _alter { get; set; }

        public MsmParaColumn()
        {
            _header = "";
            _value = new List<string>();
            _altervalue = new List<string>();
            _alter = false;
        }

        public MsmParaColumn(string key)
        {
            _header = key;
            _alter = false;
            _value = new List<string>();
            _altervalue = new List<string>();
        }

        public MsmParaColumn(string key, bool alter)
        {
            _header = key;
            _alter = alter;
            _value = new List<string>();
            _altervalue = new List<string>();
        }

        /// <summary>
        /// Stores the given list itself, not a copy, so changes through either reference are seen
        /// by both.
        /// </summary>
        public MsmParaColumn(string key, bool alter, List<string> value)
        {
            _header = key;
            _alter = alter;
            _value = value;
            _altervalue = new List<string>();
        }
    }

    public class MsmParaPair
    {
        /// <summary>
        /// ParseCsv keys pairs by _parameter, the text after the slash. _argument names the column
        /// that MsmParaParse overwrites from part numbers.
        /// </summary>
        public string _parameter { get; set; }
        public List<string> _value { get; set; }
        public string _argument { get; set; }

        public MsmParaPair()
        {
            _parameter = "";
            _argument = "";
            _value = new List<string>();
        }

        public MsmParaPair(string parameter, string argument)
        {
            _parameter = parameter;
            _argument = argument;
            _value = new List<string>();
        }


        public MsmParaPair(string parameter, string argument, List<string> value)
        {
            _parameter = parameter;
            _argument = argument;
            _value = value;
        }
    }
}
