/*
 * Wraps one string so XAML can give it as element content, which ContentProperty maps to Value;
 * ToString hands that string back for display.
 */
using System;
using System.Windows.Markup;

namespace Almevo.DiabetesCare.Globalization
{    
    /// <summary>
    /// Simple wrapper type to store the value of a ResourceString
    /// </summary>
    [ContentProperty("Value")]
    public class ResourceString
    {
        /// <summary>
        /// Gets or sets the string value stored within the ResourceString
        /// </summary>
        public String Value { get; set; }

        /// <summary>
        /// Returns a text value associated with the message
        /// </summary>
        /// <returns>The text value of the message</returns>
        public override String ToString()
        {
            // Value has no default, so this returns null until Value is set.
            return Value;
        }
    }
}
