using kernel;
namespace spoc
{
    /// <summary>
    /// A mission is an event stored with type EVENT and IsMission set.
    /// </summary>
    public class SpocMission : Event
    {
        #region Constructor
        /// <summary>
        /// Constructeur vide
        /// </summary>
        public SpocMission()
        {

        }// public SpocMission()

        /// <summary>
        /// Constructeur avec chargement des informations
        /// </summary>
        /// <param name="pEventId"></param>
        public SpocMission(int pEventId)
        {
            Load(pEventId);
        }// public SpocMission(int pEventId)

        #endregion

        #region Methodes
        /// <summary>
        /// The messageType argument is ignored; EVENT is always used.
        /// </summary>
        public override int Create(int pProjectId, int pAuthorId, string pTitle, string pContent, bool pAllowComments, string pDestinationType, int pDestinationId, kernel.Enums.MessageType messageType = kernel.Enums.MessageType.MESSAGE)
        {
            int messageId;
            messageId =  base.Create(pProjectId, pAuthorId, pTitle, pContent, pAllowComments, pDestinationType, pDestinationId, kernel.Enums.MessageType.EVENT);
            // IsMission is not part of the base Create, so it is set afterwards and saved with a
            // second update.
            base.IsMission = true;

            base.Update();

            // Notification comes last, once the mission flag is stored.
            Notify(pAuthorId);

            return messageId;
        }

        /// <summary>
        /// Mise à jour de l'événement
        /// </summary>
        /// <returns></returns>
        public override int Update()
        {
            // The base result is discarded; always returns 1.
            base.Update();
            return 1;
        }
        #endregion
    }
}
