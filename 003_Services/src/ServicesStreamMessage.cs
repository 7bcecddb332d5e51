/*
 * Carries one stream message's fields. Drop and Update act on the stored message named by
 * MessageId, so that id must be set first. Update writes only Theme, so Body and the other
 * properties are not saved.
 */
using System;
using Entities;

namespace Services
{
    public class ServicesStreamMessage
    {
        #region properties

        public string Body { get; set; }
        public string Theme { get; set; }
        public string TranslatedTheme { get; set; }
        public DateTime CreationDate { get; set; }
        
        public int MessageId { get; set; }
        public int AuthorId { get;set; }
        public int ProjectId { get; set; }
        #endregion

        public ServicesStreamMessage()
        {

        }

        public bool Drop()
        {
            return (Dal.Message.DalStreamMessage.Drop(this.MessageId));
        }

        public int Update()
        {
            return Dal.Message.DalStreamMessage.Update(this.Theme, this.MessageId);
        }
    }
}
