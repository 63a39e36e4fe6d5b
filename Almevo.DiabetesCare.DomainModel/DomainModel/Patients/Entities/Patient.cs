/*
 * Holds one patient's identity, contact data, medical card and complication history as a flat set
 * of virtual, mostly nullable properties marked serializable, so the whole record can also be
 * carried inside the export object as is. Only the constructor sets defaults: the creation time
 * and two country fields. Every other value stays at its type default until assigned. Clinical
 * findings mostly follow one pattern of a bool flag beside optional dates and free-text
 * descriptions, with no rule tying them together.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Patients.Enums;
using Almevo.DiabetesCare.DomainModel.Patients.PresentationModels;
using Almevo.DiabetesCare.Globalization;

namespace Almevo.DiabetesCare.DomainModel.Patients.Entities
{
    [Serializable]
    public class Patient
    {
        /// <summary>
        /// Set to the current UTC time by the constructor; it is separate from CreatedAt below,
        /// which the constructor leaves unset.
        /// </summary>
        public virtual DateTime CreatedDate { get; set; }

        /// <summary>
        /// Null until a caller records a change; nothing in this class sets it.
        /// </summary>
        public virtual DateTime? UpdatedDate { get; set; }

        public Patient()
        {
            CreatedDate = DateTime.UtcNow;
            // Both country fields take the code current at construction time, so a later change in
            // GlobalizationService does not alter an existing patient; any loader that assigns
            // these properties afterwards overwrites the defaults.
            Nationality = GlobalizationService.CountryCode;
            Country = GlobalizationService.CountryCode;
        }

        /// <summary>
        /// Not assigned by the constructor, so a new patient has Guid.Empty until a caller sets it.
        /// </summary>
        public virtual Guid Id { get; set; }

        public virtual string FirstName { get; set; }

        public virtual string MiddleName { get; set; }

        public virtual string LastName { get; set; }

        public virtual string PESEL { get; set; }

        /// <summary>
        /// Non-nullable, so an unset birth date reads as DateTime.MinValue rather than null.
        /// </summary>
        public virtual DateTime BirthDate { get; set; }

        public virtual Sex Sex { get; set; }

        public virtual DateTime? DiabeticSince { get; set; }

        public virtual string Type { get; set; }

        /// <summary>
        /// Separate from CreatedDate and left at DateTime.MinValue by the constructor; its offset
        /// in CreatedAtUtcOffset is a raw long whose unit this class does not define.
        /// </summary>
        public virtual DateTime CreatedAt { get; set; }

        public virtual long CreatedAtUtcOffset { get; set; }

        // Contact Information

        public virtual string Street { get; set; }

        public virtual string City { get; set; }

        public virtual string ZipCode { get; set; }

        public virtual string PhoneNumber { get; set; }

        public virtual string CellNumber { get; set; }

        // Medical Card

        public virtual bool InsulinTherapy { get; set; }

        public virtual DateTime? HeartProblemsSince { get; set; }

        public virtual string SeightProblems { get; set; }

        public virtual DateTime? SeightProblemsSince { get; set; }

        public virtual bool LeftEye { get; set; }

        public virtual bool RightEye { get; set; }

        /// <summary>
        /// Each of these four dates has its own Has flag below; flag and date are set separately,
        /// so a date may be present while its flag is false, or the reverse.
        /// </summary>
        public virtual DateTime? Kwasica { get; set; }

        public virtual DateTime? Hipoglikemia { get; set; }
        
        public virtual DateTime? Kwasica2 { get; set; }

        public virtual DateTime? Hipoglikemia2 { get; set; }

        public virtual bool HasKwasica { get; set; }

        public virtual bool HasHipoglikemia { get; set; }

        public virtual bool HasKwasica2 { get; set; }

        public virtual bool HasHipoglikemia2 { get; set; }

        // Complications

        #region Sercowo-naczyniowe
        public virtual bool ZespolWiencowy { get; set; }
        /// <summary>
        /// Year-like facts in this region, such as UdarYear, are kept as strings, so no format or
        /// range is checked here.
        /// </summary>
        public virtual DateTime? ZespolWiencowySince { get; set; }
        public virtual bool NiedokrwienieSerca { get; set; }
        public virtual string NiedokrwienieSercaDrugs { get; set; }
        public virtual bool Udar { get; set; }
        public virtual string UdarYear { get; set; }
        public virtual bool ChorobaNaczyniowaKonczyndolnych { get; set; }
        public virtual string SercoweInne { get; set; }
        #endregion

        #region Dysplipidemia
        public virtual bool HasDysilipidia { get; set; }
        public virtual string DysilipediaYear { get; set; }
        #endregion

        #region Albuminuria
        public virtual bool HasAlbuminuria { get; set; }
        /// <summary>
        /// Value and unit are separate free-text strings; no conversion between units happens in
        /// this class.
        /// </summary>
        public virtual string AlbuminuriaValue { get; set; }
        public virtual string AlbuminuriaUnit { get; set; }
        #endregion

        #region Albumina/Kreatynina
        public virtual bool AlbuminaKreatynina { get; set; }
        public virtual string AlbuminaKreatyninaValue { get; set; }
        public virtual string AlbuminaKreatyninaUnit { get; set; }
        #endregion

        #region GFR MDRD
        /// <summary>
        /// GFR and MDRD are strings, while the CockcroftGault figure at the end of the class is a
        /// nullable decimal, so the three results are held in different forms.
        /// </summary>
        public virtual string GFR { get; set; }
        public virtual string MDRD { get; set; }
        #endregion

        #region Neuropatia
        public virtual bool HasNeuropatia { get; set; }
        /// <summary>
        /// Each kind in this region repeats a Has flag, an optional date and a description string;
        /// the flag is not derived from the other two.
        /// </summary>
        public virtual bool HasCzuciowoRochowa { get; set; }
        public virtual DateTime? CzuciowoRuchowaDate { get; set; }
        public virtual string CzuciowoRuchowaDesc2 { get; set; }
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
        #endregion

        #region Miedzybl
        /// <summary>
        /// Each finding here has a flag with optional From and To dates and a summary; Amputacje
        /// has no To date, Charcota has only a From date, and nothing checks that From precedes To.
        /// </summary>
        public virtual bool ObecnyStanZapalny { get; set; }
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
        public virtual bool Amputacje { get; set; }
        public virtual DateTime? AmputacjeFrom { get; set; }
        public virtual string AmputacjeSummary { get; set; }
        public virtual bool Charcota { get; set; }
        public virtual DateTime? CharcotaFrom { get; set; }
        public virtual string InneChoroby { get; set; }
        #endregion

        #region Inne choroby
        public virtual bool Ciaze { get; set; }
        /// <summary>
        /// A count held as a string beside the Ciaze flag, so it is not validated as a number.
        /// </summary>
        public virtual string CiazeCount { get; set; }
        public virtual string InneLekiChoroby { get; set; }
        #endregion

        #region Wywiad
        /// <summary>
        /// Three separate smoking flags that the class does not keep mutually exclusive;
        /// CigarettesPerDay and the Od/Do date pairs stay null unless set.
        /// </summary>
        public virtual bool NigdyNiePalil { get; set; }
        public virtual bool NiePali { get; set; }
        public virtual bool Pali { get; set; }
        public virtual int? CigarettesPerDay { get; set; }
        public virtual DateTime? NiePaliOd { get; set; }
        public virtual DateTime? NiePaliDo { get; set; }
        public virtual DateTime? PaliOd { get; set; }
        public virtual DateTime? PaliDo { get; set; }
        public virtual string PrzebyteZabiegi { get; set; }
        public virtual string NadcisnienieTetnicze { get; set; }
        #endregion

        #region Other
        /// <summary>
        /// Nullable value type, so it can be null, which is also its value on a new patient.
        /// </summary>
        public virtual Avatar? Avatar { get; set; }
        public virtual string Nationality { get; set; }
        public virtual string Country { get; set; }
        #endregion

        /// <summary>
        /// These dates sit outside the regions and pair by name with the Has flags that follow; as
        /// elsewhere, each flag is set on its own.
        /// </summary>
        public virtual DateTime? PolineuropatiaDystalna { get; set; }
        public virtual DateTime? NeuropatiaAutonSerca { get; set; }
        public virtual DateTime? NeuropatiaAutonPokarmowego { get; set; }
        public virtual DateTime? NeuropatiaAutonMoczowoPluciowego { get; set; }
        public virtual DateTime? NeuropatiaAutonBol { get; set; }
        public virtual DateTime? NeuropatiaAutonFocalWieloog { get; set; }
        public virtual DateTime? NeuropatiaAutonInne { get; set; }
        public virtual string NeuropatiaAutonInneDesc { get; set; }

        public virtual bool HasPolineuropatiaDystalna { get; set; }
        public virtual bool HasNeuropatiaAutonSerca { get; set; }
        public virtual bool HasNeuropatiaAutonPokarmowego { get; set; }
        public virtual bool HasNeuropatiaAutonMoczowoPluciowego { get; set; }
        public virtual bool HasNeuropatiaAutonBol { get; set; }
        public virtual bool HasNeuropatiaAutonFocalWieloog { get; set; }
        public virtual bool HasNeuropatiaAutonInne { get; set; }
        /// <summary>
        /// Nullable decimal, null on a new patient until a value is assigned.
        /// </summary>
        public virtual decimal? CockcroftGault { get; set; }
    }
}
