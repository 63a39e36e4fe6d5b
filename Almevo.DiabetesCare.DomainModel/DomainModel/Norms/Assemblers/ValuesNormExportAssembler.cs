/*
 * Converts glucose norms to and from the export model; going out, entity getters turn unset values
 * into 0 and false.
 */
using Almevo.DiabetesCare.DomainModel.Norms.Entities;
using Almevo.DiabetesCare.DomainModel.Norms.PresentationModels;

namespace Almevo.DiabetesCare.DomainModel.Norms.Assemblers
{
    public static class ValuesNormExportAssembler
    {
        public static ValuesNormExportModel Translate(ValuesNorm entity)
        {
            return new ValuesNormExportModel
                       {
                           High = entity.High,
                           Low = entity.Low,
                           PreMealLow = entity.PreMealLow,
                           PreMealHigh = entity.PreMealHigh,
                           PostMealLow = entity.PostMealLow,
                           PostMealHigh = entity.PostMealHigh,
                           NormsSynchronized = entity.NormsSynchronized,
                           PatientId = entity.PatientId
                       };
        }

        /// <summary>
        /// A pre- or post-meal bound of 0 counts as missing and takes the overall bound instead:
        /// with Low 70, High 180 and PreMealLow 0, the entity gets PreMealLow 70 and keeps any
        /// nonzero value as given.
        /// </summary>
        public static ValuesNorm Translate(ValuesNormExportModel model)
        {
            // The initializer assigns in the listed order, so High is set first and Low is checked
            // against it; a model with Low above High throws ArgumentOutOfRangeException.
            return new ValuesNorm
                   {
                       High = model.High,
                       Low = model.Low,
                       PreMealLow = model.PreMealLow == 0 ? model.Low : model.PreMealLow,
                       PreMealHigh = model.PreMealHigh == 0 ? model.High : model.PreMealHigh,
                       PostMealLow = model.PostMealLow == 0 ? model.Low : model.PostMealLow,
                       PostMealHigh = model.PostMealHigh == 0 ? model.High : model.PostMealHigh,
                       NormsSynchronized = model.NormsSynchronized,
                       PatientId = model.PatientId
                   };
        }
    }
}
