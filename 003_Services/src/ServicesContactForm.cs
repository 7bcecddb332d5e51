/*
 * Sends contact-form saves and extended-property writes straight to Dal.DalContactForm, and maps
 * the full contact list into EntityContactForm objects.
 */
using System.Collections.Generic;
using Entities;

namespace Services
{
    public class ServicesContactForm
    {
        /// <summary>
        /// Returns the integer produced by the DAL's Save and does not reload the saved form.
        /// </summary>
        public static int Save(EntityContactForm entityGuestMember)
        {
            return Dal.DalContactForm.Save(entityGuestMember);
        }
        public static List<EntityContactForm> GetAllContacts()
        {
            var ds = Dal.DalContactForm.GetAllContacts();
            Mapper<EntityContactForm> mapper = new Mapper<EntityContactForm>();
            return mapper.MapList(ds);
        }
        public static void SetExtProp(string key, string value, int contactFormId)
        {
            Dal.DalContactForm.SetExtProp(key, value, contactFormId);
        }
    }
}
