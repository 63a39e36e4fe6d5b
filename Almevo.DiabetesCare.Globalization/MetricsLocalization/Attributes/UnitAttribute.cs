using System;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Attributes
{
    /// <summary>
    /// Describes a unit: the resource key of its name and the type of its values
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class UnitAttribute : Attribute
    {
        public string UnitNameResourceKey { get; private set; }
        public Type ValueType { get; private set; }

        public UnitAttribute(string unitNameResourceKey, Type valueType)
        {
            UnitNameResourceKey = unitNameResourceKey;
            ValueType = valueType;
        }
    }
}
