/*
 * Describes how values of one unit convert between stored, displayed and read-only forms, with
 * optional integer bounds. The Set and For methods return the interface itself, so a definition
 * can be built as one chained expression.
 */
using System;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions
{
    public interface IUnitAssignmentDefinition
    {
        int? MinValue { get; set; }
        int? MaxValue { get; set; }
        decimal ConvertForDisplay(decimal internalValue);
        /// <summary>
        /// Unlike the other conversions, this one takes and returns object instead of decimal.
        /// </summary>
        object ConvertForStorage(object displayValue);
        decimal ConvertForReadOnly(decimal convertedValue);
        IUnitAssignmentDefinition SetToDisplay(Func<decimal, decimal> convertForDisplay);
        IUnitAssignmentDefinition SetToStorage(Func<decimal, decimal> convertForStorage);
        IUnitAssignmentDefinition SetToReadOnly(Func<decimal, decimal> convertForReadOnly);
        IUnitAssignmentDefinition SetMinValue(int minValue);
        IUnitAssignmentDefinition SetMaxValue(int maxValue);
        IUnitAssignmentDefinition ForDisplayUnit(Units displayUnit);
    }
}
