/*
 * Describes a table by name and data type, with each field given as a dictionary of named values.
 */
using System.Collections.Generic;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Models
{
    public class CriticalityTableSchema
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        public IList<IDictionary<string,object>> Fields { get; set; }
    }
}
