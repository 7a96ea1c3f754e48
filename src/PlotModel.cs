/*
 * Holds a chart title plus its line series, which the constructor starts empty.
 */
using System.Collections.Generic;

namespace BrimeVik
{
    public class PlotModel
    {
        public PlotModel()
        {
            Series = new List<IDLineSeries>();
        }

        public string Title { get; set; }    

        public List<IDLineSeries> Series { get; set; }
    }

}
