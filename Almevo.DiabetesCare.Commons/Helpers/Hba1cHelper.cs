/*
 * Turns the mean of a set of glucose readings into the candidate HbA1c values whose glucose bands
 * contain it.
 */
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;

namespace Almevo.DiabetesCare.Commons.Helpers
{
    public static class Hba1cHelper
    {
        public static List<decimal> calculate(IEnumerable<SingleReading> readings)
        {
            // The mean is taken over Value, which the meter protocols store in mg/dL.
            var average = readings.Average(o => o.Value);
            var result = new List<decimal>();
            // The bands overlap, so a mean can match two or three of them: 150 falls in 100–152,
            // 123–185 and 147–217 and yields 0.06, 0.07 and 0.08. Each band starts below the
            // previous one's end, so any mean from 79 to 347 matches at least one.
            if (average >= 79 && average <= 120)
                result.Add(0.05m);
            if (average >= 100 && average <= 152)
                result.Add(0.06m);
            if (average >= 123 && average <= 185)
                result.Add(0.07m);
            if (average >= 147 && average <= 217)
                result.Add(0.08m);
            if (average >= 170 && average <= 249)
                result.Add(0.09m);
            if (average >= 193 && average <= 282)
                result.Add(0.10m);
            if (average >= 217 && average <= 314)
                result.Add(0.11m);
            if (average >= 240 && average <= 347)
                result.Add(0.12m);
            // Means outside 79–347 give null rather than an empty list.
            if(average < 79 || average > 347)
                return null;

            return result;
        }
    }
}
