/*
 * An integer Low and High pair linked to a patient by PatientId; nothing checks that Low is no
 * greater than High.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v13.Entities
{
    [Serializable]
    public class ValuesNormExportModel
    {
        public int Low { get; set; }

        public int High { get; set; }

        //reference to Patient
        public Guid PatientId { get; set; }
    }
}
