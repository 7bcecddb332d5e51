/*
 * Links one Resource to an Event by both references and ids; Event.AddResource builds it and
 * EventDomainService.RemoveResource deletes it.
 */
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Content.ResourceBlock;

namespace Socle.DomainModel.Course.EventBlock
{
    public class EventResource : Entity<EventResource>
    {
        public virtual Resource Resource { get; set; }
        public virtual int? ResourceId { get; set; }
        public virtual Event Event { get; set; }
        public virtual int? EventId { get; set; }
        public virtual int? SessionId { get; set; }
        public virtual int? BeanId { get; set; }


        /// <summary>
        /// Requires both foreign keys; SessionId and BeanId are optional.
        /// </summary>
        public ValidationResult Validate()
        {
            var ret = new ValidationResult();
            if (ResourceId == null) ret.AddError("ResourceId missing");
            if (EventId == null) ret.AddError("EventId missing");
            return ret;
        }
    }
}
