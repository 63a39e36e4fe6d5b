/*
 * Holds one patient's record as a flat set of settable properties. Identity and contact fields
 * come first, then groups for interview, profile, lab results and complications, where most
 * conditions pair a bool flag with nullable dates and free text. Nothing in the class validates
 * values or ties them together, so a flag and its date or text can disagree. Lab values and years
 * are stored as strings, and an unknown date is a null DateTime?. The Serializable attribute lets
 * the record travel inside the v12 DatabaseMobilityObject's Patients list.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    [Serializable]
    public class Patient
    {
        /// <summary>
        /// DayInterval refers back to its patient through PatientId, which holds this value.
        /// </summary>
        public virtual Guid Id { get; set; }

        public virtual String FirstName { get; set; }

        public virtual String MiddleName { get; set; }

        public virtual String LastName { get; set; }

        public virtual String PESEL { get; set; }

        /// <summary>
        /// Not nullable, so a birth date that was never set reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public virtual DateTime BirthDate { get; set; }

        public virtual Sex Sex { get; set; }

        /// <summary>
        /// Nullable, unlike BirthDate, so null can stand for an unknown start.
        /// </summary>
        public virtual DateTime? DiabeticSince { get; set; }

        public virtual String Type { get; set; }

        /// <summary>
        /// No constructor here sets it, so it stays DateTime.MinValue until a loader or caller
        /// assigns it.
        /// </summary>
        public virtual DateTime CreatedAt { get; set; }

        public virtual String Address { get; set; }

        public virtual String Street { get; set; }

        public virtual String City { get; set; }

        public virtual String ZipCode { get; set; }

        /// <summary>
        /// Stored as a plain string with no format check, and nothing here checks that it is set
        /// together with HealthsyncKey.
        /// </summary>
        public virtual String HealthsyncId { get; set; }

        public virtual String HealthsyncKey { get; set; }

        public virtual String PhoneNumber { get; set; }

        public virtual String CellNumber { get; set; }

        // Wywiad
        public virtual bool InsulinTherapy { get; set; }
        /// <summary>
        /// Free text beside the InsulinTherapy flag above; the two are set separately, so the text
        /// can be filled while the flag is false.
        /// </summary>
        public virtual string InsulinTherapyType { get; set; }
        public virtual string HeartProblems { get; set; }
        /// <summary>
        /// Each problem text has its own nullable since-date, which can stay null even when the
        /// text is filled.
        /// </summary>
        public virtual DateTime? HeartProblemsSince { get; set; }
        public virtual string SeightProblems { get; set; }
        public virtual DateTime? SeightProblemsSince { get; set; }
        public virtual string Insulin { get; set; }
        public virtual string OtherDrugs { get; set; }

        //Profile
        public virtual String DiabetesLevel { get; set; }
        public virtual String ProfileComments { get; set; }

        public virtual String DeviceIdentifier { get; set; }

        //3m
        public virtual String Hba1c { get; set; }
        /// <summary>
        /// Like Hba1c above, these lab values are strings, so the unit and number format are
        /// whatever the caller wrote, and no range is enforced.
        /// </summary>
        public virtual String Creatinine { get; set; }
        public virtual String Cholesterol { get; set; }
        public virtual String CholesterolHDL { get; set; }
        public virtual String CholesterolLDL { get; set; }
        public virtual String Trigiceride { get; set; }
        public virtual String Proteinuria { get; set; }
        public virtual String ERBF { get; set; }
        /// <summary>
        /// Holds the value that goes with ERBF; both are strings, and neither is checked against
        /// the other.
        /// </summary>
        public virtual String ERBFValue { get; set; }

        // Wyniki badan diabetologicznych

        public virtual bool LeftEye { get; set; }
        /// <summary>
        /// Two independent bools, one for each eye, both false by default.
        /// </summary>
        public virtual bool RightEye { get; set; }

        // Profil
        // Profil Kwasica 1
        public virtual DateTime? Kwasica { get; set; }
        /// <summary>
        /// The first and second Kwasica and Hipoglikemia dates are kept apart from the Has flags
        /// below. A date can therefore be present while its flag is false, or the reverse.
        /// </summary>
        public virtual DateTime? Hipoglikemia { get; set; }
        public virtual DateTime? Kwasica2 { get; set; }
        public virtual DateTime? Hipoglikemia2 { get; set; }
        public virtual bool HasKwasica { get; set; }
        public virtual bool HasHipoglikemia { get; set; }
        public virtual bool HasKwasica2 { get; set; }
        public virtual bool HasHipoglikemia2 { get; set; }

        // Profil 2
        public virtual bool ZespolWiencowy { get; set; }
        /// <summary>
        /// Since-date for the ZespolWiencowy flag above; null when it was not given.
        /// </summary>
        public virtual DateTime? ZespolWiencowySince { get; set; }
        public virtual bool NiedokrwienieSerca { get; set; }
        public virtual string NiedokrwienieSercaDrugs { get; set; }
        public virtual bool Udar { get; set; }
        /// <summary>
        /// The year is kept as a string rather than a number or date, so no range check applies;
        /// DysilipediaYear below follows the same pattern.
        /// </summary>
        public virtual String UdarYear { get; set; }
        public virtual bool ChorobaNaczyniowaKonczyndolnych { get; set; }
        public virtual String SercoweInne { get; set; }

        // Profil Dysilipidemia
        public virtual bool HasDysilipidia { get; set; }
        public virtual string DysilipediaYear { get; set; }

        // Profil Retinopatia
        public virtual bool HasAlbuminuria { get; set; }
        /// <summary>
        /// Value and unit are separate strings, and a reader needs both to read the number; the
        /// AlbuminaKreatynina value and unit below use the same split.
        /// </summary>
        public virtual string AlbuminuriaValue { get; set; }
        public virtual string AlbuminuriaUnit { get; set; }
        public virtual bool AlbuminaKreatynina { get; set; }
        public virtual string AlbuminaKreatyninaValue { get; set; }
        public virtual string AlbuminaKreatyninaUnit { get; set; }
        public virtual string GFR { get; set; }
        public virtual string MDRD { get; set; }

        // Profil Neuropatia
        public virtual bool HasNeuropatia { get; set; }

        /// <summary>
        /// From here, each entry is a Has flag, a nullable date and a description string, with no
        /// link enforced between the three.
        /// </summary>
        public virtual bool HasCzuciowoRochowa { get; set; }
        public virtual DateTime? CzuciowoRuchowaDate { get; set; }
        public virtual string CzuciowoRuchowaDesc { get; set; }
        public virtual bool HasAutonomiczna { get; set; }
        public virtual DateTime? AutonomicznaDate { get; set; }
        public virtual string AutonomicznaDesc { get; set; }
        public virtual bool HasOstrejCzuciowej { get; set; }
        public virtual DateTime? OstrejCzuciowejDate { get; set; }
        public virtual string OstrejCzuciowejDesc { get; set; }
        public virtual bool HasNerwowCzaszkowych { get; set; }
        public virtual DateTime? NerwowCzaszkowychDate { get; set; }
        public virtual string NerwowCzaszkowychDesc { get; set; }
        public virtual bool HasNerwowRdeniowych { get; set; }
        public virtual DateTime? NerwowRdeniowychDate { get; set; }
        public virtual string NerwowRdeniowychDesc { get; set; }
        public virtual bool HasOgniskowe { get; set; }
        public virtual DateTime? OgniskoweDate { get; set; }
        public virtual string OgniskoweDesc { get; set; }
        public virtual bool HasProksymalna { get; set; }
        public virtual DateTime? ProksymalnaDate { get; set; }
        public virtual string ProksymalnaDesc { get; set; }
        public virtual bool HasPolineuropatia { get; set; }
        public virtual DateTime? PolineuropatiaDate { get; set; }
        public virtual string PolineuropatiaDesc { get; set; }

        // Stopa cd
        public virtual bool ObecnyStanZapalny { get; set; }
        /// <summary>
        /// Each complication in this group has a flag, a From and To date pair and a summary;
        /// nothing checks that From comes before To or that the dates are set when the flag is
        /// true.
        /// </summary>
        public virtual DateTime? ObecnyStanZapalnyFrom { get; set; }
        public virtual DateTime? ObecnyStanZapalnyTo { get; set; }
        public virtual string ObecnyStanZapalnySummary { get; set; }

        public virtual bool Ropien { get; set; }
        public virtual DateTime? RopienFrom { get; set; }
        public virtual DateTime? RopienTo { get; set; }
        public virtual string RopienSummary { get; set; }

        public virtual bool Ropowica { get; set; }
        public virtual DateTime? RopowicaFrom { get; set; }
        public virtual DateTime? RopowicaTo { get; set; }
        public virtual string RopowicaSummary { get; set; }

        public virtual bool Zgorzel { get; set; }
        public virtual DateTime? ZgorzelFrom { get; set; }
        public virtual DateTime? ZgorzelTo { get; set; }
        public virtual string ZgorzelSummary { get; set; }

        public virtual bool Martwica { get; set; }
        public virtual DateTime? MartwicaFrom { get; set; }
        public virtual DateTime? MartwicaTo { get; set; }
        public virtual string MartwicaSummary { get; set; }

        public virtual bool Owrzodzenie { get; set; }
        public virtual DateTime? OwrzodzenieFrom { get; set; }
        public virtual DateTime? OwrzodzenieTo { get; set; }
        public virtual string OwrzodzenieSummary { get; set; }

        /// <summary>
        /// Amputacje has a From date and a summary but no To date, and Charcota below has only a
        /// flag and a From date.
        /// </summary>
        public virtual bool Amputacje { get; set; }
        public virtual DateTime? AmputacjeFrom { get; set; }
        public virtual string AmputacjeSummary { get; set; }

        public virtual bool Charcota { get; set; }
        public virtual DateTime? CharcotaFrom { get; set; }

        // Choroby
        public virtual string InneChoroby { get; set; }
        public virtual bool Ciaze { get; set; }
        public virtual string CiazeCount { get; set; }
        public virtual string InneLekiChoroby { get; set; }

        // Alkohole i papierosy
        public virtual bool NigdyNiePalil { get; set; }
        /// <summary>
        /// NigdyNiePalil, NiePali and Pali are three separate bools, so nothing stops more than one
        /// of them from being true; the two later states each have their own Od and Do dates.
        /// </summary>
        public virtual bool NiePali { get; set; }
        public virtual bool Pali { get; set; }
        public virtual DateTime? NiePaliOd { get; set; }
        public virtual DateTime? NiePaliDo { get; set; }
        public virtual DateTime? PaliOd { get; set; }
        public virtual DateTime? PaliDo { get; set; }
        public virtual string PrzebyteZabiegi { get; set; }
        /// <summary>
        /// Free text with no bool flag, unlike most of the conditions above.
        /// </summary>
        public virtual string NadcisnienieTetnicze { get; set; }
    }
}
