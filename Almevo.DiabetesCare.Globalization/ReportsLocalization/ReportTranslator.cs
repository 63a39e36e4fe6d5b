/*
 * Fills two kinds of placeholders in RDLC text: {{key}} texts resolved through a caller-supplied
 * function when reports are built, and $$Metric$$ unit tokens resolved from the current metrics
 * configuration when a report is requested. Both paths collect the inner names with a lazy regex,
 * resolve each distinct name once, then do literal StringBuilder replacements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Almevo.DiabetesCare.Globalization.MetricsLocalization;

namespace Almevo.DiabetesCare.Globalization.ReportsLocalization
{
    public static class ReportTranslator
    {
        /// <summary>
        /// The lazy quantifier keeps "{{A}} and {{B}}" as two keys, A and B, rather than one span
        /// running from the first braces to the last.
        /// </summary>
        private const string _regexPattern = @"\{\{(.*?)\}\}";

        private const string _unitsRegexPattern = @"\$\$(.*?)\$\$";

        private static Func<string, string> _locFunc;

        public static Dictionary<object, string> TranslateReportStrings(Dictionary<object, string> reportDictionary, Func<string, string> loc)
        {
            _locFunc = loc;

            var dictionary = new Dictionary<object, string>();

            foreach (var item in reportDictionary)
            {
                var matchCollection = Regex.Matches(item.Value, _regexPattern);
                var keys = matchCollection.Cast<Match>().Select(match => match.Groups[1].Value).ToList();

                dictionary.Add(item.Key, TranslateRdlcString(item.Value, keys, loc));
            }

            return dictionary;
        }

        internal static string TranslateRdlcUnits(string rdlcString)
        {
            var matchCollection = Regex.Matches(rdlcString, _unitsRegexPattern);
            var keys = matchCollection.Cast<Match>().Select(match => match.Groups[1].Value).ToList();
            var translatedKeys = keys
                .Distinct()
                .ToDictionary(
                    key => key,
                    item => LocalizedTechnicalTextsService.Loc(GlobalizationService.MetricsConfig.GetCurrentUnitNameResourceKey((Metrics)Enum.Parse(typeof(Metrics), item))));

            var stringBuilder = new StringBuilder(rdlcString);

            // Each token is replaced everywhere at once, e.g. every "$$Glucose$$" becomes that
            // unit's localized name.
            stringBuilder = translatedKeys.Aggregate(stringBuilder, (current, token) => current.Replace("$$" + token.Key + "$$", token.Value));

            return stringBuilder.ToString();
        }

        private static string TranslateRdlcString(string rdlcString, IEnumerable<string> keys, Func<string, string> loc)
        {
            // Distinct is needed because ToDictionary throws on duplicate keys; a report using
            // {{Title}} twice gets a single lookup.
            var translatedKeys = keys
                .Distinct()
                .ToDictionary(
                    key => key,
                    loc);

            var stringBuilder = new StringBuilder(rdlcString);

            stringBuilder = translatedKeys.Aggregate(stringBuilder, (current, token) => current.Replace("{{" + token.Key + "}}", token.Value));

            return stringBuilder.ToString();
        }        
    }
}
