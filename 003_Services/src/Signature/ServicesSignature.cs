/*
 * Facade over DalSignature that turns its datasets into EntitySignature objects through Mapper:
 * MapRow for single lookups by id or token, MapList for queries by member, session, day part,
 * creator or document. Save writes a signature only when it carries a token, then reads it back by
 * the id the store returns. Sign, Enable, Disable and Delete pass straight through and return the
 * DAL's boolean.
 */
using System.Collections.Generic;
using Services;
using Dal.Signature;
using Entities.Signature;

namespace Services.Signature
{
    public static class ServicesSignature
    {
        /// <summary>
        /// A new Mapper is created on each call, so no mapper state is shared between calls.
        /// </summary>
        public static EntitySignature Get(int Id)
        {
            var mapper = new Mapper<EntitySignature>();
            var dsRow = DalSignature.Get(Id);

            return mapper.MapRow(dsRow);
        }

        /// <summary>
        /// DayPart is passed to the DAL as given, with no validation here.
        /// </summary>
        public static List<EntitySignature> GetByMemberAndSessionAndDayPart(int ProjectMemberId, int SessionId, string DayPart)
        {
            var mapper = new Mapper<EntitySignature>();
            var dsRow = DalSignature.GetByMemberAndSessionAndDayPart(ProjectMemberId, SessionId, DayPart);

            return mapper.MapList(dsRow);
        }

        public static List<EntitySignature> GetByMemberAndSession(int ProjectMemberId, int SessionId)
        {
            var mapper = new Mapper<EntitySignature>();
            var dsRow = DalSignature.GetByMemberAndSession(ProjectMemberId, SessionId);

            return mapper.MapList(dsRow);
        }

        public static List<EntitySignature> GetMemberSignatures(int ProjectMemberId)
        {
            var mapper = new Mapper<EntitySignature>();
            var dsRow = DalSignature.GetMemberSignatures(ProjectMemberId);

            return mapper.MapList(dsRow);
        }

        public static List<EntitySignature> GetSignaturesByCreator(int ProjectMemberId)
        {
            var mapper = new Mapper<EntitySignature>();
            var dsRow = DalSignature.GetSignaturesByCreator(ProjectMemberId);

            return mapper.MapList(dsRow);
        }

        public static List<EntitySignature> GetByMemberAndDocumentId(int ProjectMemberId, int DocumentId)
        {
            var mapper = new Mapper<EntitySignature>();
            var dsRow = DalSignature.GetByMemberAndDocumentId(ProjectMemberId, DocumentId);

            return mapper.MapList(dsRow);
        }

        public static EntitySignature Save(EntitySignature EntitySignature)
        {
            EntitySignature res = null;

            // A null or empty Token means no write and a null return; a null EntitySignature
            // argument throws here.
            if (!string.IsNullOrEmpty(EntitySignature.Token))
            {
                // Returning Get(Id) hands callers the record as read back from the store rather
                // than the object passed in; an id of 0 or less yields null.
                int Id = DalSignature.Save(EntitySignature);
                if (Id > 0)
                    res = Get(Id);
            }
            return res;
        }

        public static bool Sign(EntitySignature EntitySignature)
        {
            return DalSignature.Sign(EntitySignature);
        }

        public static EntitySignature GetByToken(string Token)
        {
            var mapper = new Mapper<EntitySignature>();
            var dsRow = DalSignature.GetByToken(Token);

            return mapper.MapRow(dsRow);
        }

        public static bool Disable(int Id)
        {
            return DalSignature.Disable(Id);
        }

        public static bool Enable(int Id)
        {
            return DalSignature.Enable(Id);
        }

        public static bool Delete(int Id)
        {
            return DalSignature.Delete(Id);
        }
    }
}
