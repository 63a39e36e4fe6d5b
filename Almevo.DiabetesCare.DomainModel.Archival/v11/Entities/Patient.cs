using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v11.Entities
{
    /// <summary>
    /// Pacjent.
    /// </summary>
    [Serializable]
    public class Patient
    {
        /// <summary>
        /// Identyfikator.
        /// </summary>
        public virtual Guid Id { get; set; }

        /// <summary>
        /// Imię.
        /// </summary>
        public virtual string FirstName { get; set; }

        /// <summary>
        /// Drugie imię.
        /// </summary>
        public virtual string MiddleName { get; set; }

        /// <summary>
        /// Nazwisko.
        /// </summary>
        public virtual string LastName { get; set; }

        /// <summary>
        /// Numer PESEL lub inny.
        /// </summary>
        public virtual string PESEL { get; set; }

        /// <summary>
        /// Data urodzenia.
        /// </summary>
        public virtual DateTime BirthDate { get; set; }

        /// <summary>
        /// Wzrost (cm).
        /// </summary>
        public virtual int Height { get; set; }

        /// <summary>
        /// Data zachorowania.
        /// </summary>
        public virtual DateTime? DiabeticSince { get; set; }

        /// <summary>
        /// Typ pacjenta.
        /// </summary>
        public virtual string Type { get; set; }      

        /// <summary>
        /// Data utworzenia.
        /// </summary>
        public virtual DateTime CreatedAt { get; set; }

        /// <summary>
        /// Adres.
        /// </summary>
        public virtual string Address { get; set; }

        /// <summary>
        /// Ulica.
        /// </summary>
        public virtual string Street { get; set; }

        /// <summary>
        /// Miasto.
        /// </summary>
        public virtual string City { get; set; }

        /// <summary>
        /// Kod pocztowy.
        /// </summary>
        public virtual string ZipCode { get; set; }

        /// <summary>
        /// Nazwa użytkownika Health Sync.
        /// </summary>
        public virtual string HealthsyncId { get; set; }

        /// <summary>
        /// Słowo kluczem użytkownika Health Sync.
        /// </summary>
        public virtual string HealthsyncKey { get; set; }

        /// <summary>
        /// Numer telefonu.
        /// </summary>
        public virtual string PhoneNumber { get; set; }

        /// <summary>
        /// Telefon komórkowy.
        /// </summary>
        public virtual string CellNumber { get; set; }

        /// <summary>
        /// Leczenie insuliną?
        /// </summary>
        public virtual bool InsulinTherapy { get; set; }

        /// <summary>
        /// Typ leczenia (rodzaj insuliny, itp).
        /// </summary>
        public virtual string InsulinTherapyType { get; set; }

        /// <summary>
        /// Problemy z sercem (opis).
        /// </summary>
        public virtual string HeartProblems { get; set; }

        /// <summary>
        /// Data wystąpienia (zauważenia) problemów z sercem.
        /// </summary>
        public virtual DateTime? HeartProblemsSince { get; set; }
    
        /// <summary>
        /// Problemy ze wzrokiem (opis).
        /// </summary>
        public virtual string SeightProblems { get; set; }

        /// <summary>
        /// Data wystąpienia (zauważenia) problemów ze wzrokiem.
        /// </summary>
        public virtual DateTime? SeightProblemsSince { get; set; }

        /// <summary>
        /// Stosowane insuliny (jeśli jakieś stosuje).
        /// </summary>
        public virtual string Insulin { get; set; }

        /// <summary>
        /// Stosowane leki (jeśli jakieś stosuje).
        /// </summary>
        public virtual string OtherDrugs { get; set; }

        /// <summary>
        /// Poziom cukrzycy (1 lub 2).
        /// </summary>
        public virtual string DiabetesLevel { get; set; }

        /// <summary>
        /// Komentarze profilu.
        /// </summary>
        public virtual string ProfileComments { get; set; }

        /// <summary>
        /// Numer seryjny glukometru.
        /// </summary>
        public virtual string DeviceIdentifier { get; set; }

        /// <summary>
        /// Hemoglobina glikowana (HbA1C).
        /// </summary>
        public virtual string Hba1c { get; set; }

        /// <summary>
        /// Kreatynina.
        /// </summary>
        public virtual string Creatinine { get; set; }

        /// <summary>
        /// Cholesterol.
        /// </summary>
        public virtual string Cholesterol { get; set; }

        /// <summary>
        /// Cholesterol HDL.
        /// </summary>
        public virtual string CholesterolHDL { get; set; }

        /// <summary>
        /// Cholesterol LDL.
        /// </summary>
        public virtual string CholesterolLDL { get; set; }

        /// <summary>
        /// Trójglicerydy.
        /// </summary>
        public virtual string Trigiceride { get; set; }

        
        /// <summary>
        /// Białkomocz.
        /// </summary>
        public virtual string Proteinuria { get; set; }

        /// <summary>
        /// Obniżenie ERBF.
        /// </summary>
        public virtual string ERBF { get; set; }

        /// <summary>
        /// Wartość ERBF.
        /// </summary>
        public virtual string ERBFValue { get; set; }

        /// <summary>
        /// Lewe oko.
        /// </summary>
        public virtual bool LeftEye { get; set; }

        /// <summary>
        /// Prawe oko.
        /// </summary>
        public virtual bool RightEye { get; set; }

        /// <summary>
        /// Kwasica jeden - od.
        /// </summary>
        public virtual DateTime? Kwasica { get; set; }

        /// <summary>
        /// Hipoglikemia jeden - od.
        /// </summary>
        public virtual DateTime? Hipoglikemia { get; set; }

        /// <summary>
        /// Kwasica dwa - do.
        /// </summary>
        public virtual DateTime? Kwasica2 { get; set; }

        /// <summary>
        /// Hipoglikemia dwa - do.
        /// </summary>
        public virtual DateTime? Hipoglikemia2  { get; set; }

        /// <summary>
        /// Czy w ogóle wystąpiły jakieś kwasice.
        /// </summary>
        public virtual bool HasKwasica { get; set; }

        /// <summary>
        /// Czy w ogóle wystąpiły jakieś hipoglikemie.
        /// </summary>
        public virtual bool HasHipoglikemia { get; set; }

        /// <summary>
        /// Czy w ogóle wystąpiły jakieś kwasice.
        /// </summary>
        public virtual bool HasKwasica2 { get; set; }

        /// <summary>
        /// Czy w ogóle wystąpiły jakieś hipoglikemie.
        /// </summary>
        public virtual bool HasHipoglikemia2 { get; set; }

        /// <summary>
        /// Zespół wieńcowy.
        /// </summary>
        public virtual bool ZespolWiencowy { get; set; }

        /// <summary>
        /// Zespół wieńcowy - od czasu.
        /// </summary>
        public virtual DateTime? ZespolWiencowySince { get; set; }

        /// <summary>
        /// Niedokrwienie masyśnie mięśnia sercowego.
        /// </summary>
        public virtual bool NiedokrwienieSerca { get; set; }

        /// <summary>
        /// Niedokrwienie masyśnie mięśnia sercowego - przyjmowane leki.
        /// </summary>
        public virtual string NiedokrwienieSercaDrugs { get; set; }

        /// <summary>
        /// Udar.
        /// </summary>
        public virtual bool Udar { get; set; }

        /// <summary>
        /// Udar - rok.
        /// </summary>
        public virtual string UdarYear { get; set; }

        /// <summary>
        /// Choroba naczyniowa kończyn dolnych.
        /// </summary>
        public virtual bool ChorobaNaczyniowaKonczyndolnych { get; set; }
    
        /// <summary>
        /// Choroby serca i naczyń - inne.
        /// </summary>
        public virtual string SercoweInne { get; set; }

        /// <summary>
        /// Zaburzenia gospodarki lipidowej.
        /// </summary>
        public virtual bool HasDysilipidia { get; set; }

        /// <summary>
        /// Zaburzenia gospodarki lipidowej - rok.
        /// </summary>
        public virtual string DysilipediaYear { get; set; }

        /// <summary>
        /// Albuminuria.
        /// </summary>
        public virtual bool HasAlbuminuria { get; set; }

        /// <summary>
        /// Albunuria - wartośc.
        /// </summary>
        public virtual string AlbuminuriaValue { get; set; }

        /// <summary>
        /// Albunuria - wartośc - jednostka.
        /// </summary>
        public virtual string AlbuminuriaUnit { get; set; }

        /// <summary>
        /// Stosunek albuminy do kreatyniny.
        /// </summary>
        public virtual bool AlbuminaKreatynina { get; set; }

        /// <summary>
        /// Wartość stosunku albuminy do kreatyniny.
        /// </summary>
        public virtual string AlbuminaKreatyninaValue { get; set; }

        /// <summary>
        /// Wartość stosunku albuminy do kreatyniny - jednostki.
        /// </summary>
        public virtual string AlbuminaKreatyninaUnit { get; set; }

        /// <summary>
        /// GFR.
        /// </summary>
        public virtual string GFR { get; set; }

        /// <summary>
        /// MDRD przeliczenie.
        /// </summary>
        public virtual string MDRD { get; set; }

        /// <summary>
        /// Wystąpiła neuropatia.
        /// </summary>
        public virtual bool HasNeuropatia { get; set; }

        /// <summary>
        /// Czy istnieją objawy neuropati czuciowo-ruchowej.
        /// </summary>
        public virtual bool HasCzuciowoRochowa { get; set; }

        /// <summary>
        /// Rozpoznanie objawów neuropati czuciowo-ruchowej.
        /// </summary>
        public virtual DateTime? CzuciowoRuchowaDate { get; set; }

        /// <summary>
        /// Opis przebiegu ostrego.
        /// </summary>
        public virtual string CzuciowoRuchowaDesc { get; set; }

        /// <summary>
        /// Czy istnieją objawy neuropati autonomicznej.
        /// </summary>        
        public virtual bool HasAutonomiczna { get; set; }

        /// <summary>
        /// Rozpoznanie objawów neuropati autonomicznej.
        /// </summary>
        public virtual DateTime? AutonomicznaDate { get; set; }

        /// <summary>
        /// Opis przebiegu ostrego.
        /// </summary>
        public virtual string AutonomicznaDesc { get; set; }

        /// <summary>
        /// Czy istnieją objawy neuropati ostrej paraliz.
        /// </summary>
        public virtual bool HasOstrejCzuciowej { get; set; }

        /// <summary>
        /// Rozpoznanie objawów ostrej paraliz-neuropati.
        /// </summary>
        public virtual DateTime? OstrejCzuciowejDate { get; set; }

        /// <summary>
        /// Opis przebiegu ostrego.
        /// </summary>
        public virtual string OstrejCzuciowejDesc { get; set; }

        /// <summary>
        /// Paraliz lub niedowłady nn.czaszkowych.
        /// </summary>
        public virtual bool HasNerwowCzaszkowych { get; set; }

        /// <summary>
        /// Rozpoznanie paraliz objawów neuropati.
        /// </summary>
        public virtual DateTime? NerwowCzaszkowychDate { get; set; }

        /// <summary>
        /// Opis przebiegus paraliz.
        /// </summary>
        public virtual string NerwowCzaszkowychDesc { get; set; }

        /// <summary>
        /// Istnieją objawy neuropatii czuciowo-ruchowej nn.rdz.
        /// </summary>
        public virtual bool HasNerwowRdeniowych { get; set; }

        /// <summary>
        /// Rozpoznanie objawów neuropatii czuciowo-ruchowej nn.rdz.
        /// </summary>
        public virtual DateTime? NerwowRdeniowychDate { get; set; }

        /// <summary>
        /// Opis neuropati.
        /// </summary>
        public virtual string NerwowRdeniowychDesc { get; set; }

        /// <summary>
        /// Istnieją objawy neuropatia ogniskowa nn. obwodowych.
        /// </summary>
        public virtual bool HasOgniskowe { get; set; }

        /// <summary>
        /// Rozpoznanie objawów neuropat cz.-ruch nn obwodowych.
        /// </summary>
        public virtual DateTime? OgniskoweDate { get; set; }

        /// <summary>
        /// Opis neuropati.
        /// </summary>
        public virtual string OgniskoweDesc { get; set; }

        /// <summary>
        /// Wystąpił proksymalna neurop. ruch.-czuc..
        /// </summary>
        public virtual bool HasProksymalna { get; set; }

        /// <summary>
        /// Rozpoznanie objawów neuropat.
        /// </summary>
        public virtual DateTime? ProksymalnaDate { get; set; }

        /// <summary>
        /// Opis neuropatii proksymalnej.
        /// </summary>
        public virtual string ProksymalnaDesc { get; set; }

        /// <summary>
        /// Wystąpiła polineuropatia.
        /// </summary>
        public virtual bool HasPolineuropatia { get; set; }

        /// <summary>
        /// Rozpoznanie objawów neuropat.
        /// </summary>
        public virtual DateTime? PolineuropatiaDate { get; set; }

        /// <summary>
        /// Opis polineuropatii.
        /// </summary>
        public virtual string PolineuropatiaDesc { get; set; }

        /// <summary>
        /// Obecny stan zapalny mięśni.
        /// </summary>
        public virtual bool ObecnyStanZapalny { get; set; }

        /// <summary>
        /// Mięśnie - od.
        /// </summary>
        public virtual DateTime? ObecnyStanZapalnyFrom { get; set; }

        /// <summary>
        /// Mięśnie - do.
        /// </summary>
        public virtual DateTime? ObecnyStanZapalnyTo { get; set; }

        /// <summary>
        /// Mięśnie - opis.
        /// </summary>
        public virtual string ObecnyStanZapalnySummary { get; set; }

        /// <summary>
        /// Czy były zmiany ropne.
        /// </summary>
        public virtual bool Ropien { get; set; }

        /// <summary>
        /// Ropień - od.
        /// </summary>
        public virtual DateTime? RopienFrom { get; set; }

        /// <summary>
        /// Ropień - do.
        /// </summary>
        public virtual DateTime? RopienTo { get; set; }

        /// <summary>
        /// Ropień - opis.
        /// </summary>
        public virtual string RopienSummary { get; set; }

        /// <summary>
        /// Ropowica.
        /// </summary>
        public virtual bool Ropowica { get; set; }

        /// <summary>
        /// Ropowica - od.
        /// </summary>
        public virtual DateTime? RopowicaFrom { get; set; }

        /// <summary>
        /// Ropowica - do.
        /// </summary>
        public virtual DateTime? RopowicaTo { get; set; }

        /// <summary>
        /// Ropowica - opis.
        /// </summary>
        public virtual string RopowicaSummary { get; set; }


        /// <summary>
        /// Zgorzel.
        /// </summary>
        public virtual bool Zgorzel { get; set; }

        /// <summary>
        /// Zgorzel - od.
        /// </summary>
        public virtual DateTime? ZgorzelFrom { get; set; }

        /// <summary>
        /// Zgorzel - do.
        /// </summary>
        public virtual DateTime? ZgorzelTo { get; set; }

        /// <summary>
        /// Zgorzel - opis.
        /// </summary>
        public virtual string ZgorzelSummary { get; set; }

        /// <summary>
        /// Martwica.
        /// </summary>
        public virtual bool Martwica { get; set; }

        /// <summary>
        /// Martwica - od.
        /// </summary>
        public virtual DateTime? MartwicaFrom { get; set; }

        /// <summary>
        /// Martwica - do.
        /// </summary>
        public virtual DateTime? MartwicaTo { get; set; }

        /// <summary>
        /// Martwica - opis.
        /// </summary>
        public virtual string MartwicaSummary { get; set; }

        /// <summary>
        /// Owrzodzenie.
        /// </summary>
        public virtual bool Owrzodzenie { get; set; }

        /// <summary>
        /// Owrzodzenie - od.
        /// </summary>
        public virtual DateTime? OwrzodzenieFrom { get; set; }

        /// <summary>
        /// Owrzodzenie - do.
        /// </summary>
        public virtual DateTime? OwrzodzenieTo { get; set; }

        /// <summary>
        /// Owrzodzenie - opis.
        /// </summary>
        public virtual string OwrzodzenieSummary { get; set; }

        /// <summary>
        /// Amputacje.
        /// </summary>
        public virtual bool Amputacje { get; set; }

        /// <summary>
        /// Amputacje - od.
        /// </summary>
        public virtual DateTime? AmputacjeFrom { get; set; }

        /// <summary>
        /// Amputacje - opis.
        /// </summary>
        public virtual string AmputacjeSummary { get; set; }

        /// <summary>
        /// Stopa Charcota.
        /// </summary>
        public virtual bool Charcota { get; set; }

        /// <summary>
        /// Stopa Charcota - od.
        /// </summary>
        public virtual DateTime? CharcotaFrom { get; set; }

        /// <summary>
        /// Inne choroby.
        /// </summary>
        public virtual string InneChoroby { get; set; }

        /// <summary>
        /// Ciąże.
        /// </summary>
        public virtual bool Ciaze { get; set; }

        /// <summary>
        /// Liczba ciąż.
        /// </summary>
        public virtual string CiazeCount { get; set; }

        /// <summary>
        /// Suple i witaminy stosowane często.
        /// </summary>
        public virtual string InneLekiChoroby { get; set; }

        /// <summary>
        /// Nigdy nie pali.
        /// </summary>
        public virtual bool NigdyNiePalil { get; set; }

        /// <summary>
        /// Wcześniej nie palił.
        /// </summary>
        public virtual bool NiePali { get; set; }

        /// <summary>
        /// Pali w momencie spisywania histori.
        /// </summary>
        public virtual bool Pali { get; set; }

        /// <summary>
        /// Wcześniej nie palił od.
        /// </summary>
        public virtual DateTime? NiePaliOd { get; set; }

        /// <summary>
        /// Wcześniej nie palił do.
        /// </summary>
        public virtual DateTime? NiePaliDo { get; set; }

        /// <summary>
        /// Pali od.
        /// </summary>
        public virtual DateTime? PaliOd { get; set; }

        /// <summary>
        /// Pali do.
        /// </summary>
        public virtual DateTime? PaliDo { get; set; }

        /// <summary>
        /// Przebyte zabiegi.
        /// </summary>
        public virtual string PrzebyteZabiegi { get; set; }

        /// <summary>
        /// Nadciśnienie tętnicze.
        /// </summary>
        public virtual string NadcisnienieTetnicze { get; set; }
    }
}
