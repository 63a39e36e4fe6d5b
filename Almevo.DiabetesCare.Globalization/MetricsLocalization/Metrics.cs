/*
 * Lists the health measures the app handles, each with a Metric attribute holding a name resource
 * key followed by units. AttributesHelper.ExtractAttribute can read that attribute back from a
 * value, and because it demands exactly one, each member must keep a single Metric attribute.
 */
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Attributes;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization
{
	/// <summary>
	/// All supported metrics in the Diabetes Care app.
	/// To define new metric
	///			just add supported unit (Metric attribute)
	///			and assign units supported converions 
	/// </summary>
	public enum Metrics
	{
		/// <summary>
		/// In every entry, the first unit reappears among the units after it. Here that unit is
		/// MG_DL, with MMOL_L as the only other unit.
		/// </summary>
		[Metric("rpMetricNameBloodGlucose", Units.MG_DL, Units.MG_DL, Units.MMOL_L)]
		BloodGlucose,

		[Metric("rpMetricNameWeight", Units.KG, Units.KG, Units.LB)]
		Weight,

		/// <summary>
		/// Height, Filtration, CockcroftGaultFiltration, Pressure and HbA1C each list only one
		/// distinct unit.
		/// </summary>
		[Metric("rpMetricNameHeight", Units.CM, Units.CM)]
		Height,

		[Metric("rpMetricNameFiltration", Units.ML_MIN_1_73_M2, Units.ML_MIN_1_73_M2)]
		Filtration,

		[Metric("rpMetricNameCockcroftGaultFiltration", Units.ML_MIN, Units.ML_MIN)]
		CockcroftGaultFiltration,

		[Metric("rpMetricNamePressure", Units.MMHG, Units.MMHG)]
		Pressure,

		/// <summary>
		/// Creatinine is the only metric that lists UMOL_L.
		/// </summary>
		[Metric("rpMetricNameCreatinine", Units.MG_DL, Units.MG_DL, Units.UMOL_L)]
		Creatinine,

		[Metric("rpMetricNameHbA1C", Units.PERCENT, Units.PERCENT)]
		HbA1C,

		[Metric("rpMetricNameCholesterol", Units.MG_DL, Units.MG_DL, Units.MMOL_L)]
		Cholesterol,

		[Metric("rpMetricNameTriglycerides", Units.MG_DL, Units.MG_DL, Units.MMOL_L)]
		Triglycerides,

		/// <summary>
		/// Sodium and Potassium are the only metrics listing three distinct units.
		/// </summary>
		[Metric("rpMetricNameSodium", Units.MG_DL, Units.MG_DL, Units.MMOL_L, Units.MEQ_L)]
		Sodium,

		[Metric("rpMetricNamePotassium", Units.MG_DL, Units.MG_DL, Units.MMOL_L, Units.MEQ_L)]
		Potassium,

		[Metric("rpMetricNameCalcium", Units.MG_DL, Units.MG_DL, Units.MMOL_L)]
		Calcium,

		[Metric("rpMetricNamePhosphorus", Units.MG_DL, Units.MG_DL, Units.MMOL_L)]
		Phosphorus
	}
}
