using System.Data ;
using Entities;

namespace kernel
{
    /// <summary>
    /// Thin wrapper over the mail log data layer; every method delegates directly and adds no
    /// checks.
    /// </summary>
    public class EmpLogMail : EntityEmpLogMail
    {   
        public EmpLogMail() 
        {} 
             
        // Creation: Create Record
        public int Create(int pActionId, int pPlannificationId, string pSubject, string pBody, string pUsermail, int pProjectId)
        {
            // The last data-layer argument is always passed as null here; only GetMailsSended lets
            // callers supply a session.
            return Dal.Emp.DalEmpLogMail.Create( pActionId, pPlannificationId, pSubject, pBody, pUsermail, pProjectId, null );
        }

        // Update: Update maildate in his record
        public int Update( string pMailId )
        {
            return Dal.Emp.DalEmpLogMail.Update( pMailId ) ;
        }

        // GetMailsSended: Retreive logmail's tag for this project
        public static DataSet GetMailsSended( string pUsermail, int pActionId, int pPlannificationId, int pProjectId, int? pSessionId = null)
        {
            return Dal.Emp.DalEmpLogMail.GetMailsSended( pUsermail, pActionId, pPlannificationId, pProjectId, pSessionId);
        }

        // GetMailsToSend: Retrieve the mails waiting to be sent
        public static DataSet GetMailsToSend()
        {
            return Dal.Emp.DalEmpLogMail.GetMailsToSend();
        }
        
        // GetMailsToSendCount: Count the mails waiting to be sent
        public static int GetMailsToSendCount()
        {
            return Dal.Emp.DalEmpLogMail.GetMailsToSendCount();
        }

    }
}
