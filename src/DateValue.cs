/*
 * Pairs a date with a numeric value as one mutable record.
 */
using System;

namespace BrimeVik
{
    public class DateValue
    {
        public DateTime Date { get; set; }
        public double Value { get; set; }
    }
}
