/*
 * Wraps DalEmpLogMail for logged mails that also serve as a send queue: Create inserts a row and
 * reloads it through Get, using the id the DAL returns. GetMailsToSend and CountRemaining read the
 * pending rows, and SetStateAsSended marks one row by its id once it has been sent. Mapper turns
 * each DataSet into entities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

using Entities;
using Dal.Emp;

using log4net;

namespace Services
{
    public static class ServiceEmpLogMail
    {
        public static EntityEmpLogMail Create(int pActionId, int pPlannificationId, string pSubject, string pBody, string               pUsermail, int pProjectId, int? sessionId = null)
        {
            return Get(DalEmpLogMail.Create(pActionId, pPlannificationId, pSubject, pBody, pUsermail, pProjectId, sessionId));
        }
        public static EntityEmpLogMail Get(int actionId)
        {
            Mapper<EntityEmpLogMail> mapper = new Mapper<EntityEmpLogMail>();
            DataSet ds = DalEmpLogMail.Get(actionId);
            return mapper.MapRow(ds);
        }
        public static int CountRemaining()
        {
            return DalEmpLogMail.GetMailsToSendCount();
        }
        public static IEnumerable<EntityEmpLogMail> GetMailsToSend()
        {
            Mapper<EntityEmpLogMail> mapper = new Mapper<EntityEmpLogMail>();
            DataSet ds = DalEmpLogMail.GetMailsToSend();
            return mapper.MapList(ds);
        }
        public static int SetStateAsSended(String id)
        {
            return DalEmpLogMail.Update(id);
        }
    }
}
