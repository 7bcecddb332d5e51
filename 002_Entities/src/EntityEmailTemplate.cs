/*
 * Holds one email template: id, subject, content, a type string, a public flag and a creation
 * date. None of its properties carry a DataNames key.
 */
using System;

namespace Entities
{
    public class EntityEmailTemplate
    {
        #region Properties
        public Int32 TemplateId { get; set; }

        public String Subject { get; set; }

        public String Content { get; set; }

        public String TType { get; set; }

        public bool IsPublic { get; set; }

        public DateTime CreationDate { get; set; }
        #endregion
        #region Constructor
        public EntityEmailTemplate()
        {
        }
        #endregion
    }
}
