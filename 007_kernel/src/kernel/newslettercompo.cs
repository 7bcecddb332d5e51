using System;
using System.Data;

using Entities;
using Dal.Newsletter;
using galrovex;

namespace kernel
{
    /// <summary>
    /// Classe NewsLetterCompo
    /// </summary>
    public class NewsLetterCompo : EntityNewsLetterCompo
    {


        #region Constructors

        /// <summary>
        /// Constructeur de la classe NewsLetterCompo
        /// </summary>
        public NewsLetterCompo() { }

        /// <summary>
        /// Constructeur de la classe NewsLetterCompo
        /// </summary>
        /// <param name="pNewsLetterCompoId"></param>
        public NewsLetterCompo(int pNewsLetterCompoId)
        {
            // Load errors are swallowed, so an unknown id produces a composition with default
            // values, including TagId at its default.
            try
            {
                this.Load(pNewsLetterCompoId);
            }
            catch (Exception) { }
        }

        #endregion Constructors

        #region Methods

        #region CRUD

        /// <summary>
        /// Création d'une ligne dans la table Animation_Plan_Newsletter_Composition
        /// </summary>
        /// <param name="pNewsLetterId"></param>
        /// <param name="pQuantity"></param>
        /// <param name="pType"></param>
        /// <param name="pTagId"></param>
        /// <returns></returns>
        public int Create(int pNewsLetterId, int pQuantity, string pType, int pTagId)
        {
            return DalNewsletterCompo.Create(pNewsLetterId, pQuantity, pType, pTagId);
        }

        /// <summary>
        /// Chargement de la dataset à partir de la table Animation_Plan_Newsletter_Composition
        /// </summary>
        /// <param name="pNewsLetterCompoId"></param>
        /// <returns></returns>
        public int Load(int pNewsLetterCompoId)
        {
            DataSet oDataSet = null;

            oDataSet = DalNewsletterCompo.Load(pNewsLetterCompoId);

            if (Utils.IsDataSetValid(oDataSet))
            {
                if (oDataSet.Tables["Result"].Rows[0]["NewsLetterCompo_id"] != DBNull.Value)
                {
                    // Only the first row is used; columns that are null keep the inherited
                    // defaults.
                    base.NewsLetterCompoId = (int.Parse(oDataSet.Tables["Result"].Rows[0]["NewsLetterCompo_id"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["NewsLetter_id"] != DBNull.Value)
                {
                    base.NewsLetterId = (int.Parse(oDataSet.Tables["Result"].Rows[0]["NewsLetter_id"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["Quantity"] != DBNull.Value)
                {
                    base.Quantity = (int.Parse(oDataSet.Tables["Result"].Rows[0]["Quantity"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["tag_id"] != DBNull.Value)
                {
                    base.TagId = (int.Parse(oDataSet.Tables["Result"].Rows[0]["tag_id"].ToString()));
                }

                // A null type becomes an empty string, which is then passed to the sort as the
                // composition type.
                base.Type = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[0]["Type"], ""); ;
            }
            return 1;
        }

        /// <summary>
        /// Chargement de la dataset à partir de la table Animation_Plan_Newsletter_Composition
        /// </summary>
        /// <param name="pNewsLetterId"></param>
        /// <returns></returns>
        public DataSet LoadByNewsLetterId(int pNewsLetterId)
        {
            // Returns the raw composition rows; PrepareEmail reads them in order, and that order
            // decides which row is block 1, 2 or 3.
            return DalNewsletterCompo.LoadByNewsLetterId(pNewsLetterId);
        }

        /// <summary>
        /// Suppression d'une ligne dans la table Animation_Plan_Newsletter_Composition
        /// </summary>
        /// <returns></returns>
        public int Delete()
        {
            // Passes NewsLetterId, not NewsLetterCompoId, to the delete call.
            return DalNewsletterCompo.Delete(this.NewsLetterId);
        }
        #endregion CRUD
        #endregion Methods
    }

}
