using System;
using System.Data;


using Dal.Emp;
using Entities;
using galrovex;
using System.IO;

namespace kernel
{
    /// <summary>
    /// Classe EmpActionDestination
    /// </summary>
    public class EmpActionDestination
    {
        /// <summary>
        /// _nAction is set from the DestinationId setter, because it calls Load with
        /// the given value.
        /// </summary>
        protected int _nAction = 0;
        protected int _nList = 0;
        protected DateTime _dCDate;

        #region properties

        /// <summary>
        /// Gets or sets the destination id.
        /// </summary>
        /// <value>
        /// The destination id.
        /// </value>
        public int DestinationId
        {
            get { return _nAction; }
            // Setting this property reloads the object from the database instead of only storing
            // the value.
            set { Load(value); }
        }

        /// <summary>
        /// Gets or sets the list id.
        /// </summary>
        /// <value>
        /// The list id.
        /// </value>
        public int ListId
        {
            get { return _nList; }
            // The value is stored as the list id.
            set { _nList = value; }
        }

        /// <summary>
        /// Gets the creation date.
        /// </summary>
        /// <value>
        /// The creation date.
        /// </value>
        public DateTime CreationDate
        {
            get { return _dCDate; }
        }

        #endregion properties

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmpActionDestination"/> class.
        /// </summary>
        public EmpActionDestination() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmpActionDestination"/> class.
        /// </summary>
        /// <param name="actionId">The action id.</param>
        public EmpActionDestination(int actionId)
        {
            this.Load(actionId);
        }

        /// <summary>
        /// Loads the specified action id.
        /// </summary>
        /// <param name="actionId">The action id.</param>
        /// <returns></returns>
        public int Load(int actionId)
        {
            this._nAction = actionId;

            DataSet oDataSet = DalEmpActionDestination.Load(actionId);

            if (Utils.IsDataSetValid(oDataSet))
            {
                if (oDataSet.Tables["Result"].Rows[0]["listId"] != DBNull.Value)
                {
                    this._nList = (int.Parse(oDataSet.Tables["Result"].Rows[0]["listId"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["cDate"] != DBNull.Value)
                {
                    this._dCDate = (DateTime.Parse(oDataSet.Tables["Result"].Rows[0]["cDate"].ToString()));
                }
            }

            return 1;
        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Creates the specified list id.
        /// </summary>
        /// <param name="pListId">The p list id.</param>
        /// <returns></returns>
        public int Create(int pListId)
        {
            int ret = 1;

			// An int never converts to an empty string, so this test never fails and every call
			// goes on to the insert.
			if (pListId.ToString() == "")
			{
				ret = -1;
			}
			if (ret > 0)
			{
				ret = DalEmpActionDestination.Create(pListId);

				// A positive result from the insert is taken as the new id and loaded.
				if (ret > 0)
				{
					Load(ret);
				}
			}

			return ret;
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <returns></returns>
        public int Update()
        {
            return DalEmpActionDestination.Update(this.DestinationId, this.ListId);
        }

        /// <summary>
        /// Drops this instance.
        /// </summary>
        /// <returns></returns>
        public bool Drop()
        {
            return DalEmpActionDestination.Drop(this.DestinationId);
        }
        #endregion methods

    }
}
