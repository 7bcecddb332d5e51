using System;
using System.Collections.Generic;

using Entities;
using kernel;
using Dal.Comment;

namespace Services
{
    ///<summary>
    /// ServicesMComment est la classe representant les services de la table mComment qui contient les commentaires des messages
    /// </summary>
    public static class ServicesMComment
    {
        ///<summary>
        /// Charge les informations d'un commentaire d'un message à partir de son ID
        ///</summary>
        ///<returns>Un commentaire</returns>
        public static EntityMComment Get(int commentId)
        {
            var _ds = DalMessageComment.Load(commentId);
            var _mapper = new Mapper<EntityMComment>();
            return MapDelegate(_mapper.MapRow(_ds));
        }

        ///<summary>
        /// Charge les informations d'un commentaire d'un message à partir de son ID
        ///</summary>
        ///<returns>Un commentaire</returns>
        public static EntityMComment GetSimple(int commentId)
        {
            var _ds = DalMessageComment.Load(commentId);
            var _mapper = new Mapper<EntityMComment>();
            return _mapper.MapRow(_ds);
        }

        /// <summary>
        /// Crée un nouveau commentaire associé à un message et un auteur (cooperateur ou internautes)
        /// </summary>
        /// <param name="messageId">Message à commenter</param>
        /// <param name="authorId">Auteur du commentaire</param>
        /// <param name="content">Contenu du commentaire</param>
        /// <param name="parentComId">Commentaire parent (default=0)</param>
        /// <returns>ID du commentaire</returns>
        public static int Create(int messageId, int authorId, string content, int parentComId = 0)
        {
            // A null content is stored as empty. Content is trimmed, and "<br>" is rewritten as
            // "<br />" before it is saved.
            if (content == null)
            {
                content = string.Empty;
            }

            content = content.Trim().Replace("<br>", "<br />");
            var _messageCommentId = DalMessageComment.Create(messageId, authorId, parentComId, content);

            // Notifications are sent only when the DAL returns a positive id.
            if (_messageCommentId > 0)
            {
                var _message = ServicesMessage.Get(messageId);

                // "E" messages notify the whole project; "M" and "L" messages go through Notify
                // below. Other destination types only get the article notification.
                switch (_message.DestinationType)
                {
                    case "E":
                        var _project = ServicesProject.Get(_message.ProjectId);
                        ServicesProject.AllNotification(_project, "MCOM", _messageCommentId);
                        break;

                    case "M":
                    case "L":
                        //Si le message a été envoyé à des membres ou à une liste de diffusion.
                        Notify(_message);
                        break;
                }

                // Article messages are notified on top of the destination-based notification.
                if (_message.IsArticle)
                    ServicesMessage.Notify(_message);
            }

            return _messageCommentId;
        }

        /// <summary>
        /// Supprime un commentaire d'un message
        /// <para>Supprime d'abord les pièces liées au commentaire avant de supprimer le commentaire du message</para>
        /// </summary>
        /// <param name="commentId">Id du commentaire à supprimer</param>
        /// <returns>1 en cas de succès, 0 sinon</returns>
        public static int Delete(int commentId)
        {
            try
            {
                var _docmuentList = GetDocuments(commentId);
                foreach (var _document in _docmuentList)
                {
                    ServicesDocument.Delete(_document);
                }

                DalMessageComment.DeleteComment(commentId);

                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns false on any exception instead of throwing.
        /// </summary>
        public static bool PinUnpin(bool pin, int commentId)
        {
            try
            {
                DalMessageComment.PinUnpin(pin, commentId);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Liste les pièces jointes d'un commentaire
        /// </summary>
        /// <param name="commentId">ID du commentaire</param>
        /// <param name="pRowCount">Number of rows to return</param>
        /// <returns>Liste les pièces jointes d'un commentaire</returns>
        public static List<EntityDocument> GetDocuments(int commentId, int pRowCount = 0)
        {
            var _ds = DalMessageComment.GetDocuments(pRowCount, commentId);
            var _mapper = new Mapper<EntityDocument>();

            return ServicesDocument.MapDelegates(_mapper.MapList(_ds));
        }

        /// <summary>
        /// Builds the recipient list: the destination member, if they accept notifications, or
        /// every address on the list, plus the author if they accept them. Addresses are separated
        /// by "\n". The base URL takes the consumer domain when one is set.
        /// </summary>
        public static void Notify(EntityMessage message)
        {
            var pDomainName = ServicesProject.GetDefaultAPIConsumerInfo(message.ProjectId).DomainName;
            var _baseUrl = CfgVar.MESSAGE_URL;
            if (!string.IsNullOrEmpty(pDomainName))
            {
                _baseUrl = _baseUrl.Replace(CfgVar.DOMAIN, pDomainName);
            }

            var _authorMemberInfo = ServicesPMember.Get(message.AuthorId);
            string _emailsList = "";

            switch (message.DestinationType)
            {
                case "M":
                    {
                        var _destinationMemberInfo = ServicesPMember.Get(message.DestinationId);
                        if (_destinationMemberInfo.EmailNotification)
                            _emailsList = _destinationMemberInfo.Email;
                    }
                    break;

                case "L":
                    _emailsList = ServicesList.GetMemberEmailList("\n", message.DestinationId);
                    break;
            }

            if (_authorMemberInfo.EmailNotification)
                _emailsList += (string.IsNullOrEmpty(_emailsList) ? "" : "\n") + _authorMemberInfo.Email;
        }

        /// <summary>
        /// Ajoute des fonctionnalités à un commentaire
        /// </summary>
        /// <param name="comment">est un commentaire</param>
        /// <returns>Le même commentaire avec des fonctionnalités en plus</returns>
        public static EntityMComment MapDelegate(EntityMComment comment)
        {
            if (comment != null)
            {
                comment.GetMessage = ServicesMessage.Get;
                comment.GetProjectMember = ServicesPMember.Get;
                comment.GetDocuments = GetDocuments;
            }

            return comment;
        }

        public static List<EntityMComment> MapDelegates(List<EntityMComment> comments)
        {
            foreach (var comment in comments)
            {
                MapDelegate(comment);
            }

            return comments;
        }
    }
}
