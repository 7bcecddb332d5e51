/*
 * Plain record of a Comment text tied to ObjectId, ObjectType and PmId, with creation and
 * modification dates and an Actif flag.
 */
using System;

namespace Entities
{
    public class EntityPersonalNote
    {
        public int IdeaPersonalCommentId { get; set; }
        public int ObjectId { get; set; }
        public int PmId { get; set; }
        public string ObjectType { get; set; }
        public string Comment { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime ModificationDate { get; set; }
        public bool Actif { get; set; }
    }
}
