/*
 * Tests that switching the shared GlobalizationService culture resets every metric's unit to that
 * country's default, that a saved metrics configuration restores a user's unit choice after such a
 * reset, and that an unsupported culture is refused. Because the culture is static state shared by
 * all tests, each test that changes it sets "pl-PL" back in finally, and the refusal test relies
 * on that starting culture.
 */
using System;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization;
using Xunit;

namespace Almevo.DiabetesCare.Tests.Globalization
{
    public class MetricsConfigurationTests
    {
        [Fact]
        public void CountryDefaultsDifferByCulture()
        {
            try
            {
                GlobalizationService.SetCurrentCulture("cs-CZ");
                // The cs-CZ default for blood glucose is mmol/L, while pl-PL below uses mg/dL.
                Assert.Equal(Units.MMOL_L, GlobalizationService.MetricsConfig.GetCurrentUnit(Metrics.BloodGlucose));
                Assert.Equal("CZ", GlobalizationService.CountryCode);
                GlobalizationService.SetCurrentCulture("pl-PL");
                Assert.Equal(Units.MG_DL, GlobalizationService.MetricsConfig.GetCurrentUnit(Metrics.BloodGlucose));
                Assert.Equal("rpUnitMgDl", GlobalizationService.MetricsConfig.GetCurrentUnitNameResourceKey(Metrics.BloodGlucose));
            }
            finally
            {
                GlobalizationService.SetCurrentCulture("pl-PL");
            }
        }

        [Fact]
        public void SavedConfigurationLoadsBack()
        {
            // The instance is captured before the culture switch, so the test expects the switch
            // to reset this same object rather than only replace it.
            var config = GlobalizationService.MetricsConfig;
            try
            {
                config.SetCurrentUnit(Metrics.Weight, Units.LB);
                var saved = config.Persisting.SaveMetricsConfigIntoPersistingObject();
                // Re-setting the culture discards the pound choice (weight returns to kg), so the
                // following load is what must bring LB back.
                GlobalizationService.SetCurrentCulture("pl-PL");
                Assert.Equal(Units.KG, config.GetCurrentUnit(Metrics.Weight));

                config.Persisting.LoadMetricsConfigurationFromPersistingObject(saved);
                Assert.Equal(Units.LB, config.GetCurrentUnit(Metrics.Weight));
            }
            finally
            {
                GlobalizationService.SetCurrentCulture("pl-PL");
            }
        }

        [Fact]
        public void UnknownCultureIsRefused()
        {
            // Assert.Throws matches the exact type, so a subclass of Exception would fail this
            // test.
            Assert.Throws<Exception>(() => GlobalizationService.SetCurrentCulture("en-US"));
            Assert.Equal("pl-PL", GlobalizationService.CurrentCultureName);
        }
    }
}
