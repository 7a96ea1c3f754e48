/*
 * Holds one line series for a ScottPlot chart: its identity and title, how it is drawn, and the
 * dated values it plots.
 */
using System.Collections.ObjectModel;

namespace BrimeVik
{

    public class IDLineSeries
    {
        public string SeriesId { get; set; }

        public string Title { get; set; }

        public bool IsVisible { get; set; } 

        public int StrokeThickness { get; set; }
        public int MarkerSize { get; set; }

        public ScottPlot.Color Color { get; set; }

        public ScottPlot.Color MarkerFill { get; set; }

        /// <summary>
        /// No initializer creates this collection, so it stays null until a caller assigns one.
        /// </summary>
        public Collection<DateValue> Points { get; set; }

    }


}
