using Dal.Newsletter;
using Entities;
using System;
using System.Collections.Generic;
using System.Data;

namespace Services
{
    /// <summary>
    /// Static facade over DalNewsletterCompo. Each composition belongs to one newsletter and holds
    /// a quantity, a type and a tag.
    /// </summary>
    public static class ServicesNewsLetterCompo
    {
        /// <summary>Create a new newsletter composition.</summary>
        /// <param name = "newsLetterId">NewsLetter Id.</param>
        /// <param name = "pQuantity">Quantity.</param>
        /// <param name = "pType">Type.</param>
        /// <param name = "pTagId">Tag Id.</param>
        public static int Create(int newsLetterId, int pQuantity, string pType, int pTagId)
        {
            // Returns the value given by DalNewsletterCompo.Create unchanged.
            return DalNewsletterCompo.Create(newsLetterId, pQuantity, pType, pTagId);
        }

        /// <summary>Get all newsletter composition.</summary>
        /// <param name = "newsLetterId">Newsletter Id.</param>
        public static List<EntityNewsLetterCompo> GetByNLId(int newsLetterId)
        {
            DataSet ds = DalNewsletterCompo.LoadByNewsLetterId(newsLetterId);
            Mapper<EntityNewsLetterCompo> m = new Mapper<EntityNewsLetterCompo>();
            return m.MapList(ds);
        }
        /// <summary>Get newsletter composition for a specified composition Id.</summary>
        /// <param name = "newsLetterCompoId">NewsLetter Composition Id.</param>
        /// <returns>NewsLetterCompo</returns>
        public static EntityNewsLetterCompo GetByNLCompoId(int newsLetterCompoId)
        {
            DataSet ds = DalNewsletterCompo.Load(newsLetterCompoId);
            Mapper<EntityNewsLetterCompo> m = new Mapper<EntityNewsLetterCompo>();
            return m.MapRow(ds);
        }
        /// <summary>Delete NewsLetterCompo.</summary>
        /// <param name = "newsletterCompoId">newsLetter composition Id.</param>
        public static int Delete(int newsletterCompoId)
        {
            return DalNewsletterCompo.Delete(newsletterCompoId);
        }

        /// <summary>Update newsLetterCompo.</summary>
        /// <param name = "NLCompo">Newsletter Composition entity.</param>
        public static int Update(EntityNewsLetterCompo NLCompo)
        {
            // Keyed by NewsLetterCompoId. Only quantity, type and tag are written; the owning
            // newsletter is not changed here.
            return DalNewsletterCompo.Update(NLCompo.NewsLetterCompoId, NLCompo.Quantity, NLCompo.Type, NLCompo.TagId);
        }
    }
}
