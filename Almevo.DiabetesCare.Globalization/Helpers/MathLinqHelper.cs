/*
 * Computes the population standard deviation of decimal values, and returns zero when there are
 * fewer than two values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Almevo.DiabetesCare.Globalization.Helpers
{
    public static class MathLinqHelper
    {
        public static decimal StdDev(this IEnumerable<decimal> values)
        {
            double ret = 0;
            // Materializes the sequence once, so Average and Sum do not each enumerate the source
            // again.
            var x = values as decimal[] ?? values.ToArray();
            int count = x.Count();
            if (count <= 1) return Convert.ToDecimal(ret);
            var avg = x.Average();
            var sum = x.Sum(d => (d - avg) * (d - avg));
            // Divides by count rather than count - 1. For example, 2 and 4 give avg 3 and sum 2,
            // so the result is sqrt(2 / 2) = 1.
            ret = Math.Sqrt(Convert.ToDouble(sum) / count);
            return Convert.ToDecimal(ret);
        }
    }
}
