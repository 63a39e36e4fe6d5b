/*
 * Serializable pair of the application version and the translated report texts, stored per
 * culture.
 */
using System;
using System.Collections.Generic;

namespace Almevo.DiabetesCare.Globalization.ReportsLocalization
{
    [Serializable()]
    public class ReportStore
    {
        public Version ApplicationVersion { get; set; }

        public Dictionary<object, string> ReportsDictionary { get; set; }       
    }   
}
