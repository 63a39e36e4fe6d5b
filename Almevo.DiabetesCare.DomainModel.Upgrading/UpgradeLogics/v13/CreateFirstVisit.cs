/*
 * For v13, creates one Comment per patient that has at least one reading and links that patient's
 * readings to it. The comment's Id is copied from the Id of the patient's latest reading, and its
 * timestamp from that reading. It needs the CommentId column added by AddCommentIdColumn.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v13
{
    [UpgradeLogic(DbVersion = DbVersion.v13, Priority = 2)]
    public class CreateFirstVisit : UpgradeLogicBase
    {
        public CreateFirstVisit()
        {
            AddSql(@"INSERT INTO Comment (Id, patientid, timestamp)
select 
   (select id from reading where PatientId=patient.id order by timestamp desc limit 1 ) as NewGuidForCommentId,
   id as PatientId,    
   (select timestamp from  reading where PatientId=patient.id order by timestamp desc limit 1) as LatestTimestampFromReading   
from patient where                                             
   (select count(*) from Reading where PatientId=patient.id) > 0");

            // Every reading receives the id of the comment whose patient and timestamp match the
            // patient's latest reading. Readings of patients with no such comment get NULL from
            // the subquery.
            AddSql(@"UPDATE Reading
   SET CommentId = (SELECT id from comment where comment.patientid=reading.patientid 
      and timestamp = (select timestamp from reading r where r.patientid = comment.patientid order by timestamp desc limit 1))");
        }
    }
}
