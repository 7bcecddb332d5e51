using System;
using System.Data;
using Dal.Badge;
using kernel.Mappers;
using Entities;

namespace kernel
{
    /// <summary>
    /// BadgeScale reads and writes EntityBadgeScale rows through DalBadgeScale.
    /// </summary>
    public class BadgeScale : EntityBadgeScale
    {
        #region Contructors
        public BadgeScale() { }

        public BadgeScale(int pBadgeScaleId) { Load(pBadgeScaleId); }
        #endregion Constructors

        #region Methods
        #region public
        /// <summary>
        /// Loading from database to object BadgeScale
        /// </summary>
        public int Load(int pBadgeScaleId)
        {

            // The id comes from the argument, and Load always returns 1, even when no row is
            // found.
            this.BadgeScaleId = pBadgeScaleId;

            DataSet ds = DalBadgeScale.Load(pBadgeScaleId);

            MapperBadgeScale.BadgeScale(this, ds);

            return 1;
        }

        /// <summary>
        /// Función que crea un objeto Scale en la base de datos.
        /// </summary>
        /// <returns>Devuelve un entero mayor que 0 si el objeto Scale ha sido creado o, un entero menor
        /// que 1 en otros casos.</returns>
        public int Create(int pBadge_id, int pScale_Value_Min, int pScale_Value_Max,
                          string pScale_Label, string pCssClass, DateTime pCDate, DateTime pMDate)
        {
            // Returns the Dal's result and does not set BadgeScaleId on this object.
            return DalBadgeScale.Create(pBadge_id, pScale_Value_Min, pScale_Value_Max, pScale_Label, pCssClass,
                                        pCDate, pMDate);
        }

        /// <summary>
        /// Función que actualiza un objeto Scale a la base de datos.
        /// </summary>
        /// <returns>Devuelve un entero mayor que 0 si el objeto ha sido actualizado o, un entero menor
        /// que 1 en otros casos.</returns>
        public int Update()
        {
            // Only the bounds, label and CSS class are written; the dates are not sent.
            return DalBadgeScale.Update(BadgeId, Scale_Value_Min, Scale_Value_Max, Scale_Label,CssClass, BadgeScaleId);
                                        
        }

        /// <summary>
        /// Función que elimina un objeto Scale en la base de datos.
        /// </summary>
        /// <returns>Devuevle true en caso de haberse eliminado con éxito y false en otro caso.</returns>
        public int Delete()
        {
            // Returns the Dal's int result.
            return DalBadgeScale.Delete(BadgeScaleId);
        }

        public DataSet GetBadgeScaleByValue(int badgeId)
        {
            // The query uses the badgeId argument, not this scale's ids.
            return DalBadgeScale.BadgeScaleByValue(badgeId);
        }
        #endregion public
        #endregion Methods
    }
}
