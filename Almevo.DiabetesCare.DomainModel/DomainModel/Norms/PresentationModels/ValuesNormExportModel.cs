/*
 * Serializable flat copy of a glucose norm with plain int and bool members; unlike the entity it
 * has no unset state, so missing values travel as 0.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Norms.PresentationModels
{
    [Serializable]
    public class ValuesNormExportModel
    {
        public int Low { get; set; }
        public int High { get; set; }
        public int PreMealLow { get; set; }
        public int PreMealHigh { get; set; }
        public int PostMealLow { get; set; }
        public int PostMealHigh { get; set; }
        public bool NormsSynchronized { get; set; }
        public Guid PatientId { get; set; }
    }
}
