/*
 * Groups route steps into one ordered, replaceable list.
 */
using Obvebex.MindFusion.Common;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obvebex.MindFusion.Diagramming
{
    public class RoutePattern
    {
        public RoutePattern()
        {
            // Starts empty, so Steps is non-null unless a caller assigns null.
            Steps = new List<RouteStep>();        
        }

        public List<RouteStep> Steps { get; set; }           
    }
}
