using Dal;
using System;
using System.Data;

namespace kernel
{
    /// <summary>
    /// Classe de gestion des éléments neccesaire au Controle Dashboard 
    /// </summary>
    public class Controle_Dashboard
    {

        // Nom de la procédure a appeler
        private readonly String sStoredProcedure;

        // Paramètre de la procédure
        private readonly String[] sParameterName;

        // Valeur du Paramètre
        private readonly String[] sParameterValueArray;

        // Longueurs des paramètres
        private readonly String[] sParameterLength;

        // Type des paramètres
        private readonly String[] sParameterType;


        /// <summary>
        /// Constructeur de la classe Controle_Dashboard
        /// </summary>
        /// <param name="pStoredProcedure"></param>
        /// <param name="pParameterName"></param>
        /// <param name="pParameterValueArray"></param>
        /// <param name="pParameterLength"></param>
        /// <param name="pParameterType"></param>
        public Controle_Dashboard(String pStoredProcedure, String[] pParameterName, String[] pParameterValueArray, String[] pParameterLength, String[] pParameterType)
        {
            // The arrays are stored by reference, not copied, so later changes made by the caller
            // affect the procedure call.
            this.sStoredProcedure  = pStoredProcedure; 
            this.sParameterName = pParameterName; 
            this.sParameterValueArray=pParameterValueArray;
            this.sParameterLength=pParameterLength;
            this.sParameterType=pParameterType;
        }


        /// <summary>
        /// Execute la procédure passée en paramètre
        /// </summary>
        /// <returns>Résultat de la procédure</returns>
        public DataSet ExecuteProcedure()
        {
            // Names, types, values and lengths are passed as parallel arrays and are matched by
            // index.
            return DalCommon.DashboardControl(sStoredProcedure, sParameterName, sParameterType, sParameterValueArray, sParameterLength);
        }


    }
}
