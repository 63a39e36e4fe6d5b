/*
 * Enumerates measurement units, each tagged with a Unit attribute that gives a name resource key
 * and the CLR type of its values. AttributesHelper.ExtractAttribute requires exactly one such
 * attribute per member.
 */
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Attributes;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization
{
	/// <summary>
	/// All supported units in the Diabetes Care app
	/// </summary>
	public enum Units
	{
		[Unit("rpUnitMgDl", typeof(decimal))]
		MG_DL,

		[Unit("rpUnitmEql", typeof(decimal))]
		MEQ_L,

		[Unit("rpUnitmmOll", typeof(decimal))]
		MMOL_L,

		[Unit("rpUnitumOll", typeof(decimal))]
		UMOL_L,

		[Unit("rpUnitKg", typeof(decimal))]
		KG,

		[Unit("rpUnitLb", typeof(decimal))]
		LB,

		/// <summary>
		/// CM is the only unit whose values are typed as int. Every other unit uses decimal.
		/// </summary>
		[Unit("rpUnitCm", typeof(int))]
		CM,

		[Unit("rpUnitmLMin1_73m2", typeof(decimal))]
		ML_MIN_1_73_M2,

		[Unit("rpUnitmLMin", typeof(decimal))]
		ML_MIN,

		[Unit("rpUnitTor", typeof(decimal))]
		MMHG,

		[Unit("rpUnitPercentage", typeof(decimal))]
		PERCENT,
	}
}
