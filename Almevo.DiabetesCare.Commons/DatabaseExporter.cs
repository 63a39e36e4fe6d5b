/*
 * Builds a DatabaseMobilityObject from repositories resolved through StructureMap and writes it to
 * a file as XML, optionally encrypted with TripleDES under a key derived from a password. Export
 * drives the run. FillDatabaseExportObject uses the boolean flags to pick which repositories and
 * sections to fetch, and FillVisitsAndReadings and FillNormsAndIntervals copy entities through the
 * export assemblers. The result is then serialized either straight to the file or through a
 * CryptoStream into a memory buffer. Progress is updated once per exported patient and raises
 * ProgressChanged on the exporting thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security;
using StructureMap;
using Almevo.DiabetesCare.DomainModel;
using System.Data.SqlTypes;
using Almevo.DiabetesCare.DomainModel.Norms.Entities;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Assemblers;
using Almevo.DiabetesCare.DomainModel.Patients.Assemblers;
using Almevo.DiabetesCare.DomainModel.Norms.Assemblers;
using Almevo.DiabetesCare.DomainModel.Intervals.Assemblers;
using Almevo.DiabetesCare.Globalization;

namespace Almevo.DiabetesCare.Commons
{
    public class DatabaseExporter : ILocTechRes
    {
        private static ProgressChangedEventArgs _progressEvent = new ProgressChangedEventArgs();

        public bool ExportPatientList { get; set; }

        public bool ExportPatientData { get; set; }

        public bool ExportNormsAndIntervals { get; set; }

        public bool IsEncrypted { get; set; }

        public string Password { get; set; }

        private double _progress;
        /// <summary>
        /// Every assignment raises ProgressChanged with a fresh args object, even when the value is
        /// unchanged. Handlers run synchronously on the thread doing the export.
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                if (ProgressChanged != null)
                    ProgressChanged(
                        this, new ProgressChangedEventArgs() { 
                            Progress = value }
                    );
            }
        }

        /// <param name="filename">Complete file name to write to</param>
        public bool Export(string filename)
        {
            return Export(filename, null);
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <param name="filename">Complete file name to write to</param>
        /// <param name="patientsIds">Specifies patient IDs to export. If null, whole database is exported</param>
        public bool Export(string filename, ICollection<Guid> patientsIds)
        {
            DatabaseMobilityObject databaseExport = new DatabaseMobilityObject();

            databaseExport.Version = "v152";

            // Both flags are forced on here, overriding whatever the caller set. Only
            // ExportNormsAndIntervals, IsEncrypted and Password therefore change what Export
            // produces.
            ExportPatientList = true;
            ExportPatientData = true;

            // Only the encrypted path writes into this buffer; the plain path serializes straight
            // to the file.
            System.IO.MemoryStream exportStream = new MemoryStream();

            try
            {
                FillDatabaseExportObject(databaseExport, patientsIds);

                byte[] resultingBytes = null;

                // The whole document is encrypted in memory before the file is opened, so a
                // missing password or a serialization failure leaves no file behind.
                if (IsEncrypted)
                {
                    CryptoStream encryptedXMLstream = 
                        CreateEncryptedStream(exportStream);

                    resultingBytes =
                        GetSerializedXmlBytes(encryptedXMLstream, exportStream, databaseExport);

                    using (FileStream file = new FileStream(filename, FileMode.Create, FileAccess.Write))
                        file.Write(resultingBytes, 0, resultingBytes.Length);
                }
                else
                {
                    // Here the file is created before serialization, so a serializer failure can
                    // leave a truncated file on disk.
                    using (FileStream file = new FileStream(filename, FileMode.Create, FileAccess.Write))
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(DatabaseMobilityObject));
                        ser.Serialize(file, databaseExport);
                    }
                }

                return true;
            }
            catch
            {
                // Any failure becomes false and the exception is discarded. This includes the
                // SecurityException for a missing password and any repository or serializer error.
                return false;
            }
            finally
            {
                // The buffer is closed on every path, including the plain one, where it was never
                // written to.
                exportStream.Close();
            }
        }

        private void FillDatabaseExportObject(DatabaseMobilityObject databaseExport, ICollection<Guid> patientsIds)
        {
            IPatientRepository patRep = null;
            INormRepository normRep = null;
            IPatientIntervalsRepository patIntervalRep = null;
            IReadingsRepository readingsRep = null;
            ICommentsRepository commRep = null;

            // Repositories are resolved only for the sections that are enabled; the others stay
            // null and are never touched below.
            if (ExportPatientList)
            {
                patRep = ObjectFactory.GetInstance<IPatientRepository>();
            }
            if (ExportNormsAndIntervals)
            {
                normRep = ObjectFactory.GetInstance<INormRepository>();
                patIntervalRep = ObjectFactory.GetInstance<IPatientIntervalsRepository>();
            }
            if (ExportPatientData)
            {
                readingsRep = ObjectFactory.GetInstance<IReadingsRepository>();
                commRep = ObjectFactory.GetInstance<ICommentsRepository>();
            }

            // Every section depends on ExportPatientList. With it off, no patient, reading,
            // comment, norm or interval list is created, and those properties keep the object's
            // defaults.
            if (ExportPatientList)
            {
                databaseExport.Patients = new List<Patient>();
                if (ExportPatientData)
                {
                    databaseExport.Readings = new List<DomainModel.Readings.PresentationModels.SingleReadingExportModel>();
                    databaseExport.Comments = new List<DomainModel.Patients.PresentationModels.PatientCommentExportModel>();

                    this.FillVisitsAndReadings(databaseExport, commRep, 
                                               readingsRep, patRep, patientsIds);
                }
                // Norms and intervals are filled only when ExportNormsAndIntervals is true, and
                // Export never sets it. The caller must therefore set it before calling Export.
                if (ExportNormsAndIntervals)
                {
                    databaseExport.DayIntervals =
                        new List<DomainModel.Intervals.PresentationModels.DayIntervalExportModel>();
                    databaseExport.ValuesNorms =
                        new List<DomainModel.Norms.PresentationModels.ValuesNormExportModel>();

                    this.FillNormsAndIntervals(databaseExport, normRep, patIntervalRep, patientsIds);
                }
            }
        }

        private void FillVisitsAndReadings(DatabaseMobilityObject databaseExport, 
                                           ICommentsRepository comments, 
                                           IReadingsRepository readings, 
                                           IPatientRepository patients,
                                           ICollection<Guid> patientsIds)
        {
            // A null id collection selects every patient; otherwise only the listed ids are
            // fetched.
            PatientSummary[] plist = patientsIds != null
                                         ? patients.List(patientsIds)
                                         : patients.ListAll();

            var exported = 0;
            foreach (var item in plist)
            {
                // The summary supplies only the id. The full patient is loaded with a separate Get
                // call for each summary.
                databaseExport.Patients.Add(patients.Get(item.Id));

                //add readings if needed
                if (this.ExportPatientData)
                {
                    // The date window runs from SqlDateTime's minimum to one day below its
                    // maximum, so the query spans almost the whole SQL datetime range. Comments
                    // are then paged from 0 up to int.MaxValue, which in effect requests all of
                    // them.
                    foreach (var item2 in (IEnumerable<SingleReading>)readings.Load(item.Id, SqlDateTime.MinValue.Value, 
                                                        SqlDateTime.MaxValue.Value.AddDays(-1)))
                        databaseExport.Readings.Add(SingleReadingExportAssembler.Translate(item2));
                    //add visits also
                    foreach (var item2 in comments.GetPatientComments(item.Id, 0, int.MaxValue))
                        databaseExport.Comments.Add(PatientCommentExportAssembler.Translate(item2));
                }

                // The pre-increment counts the current patient before dividing. With 4 patients,
                // Progress goes 25, 50, 75, 100. With no patients the loop never runs, so there is
                // no division by zero and Progress is left untouched.
                Progress = 100.0 * ++exported / plist.Length;
            }
        }

        private void FillNormsAndIntervals(DatabaseMobilityObject databaseExport, 
                                           INormRepository norms,
                                           IPatientIntervalsRepository intervals,
                                           ICollection<Guid> patientsIds)
        {
            // As with patients, null ids fetch all norms and intervals. Both lists are fetched
            // before either is translated.
            IList<ValuesNorm> normsList = patientsIds != null
                                              ? norms.Find(patientsIds)
                                              : norms.FindAll();
            IList<DayInterval> intervalsList = patientsIds != null
                                                   ? intervals.Find(patientsIds)
                                                   : intervals.FindAll();

            foreach (var item in normsList)
            {
                databaseExport.ValuesNorms.Add(
                    ValuesNormExportAssembler.Translate(item));
            }

            foreach (var item in intervalsList)
            {
                databaseExport.DayIntervals.Add(
                    DayIntervalsExportAssembler.Translate(item));
            }
        }

        private byte[] GetSerializedXmlBytes(Stream exportStream, 
                                             DatabaseMobilityObject databaseExport)
        {
            XmlSerializer ser = new XmlSerializer(typeof(DatabaseMobilityObject));
            ser.Serialize(exportStream, databaseExport);

            byte[] resultBytes = new byte[exportStream.Length];
            exportStream.Position = 0;
            exportStream.Read(resultBytes, 0, (int)exportStream.Length);

            return resultBytes;
        }
        private byte[] GetSerializedXmlBytes(CryptoStream encryptedStream, MemoryStream exportStream, 
                                             DatabaseMobilityObject databaseExport)
        {
            XmlSerializer ser = new XmlSerializer(typeof(DatabaseMobilityObject));
            // Serializes through the encrypting stream into the memory buffer that this stream
            // wraps.
            ser.Serialize(encryptedStream, databaseExport);

            // FlushFinalBlock writes the last padded block. Without it the buffer would lack the
            // final ciphertext and could not be decrypted.
            encryptedStream.FlushFinalBlock();

            // ToArray returns the whole buffer content regardless of the stream's Position.
            return exportStream.ToArray();
        }
        private CryptoStream CreateEncryptedStream(MemoryStream exportStream)
        {
            // A null or empty password raises SecurityException, which Export turns into false.
            if(string.IsNullOrEmpty(this.Password))
                throw new SecurityException("No ecryption password is specified");

            TripleDES cryptographic = TripleDES.Create();
            // The key is derived from the password and a fixed salt through PasswordDeriveBytes.
            // Decrypting requires the same password, salt and IV.
            PasswordDeriveBytes pdb = 
                new PasswordDeriveBytes(this.Password,
                    Encoding.Unicode.GetBytes("exports.vendor.example"));
            // The same fixed IV feeds both the key derivation and the encryptor, so every export
            // made with a given password gets the same key and IV.
            byte[] IV = new byte[] { 27, 9, 45, 27, 00, 0072, 171, 54 };
            // CryptDeriveKey produces a 192-bit TripleDES key using SHA1. The returned stream
            // encrypts whatever is written to it into exportStream.
            return new CryptoStream(exportStream,
                    cryptographic.CreateEncryptor(
                        pdb.CryptDeriveKey("TripleDES", "SHA1", 192, IV),
                        IV), CryptoStreamMode.Write);
        }
    }
}
