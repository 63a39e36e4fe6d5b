/*
 * Supplies a default unit for every metric for one of five culture names. GetConfiguration picks a
 * builder by exact, case-sensitive match, builds a fresh list, then checks it against the Metrics
 * enum before returning it. A culture outside the set, or a list that fails the check, raises a
 * plain Exception; there is no fallback culture. Each builder creates a new list on every call, so
 * a caller can change the result without affecting later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Configurations
{
    /// <summary>
    /// With no access modifier this top-level class is internal, so only this assembly can use it.
    /// It holds no state, so one instance can serve any culture.
    /// </summary>
    class MetricsConfigurationsProvider
    {
        /// <summary>
        /// For example, "pl-PL" returns the 14-entry Polish list, while "pl-pl", "en-US" and null
        /// all reach the default case and throw. A null string matches no case label.
        /// </summary>
        public List<LocalizableMetric> GetConfiguration(string culture)
        {
            List<LocalizableMetric> defaultSetting;

            switch (culture)
            {
                case "pl-PL": defaultSetting = Get_pl_PL();
                    break;

                case "cs-CZ": defaultSetting = Get_cs_CZ();
                    break;

                case "sk-SK": defaultSetting = Get_sk_SK();
                    break;

                case "tr-TR": defaultSetting = Get_tr_TR();
                    break;

                case "ru-RU": defaultSetting = Get_ru_RU();
                    break;

                default: throw new Exception(string.Format("Default settings for culture '{0}' are not defined.", culture));
            }

            // The check runs on every call, so a builder that no longer matches the Metrics enum
            // fails here the first time its culture is requested.
            if (CheckDefaultConfiguration(defaultSetting)) return defaultSetting;
            else throw new Exception("Default country configuration is not valid.");
        }

        #region Check default configurations

        /// <summary>
        /// Returns true only when the list holds exactly one entry per Metrics member. Example: if
        /// Height appeared twice and Weight were missing, the counts would still be equal and
        /// check_1 would pass, but check_2 would find Height with a count of 2 and report a
        /// problem, so the method would return false.
        /// </summary>
        private bool CheckDefaultConfiguration(List<LocalizableMetric> defaultConfig)
        {
            // Both local functions below capture this list and defaultConfig.
            List<Metrics> allMetrics = Enum.GetValues(typeof(Metrics)).Cast<Metrics>().ToList(); //all metrics

            // checks
            if (!check_1() || check_2()) return false;

            #region check_1: check if number of items is correct
            // C# allows a local function to be declared after the statement that calls it. A
            // matching count alone cannot catch a duplicate that offsets a missing metric, which
            // is why check_2 is also needed.
            bool check_1()
            {
                return (allMetrics.Count() == defaultConfig.Count());
            }
            #endregion

            #region check_2: check if any metric is missing or there more than once
            // Returns true when a problem is found, the opposite sense to check_1, which is why
            // the if above calls it without negation.
            bool check_2()
            {
                // Counts the matching entries once per enum member, so the cost grows with members
                // times entries. Any stops at the first bad member.
                return allMetrics.Any(metricItem =>
                    {
                        // Entries are matched by Metric only, so any Units value passes the check.
                        int metricCount = defaultConfig.Count(dc => dc.Metric == metricItem);
                        return (metricCount != 1);
                    });
            }
            #endregion

            // Reached only when both checks pass; the local functions that follow run only when
            // they are called.
            return true;
        }
        #endregion

        #region Default configuration methods
        /// <summary>
        /// The lab values use MG_DL here, including sodium and potassium. That is where this list
        /// differs from tr-TR.
        /// </summary>
        private List<LocalizableMetric> Get_pl_PL()
        {
            // Every builder lists its entries in the same order, but the check tests only
            // membership, not order.
            List<LocalizableMetric> defaultMetrics = new List<LocalizableMetric>()
            {
                new LocalizableMetric(Metrics.BloodGlucose, Units.MG_DL),
                new LocalizableMetric(Metrics.Height, Units.CM),
                new LocalizableMetric(Metrics.Weight, Units.KG),
                new LocalizableMetric(Metrics.Filtration, Units.ML_MIN_1_73_M2),
                new LocalizableMetric(Metrics.CockcroftGaultFiltration, Units.ML_MIN),
                new LocalizableMetric(Metrics.Creatinine, Units.MG_DL),
                new LocalizableMetric(Metrics.HbA1C, Units.PERCENT),
                new LocalizableMetric(Metrics.Cholesterol, Units.MG_DL),
                new LocalizableMetric(Metrics.Triglycerides, Units.MG_DL),
                new LocalizableMetric(Metrics.Sodium, Units.MG_DL),
                new LocalizableMetric(Metrics.Potassium, Units.MG_DL),
                new LocalizableMetric(Metrics.Calcium, Units.MG_DL),
                new LocalizableMetric(Metrics.Phosphorus, Units.MG_DL),
                new LocalizableMetric(Metrics.Pressure, Units.MMHG)
            };
            return defaultMetrics;
        }

        /// <summary>
        /// Its entries are identical to sk-SK and ru-RU: molar units for glucose and the lab
        /// values, with UMOL_L for creatinine. The three lists are separate, so editing one does
        /// not change the others.
        /// </summary>
        private List<LocalizableMetric> Get_cs_CZ()
        {
            List<LocalizableMetric> defaultMetrics = new List<LocalizableMetric>()
            {
                new LocalizableMetric(Metrics.BloodGlucose, Units.MMOL_L),
                new LocalizableMetric(Metrics.Height, Units.CM),
                new LocalizableMetric(Metrics.Weight, Units.KG),
                new LocalizableMetric(Metrics.Filtration, Units.ML_MIN_1_73_M2),
                new LocalizableMetric(Metrics.CockcroftGaultFiltration, Units.ML_MIN),
                new LocalizableMetric(Metrics.Creatinine, Units.UMOL_L),
                new LocalizableMetric(Metrics.HbA1C, Units.PERCENT),
                new LocalizableMetric(Metrics.Cholesterol, Units.MMOL_L),
                new LocalizableMetric(Metrics.Triglycerides, Units.MMOL_L),
                new LocalizableMetric(Metrics.Sodium, Units.MMOL_L),
                new LocalizableMetric(Metrics.Potassium, Units.MMOL_L),
                new LocalizableMetric(Metrics.Calcium, Units.MMOL_L),
                new LocalizableMetric(Metrics.Phosphorus, Units.MMOL_L),
                new LocalizableMetric(Metrics.Pressure, Units.MMHG)
            };
            return defaultMetrics;
        }

        /// <summary>
        /// The same entries as cs-CZ, kept as an independent list.
        /// </summary>
        private List<LocalizableMetric> Get_sk_SK()
        {
            List<LocalizableMetric> defaultMetrics = new List<LocalizableMetric>()
            {
                new LocalizableMetric(Metrics.BloodGlucose, Units.MMOL_L),
                new LocalizableMetric(Metrics.Height, Units.CM),
                new LocalizableMetric(Metrics.Weight, Units.KG),
                new LocalizableMetric(Metrics.Filtration, Units.ML_MIN_1_73_M2),
                new LocalizableMetric(Metrics.CockcroftGaultFiltration, Units.ML_MIN),
                new LocalizableMetric(Metrics.Creatinine, Units.UMOL_L),
                new LocalizableMetric(Metrics.HbA1C, Units.PERCENT),
                new LocalizableMetric(Metrics.Cholesterol, Units.MMOL_L),
                new LocalizableMetric(Metrics.Triglycerides, Units.MMOL_L),
                new LocalizableMetric(Metrics.Sodium, Units.MMOL_L),
                new LocalizableMetric(Metrics.Potassium, Units.MMOL_L),
                new LocalizableMetric(Metrics.Calcium, Units.MMOL_L),
                new LocalizableMetric(Metrics.Phosphorus, Units.MMOL_L),
                new LocalizableMetric(Metrics.Pressure, Units.MMHG)
            };
            return defaultMetrics;
        }

        /// <summary>
        /// Matches pl-PL except for Sodium and Potassium, which use MEQ_L instead of MG_DL.
        /// </summary>
        private List<LocalizableMetric> Get_tr_TR()
        {
            List<LocalizableMetric> defaultMetrics = new List<LocalizableMetric>()
            {
                new LocalizableMetric(Metrics.BloodGlucose, Units.MG_DL),
                new LocalizableMetric(Metrics.Height, Units.CM),
                new LocalizableMetric(Metrics.Weight, Units.KG),
                new LocalizableMetric(Metrics.Filtration, Units.ML_MIN_1_73_M2),
                new LocalizableMetric(Metrics.CockcroftGaultFiltration, Units.ML_MIN),
                new LocalizableMetric(Metrics.Creatinine, Units.MG_DL),
                new LocalizableMetric(Metrics.HbA1C, Units.PERCENT),
                new LocalizableMetric(Metrics.Cholesterol, Units.MG_DL),
                new LocalizableMetric(Metrics.Triglycerides, Units.MG_DL),
                new LocalizableMetric(Metrics.Sodium, Units.MEQ_L),
                new LocalizableMetric(Metrics.Potassium, Units.MEQ_L),
                new LocalizableMetric(Metrics.Calcium, Units.MG_DL),
                new LocalizableMetric(Metrics.Phosphorus, Units.MG_DL),
                new LocalizableMetric(Metrics.Pressure, Units.MMHG)
            };
            return defaultMetrics;
        }

        /// <summary>
        /// The same entries as cs-CZ and sk-SK.
        /// </summary>
        private List<LocalizableMetric> Get_ru_RU()
        {
            List<LocalizableMetric> defaultMetrics = new List<LocalizableMetric>()
            {
                new LocalizableMetric(Metrics.BloodGlucose, Units.MMOL_L),
                new LocalizableMetric(Metrics.Height, Units.CM),
                new LocalizableMetric(Metrics.Weight, Units.KG),
                new LocalizableMetric(Metrics.Filtration, Units.ML_MIN_1_73_M2),
                new LocalizableMetric(Metrics.CockcroftGaultFiltration, Units.ML_MIN),
                new LocalizableMetric(Metrics.Creatinine, Units.UMOL_L),
                new LocalizableMetric(Metrics.HbA1C, Units.PERCENT),
                new LocalizableMetric(Metrics.Cholesterol, Units.MMOL_L),
                new LocalizableMetric(Metrics.Triglycerides, Units.MMOL_L),
                new LocalizableMetric(Metrics.Sodium, Units.MMOL_L),
                new LocalizableMetric(Metrics.Potassium, Units.MMOL_L),
                new LocalizableMetric(Metrics.Calcium, Units.MMOL_L),
                new LocalizableMetric(Metrics.Phosphorus, Units.MMOL_L),
                new LocalizableMetric(Metrics.Pressure, Units.MMHG)
            };
            return defaultMetrics;
        }
        #endregion
    }
}
