/*
 * Holds two mapped records: EventIdea, which ties an idea id to a message, session and BeanId by
 * numeric ids, and EntityIdeaModality, which stores an idea's raw data with its generated HTML,
 * template and author. Both keep a parameterless constructor next to a positional one.
 */
using System;

namespace Entities
{
    public class EventIdea
    {
        [DataNames("Id")]
        public int Id { get; set; }

        [DataNames("IdeaId")]
        public int IdeaId { get; set; }

        [DataNames("MessageId")]
        public int MessageId { get; set; }

        [DataNames("SessionId")]
        public int SessionId { get; set; }

        [DataNames("BeanId")]
        public int BeanId { get; set; }

        public EventIdea() { }
        /// <summary>
        /// Copies the five arguments, in order, into the properties of the same names.
        /// </summary>
        public EventIdea(int _id, int _ideaId, int _messageId, int _sessionId, int _beanId)
        {
            this.Id = _id;
            this.IdeaId = _ideaId;
            this.MessageId = _messageId;
            this.SessionId = _sessionId;
            this.BeanId = _beanId;
        }
    }
    public class EntityIdeaModality
    {
        [DataNames("Id")]
        public int Id { get; set; }
        [DataNames("IdeaId")]
        public int IdeaId { get; set; }
        [DataNames("RawData")]
        public string RawData { get; set; }
        [DataNames("GeneratedHtml")]
        public string GeneratedHtml { get; set; }
        [DataNames("TemplateId")]
        public int TemplateId { get; set; }
        [DataNames("AuthorId")]
        public int AuthorId { get; set; }
        [DataNames("CreationDate")]
        public DateTime CreationDate { get; set; }


        public EntityIdeaModality() { }
        /// <summary>
        /// Id and CreationDate are not taken here, so they stay 0 and DateTime.MinValue until
        /// assigned afterward.
        /// </summary>
        public EntityIdeaModality(int _ideaId, string _rawData, string _generatedHtml, int _templateId, int _authorId)
        {
            this.IdeaId = _ideaId;
            this.RawData = _rawData;
            this.GeneratedHtml = _generatedHtml;
            this.TemplateId = _templateId;
            this.AuthorId = _authorId;
        }
    }
}
