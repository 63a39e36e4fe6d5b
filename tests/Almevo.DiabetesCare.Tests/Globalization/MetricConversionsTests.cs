/*
 * Tests unit conversion for measured values through MetricConversionsService. Direct conversion is
 * checked for glucose in both directions and for creatinine. Display and storage conversion follow
 * the current unit set in GlobalizationService.MetricsConfig, which the last test changes and then
 * restores by setting the culture again.
 */
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions;
using Xunit;

namespace Almevo.DiabetesCare.Tests.Globalization
{
    public class MetricConversionsTests
    {
        [Fact]
        public void GlucoseConvertsBothWays()
        {
            // 7.9 becomes 142.34 but 142 becomes 7.88, so converting back and forth does not
            // return the starting value exactly.
            Assert.Equal(142.34m, MetricConversionsService.Convert(7.9m, Metrics.BloodGlucose, Units.MG_DL));
            Assert.Equal(7.88m, MetricConversionsService.Convert(142m, Metrics.BloodGlucose, Units.MMOL_L));
        }

        [Fact]
        public void CreatinineConvertsWithItsFactor()
        {
            Assert.Equal(88.42m, MetricConversionsService.Convert(1m, Metrics.Creatinine, Units.UMOL_L));
        }

        [Fact]
        public void DisplayFollowsTheCurrentUnitAndKeepsInternalValues()
        {
            GlobalizationService.SetCurrentCulture("pl-PL");
            // Under pl-PL the displayed glucose equals the stored value, so no conversion is
            // applied.
            Assert.Equal(142m, MetricConversionsService.ConvertForReadOnly(142m, Metrics.BloodGlucose));
            try
            {
                GlobalizationService.MetricsConfig.SetCurrentUnit(Metrics.BloodGlucose, Units.MMOL_L);
                // Display rounds 142 to 7.9, one decimal place, where Convert gives 7.88.
                Assert.Equal(7.9m, MetricConversionsService.ConvertForReadOnly(142m, Metrics.BloodGlucose));
                Assert.Equal(142.34m, MetricConversionsService.ConvertForStorage(7.9m, Metrics.BloodGlucose));
                // The string form converts numeric text and formats the result the way
                // 7.9m.ToString() does under the current culture.
                Assert.Equal(7.9m.ToString(), MetricConversionsService.ConvertForReadOnly("142", Metrics.BloodGlucose));
                Assert.Equal("", MetricConversionsService.ConvertForReadOnly("", Metrics.BloodGlucose));
                // Empty or non-numeric text is returned unchanged.
                Assert.Equal("n/a", MetricConversionsService.ConvertForReadOnly("n/a", Metrics.BloodGlucose));
            }
            finally
            {
                // Setting the culture again brings back the unit seen before the change, so later
                // tests are not affected by it.
                GlobalizationService.SetCurrentCulture("pl-PL");
            }
        }
    }
}
