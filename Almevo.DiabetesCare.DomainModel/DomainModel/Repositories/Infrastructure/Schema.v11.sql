-- The v11 schema a new system.db starts from; DatabaseUpgrader brings it to the current version.
CREATE TABLE Patient (
  Id guid PRIMARY KEY NOT NULL,
  FirstName TEXT, MiddleName TEXT, LastName TEXT, PESEL TEXT, BirthDate DATETIME,
  Height INT, DiabeticSince DATETIME, Type TEXT, CreatedAt DATETIME,
  Address TEXT, Street TEXT, City TEXT, ZipCode TEXT, HealthsyncId TEXT, HealthsyncKey TEXT,
  PhoneNumber TEXT, CellNumber TEXT, InsulinTherapy BOOL, InsulinTherapyType TEXT, HeartProblems TEXT,
  HeartProblemsSince DATETIME, SeightProblems TEXT, SeightProblemsSince DATETIME, Insulin TEXT, OtherDrugs TEXT,
  DiabetesLevel TEXT, ProfileComments TEXT, DeviceIdentifier TEXT, Hba1c TEXT, Creatinine TEXT, Cholesterol TEXT,
  CholesterolHDL TEXT, CholesterolLDL TEXT, Trigiceride TEXT, Proteinuria TEXT, ERBF TEXT, ERBFValue TEXT,
  LeftEye BOOL, RightEye BOOL, Kwasica DATETIME, Hipoglikemia DATETIME, Kwasica2 DATETIME, Hipoglikemia2 DATETIME,
  HasKwasica BOOL, HasHipoglikemia BOOL, HasKwasica2 BOOL, HasHipoglikemia2 BOOL,
  ZespolWiencowy BOOL, ZespolWiencowySince DATETIME, NiedokrwienieSerca BOOL, NiedokrwienieSercaDrugs TEXT,
  Udar BOOL, UdarYear TEXT, ChorobaNaczyniowaKonczyndolnych BOOL, SercoweInne TEXT,
  HasDysilipidia BOOL, DysilipediaYear TEXT, HasAlbuminuria BOOL, AlbuminuriaValue TEXT, AlbuminuriaUnit TEXT,
  AlbuminaKreatynina BOOL, AlbuminaKreatyninaValue TEXT, AlbuminaKreatyninaUnit TEXT, GFR TEXT, MDRD TEXT,
  HasNeuropatia BOOL, HasCzuciowoRochowa BOOL, CzuciowoRuchowaDate DATETIME, CzuciowoRuchowaDesc TEXT,
  HasAutonomiczna BOOL, AutonomicznaDate DATETIME, AutonomicznaDesc TEXT,
  HasOstrejCzuciowej BOOL, OstrejCzuciowejDate DATETIME, OstrejCzuciowejDesc TEXT,
  HasNerwowCzaszkowych BOOL, NerwowCzaszkowychDate DATETIME, NerwowCzaszkowychDesc TEXT,
  HasNerwowRdeniowych BOOL, NerwowRdeniowychDate DATETIME, NerwowRdeniowychDesc TEXT,
  HasOgniskowe BOOL, OgniskoweDate DATETIME, OgniskoweDesc TEXT,
  HasProksymalna BOOL, ProksymalnaDate DATETIME, ProksymalnaDesc TEXT,
  HasPolineuropatia BOOL, PolineuropatiaDate DATETIME, PolineuropatiaDesc TEXT,
  ObecnyStanZapalny BOOL, ObecnyStanZapalnyFrom DATETIME, ObecnyStanZapalnyTo DATETIME, ObecnyStanZapalnySummary TEXT,
  Ropien BOOL, RopienFrom DATETIME, RopienTo DATETIME, RopienSummary TEXT,
  Ropowica BOOL, RopowicaFrom DATETIME, RopowicaTo DATETIME, RopowicaSummary TEXT,
  Zgorzel BOOL, ZgorzelFrom DATETIME, ZgorzelTo DATETIME, ZgorzelSummary TEXT,
  Martwica BOOL, MartwicaFrom DATETIME, MartwicaTo DATETIME, MartwicaSummary TEXT,
  Owrzodzenie BOOL, OwrzodzenieFrom DATETIME, OwrzodzenieTo DATETIME, OwrzodzenieSummary TEXT,
  Amputacje BOOL, AmputacjeFrom DATETIME, AmputacjeSummary TEXT, Charcota BOOL, CharcotaFrom DATETIME,
  InneChoroby TEXT, Ciaze BOOL, CiazeCount TEXT, InneLekiChoroby TEXT,
  NigdyNiePalil BOOL, NiePali BOOL, Pali BOOL, NiePaliOd DATETIME, NiePaliDo DATETIME, PaliOd DATETIME, PaliDo DATETIME,
  PrzebyteZabiegi TEXT, NadcisnienieTetnicze TEXT
);
CREATE TABLE Comment (
  Id guid PRIMARY KEY NOT NULL, PatientId guid NOT NULL, Timestamp DATETIME NOT NULL,
  CommentBody TEXT, BodyWeight TEXT, BloodPressure1 TEXT, BloodPressure2 TEXT, BadaniaPrzedmiotowe TEXT,
  GlikemiaPrzygodna TEXT, HbA1C TEXT, Kreatynina TEXT, GFR TEXT, MDRD TEXT, Cholesterol TEXT, HDL TEXT, LDL TEXT,
  Triglicerydy TEXT, Sod TEXT, Potas TEXT, Wapn TEXT, Fosorany TEXT, Edukacja TEXT, Zalecenia TEXT
);
CREATE TABLE Reading (
  Id guid PRIMARY KEY NOT NULL, PatientId guid NOT NULL, Value INT NOT NULL, Timestamp DATETIME NOT NULL, Revision INT
);
CREATE TABLE Norm (PatientId guid PRIMARY KEY NOT NULL, Low INT, High INT);
CREATE TABLE DayInterval (Id guid NOT NULL, PatientId guid NOT NULL, Name TEXT, Start BIGINT, "End" BIGINT);
CREATE TABLE Setting ("Key" TEXT PRIMARY KEY NOT NULL, Value TEXT);
