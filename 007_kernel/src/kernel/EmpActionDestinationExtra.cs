using System;
using System.Data;
using galrovex;

namespace kernel
{
    /// <summary>
    /// Summary description for EmpActionDestinationExtra.
    /// </summary>
    public class EmpActionDestinationExtra
    {
        /// <summary>
        /// Each field keeps its default (0 or DateTime.MinValue) until a loaded row supplies it, so
        /// a missing record reads as zeros rather than failing.
        /// </summary>
        protected int _nDestinationExtraId;
        protected int _nPmemberId;
        protected int _nActionId;
        protected DateTime _dCDate;

        #region "Properties"
        /// <summary>
        /// DestinationExtra ID
        /// </summary>
        public int DestinationExtraId
        {
            get { return _nDestinationExtraId; }
            // Assigning this property does not store the value; it reloads the record whose id is
            // the assigned value.
            set { Load( value ) ; }
        }

        /// <summary>
        /// Action ID
        /// </summary>
        public int ActionId
        {
            get {return _nActionId; }
            // Setting ActionId stores the given action id.
            set { _nActionId = value ; }
        }

        /// <summary>
        /// Person concerned by the Action
        /// </summary>
        public int PmemberId
        {
            get {return _nPmemberId; }
            // Setting PmemberId stores the given member id.
            set { _nPmemberId = value ; }
        }

        /// <summary>
        /// Creation date
        /// </summary>
        public DateTime CreationDate
        {
            get {return _dCDate; }
        }

        #endregion

        public EmpActionDestinationExtra()
        {
        }

        public EmpActionDestinationExtra( int destExtId )
        {
            Load( destExtId ) ;
        }

        /// <summary>
        /// Chargement d'une destinationextra
        /// </summary>
        /// <param name="destExtId"> DestinationExtra ID </param>
        /// <returns></returns>
        public int Load( int destExtId )
        {
            _nDestinationExtraId = destExtId ;
            // Only pmemberId and cDate are read from the row; ActionId keeps whatever value it had
            // before.
            DataSet ds = Dal.Emp.DalEmpActionDestinationExtra.Load( this.DestinationExtraId ) ;

            if ( Utils.IsDataSetValid( ds ) )
            {
                if ( ds.Tables["Result"].Rows[0]["pmemberId"] != System.DBNull.Value )
                {
                    _nPmemberId = Int32.Parse( ds.Tables["Result"].Rows[0]["pmemberId"].ToString() ) ;
                }

                if ( ds.Tables["Result"].Rows[0]["cDate"] != System.DBNull.Value )
                {
                    _dCDate = DateTime.Parse( ds.Tables["Result"].Rows[0]["cDate"].ToString() ) ;
                }
            }

            // Always returns 1, even when no row was found; callers cannot use the result to
            // detect a missing record.
            return 1 ;
        }

        /// <summary>
        /// Creation d'une destinationextra
        /// </summary>
        /// <param name="pPmemberId"> pPmemberId </param>
        /// <param name="pCdate"> pCdate </param>
        /// <returns></returns>
        public int Create( int pPmemberId, DateTime pCdate )
        {
            int nRes = 1 ;

            // An int's string form is never empty, so this check never sets nRes to -1.
            if ( pPmemberId.ToString() == "" )
            {
                nRes = -1 ;
            }
            if ( nRes > 0 )
            {
                // The stored member is the given pPmemberId.
                nRes = Dal.Emp.DalEmpActionDestinationExtra.Create( pPmemberId, pCdate ) ;
                if ( nRes > 0 )
                {
                    // Reloads by the id Create returned, then writes PmemberId back through Update.
                    this.Load( nRes ) ;
                    this.Update();
                }
            }
            return nRes ;
        }

        /// <summary>
        /// Update DestinationExtra
        /// </summary>
        /// <returns></returns>
        public int Update()
        {
            return Dal.Emp.DalEmpActionDestinationExtra.Update( this.PmemberId, this.DestinationExtraId );
        }

        /// <summary>
        /// Drop DestinationExtra
        /// </summary>
        /// <returns></returns>
        public bool Drop()
        {
            // Drops by ActionId, which Load never fills, so the id passed is whatever ActionId
            // already held.
            return Dal.Emp.DalEmpActionDestinationExtra.Drop( this.ActionId ) ;
        }
    }
}
