/*
 * Models an event that belongs to a project, with its author, schedule, highlight and reminder
 * settings, and three child collections: extended key/value properties, member registrations and
 * linked resources. Changes come in pairs with validators. Callers run ValidateAddResource,
 * ValidateRemoveResource or ValidateDeleteExtProp, check the returned ValidationResult, and only
 * then call the matching change, because the change methods do no checks of their own. The changes
 * only alter the in-memory collections. EventDomainService then passes a removed extended property
 * or resource link on to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Course.EventBlock
{
    public class Event : Entity<Event>
    {
        public virtual int? ProjectId { get; set; }
        public virtual Project Project { get; set; }
        public virtual int? AuthorId { get; set; }
        public virtual ProjectMember Author { get; set; }
        public virtual string Title { get; set; }
        public virtual string ExternalId { get; set; }
        public virtual string Content { get; set; }
        public virtual DateTime? CreationDate { get; set; }
        public virtual DateTime? UpdateDate { get; set; }
        public virtual string NotificationType { get; set; }
        public virtual int? NotificationId { get; set; }
        public virtual string Illustration { get; set; }
        public virtual int? MessageType { get; set; }
        public virtual bool? IsMission { get; set; }
        public virtual int? ParentId { get; set; }
        public virtual DateTime? StartDate { get; set; }
        public virtual DateTime? EndDate { get; set; }
        public virtual string EventType { get; set; }
        public virtual int? EventCapacity { get; set; }
        public virtual bool? IsHighlighted { get; set; }
        public virtual DateTime? HighlightedFrom { get; set; }
        public virtual DateTime? HighlightedTo { get; set; }
        public virtual bool? ReminderOn { get; set; }
        public virtual string ReminderUnit { get; set; }
        public virtual int? ReminderValue { get; set; }
        public virtual string Location { get; set; }
        public virtual int? SpocSessionSectionId { get; set; }

        public virtual ICollection<EventExtProp> ExtProps { get; set; }
        public virtual ICollection<EventRegistration> Registrations { get; set; }
        public virtual ICollection<EventResource> EventResources { get; set; }


        /// <summary>
        /// Gathers every missing required field rather than stopping at the first, so an event with
        /// neither ProjectId nor AuthorId yields two errors.
        /// </summary>
        public ValidationResult Validate()
        {
            var ret = new ValidationResult();
            if (ProjectId == null) ret.AddError("ProjectId missing");
            if (AuthorId == null) ret.AddError("AuthorId missing");
            if (CreationDate == null) ret.AddError("CreationDate missing");
            if (NotificationType == null) ret.AddError("NotificationType missing");
            return ret;
        }


        /// <summary>
        /// Allows at most one linked resource: any existing link adds an error, so relinking the
        /// same resource yields both link errors. The resource must also share the event's
        /// ProjectId; two null ProjectIds compare equal and pass.
        /// </summary>
        public ValidationResult ValidateAddResource(Resource resource)
        {
            var ret = new ValidationResult();
            if (EventResources.Any(er => er.Resource.Equals(resource))) ret.AddError("Resource already linked");
            if (EventResources.Any()) ret.AddError("Another Resource already linked");
            if (ProjectId != resource.ProjectId) ret.AddError("Resource ProjectId inconsistency");
            return ret;
        }


        /// <summary>
        /// Guards RemoveResource, whose ElementAt(0) throws on an empty collection.
        /// </summary>
        public ValidationResult ValidateRemoveResource()
        {
            var ret = new ValidationResult();
            if (!EventResources.Any()) ret.AddError("No Resource linked");
            return ret;
        }


        /// <summary>
        /// Sets both navigation references and both ids so the link is consistent before saving;
        /// EventId takes this event's current Id. Nothing is checked here, so ValidateAddResource
        /// comes first.
        /// </summary>
        public EventResource AddResource(Resource idea)
        {
            var eventResource = new EventResource
            {
                Resource = idea,
                ResourceId = idea.Id,
                Event = this,
                EventId = Id
            };
            EventResources.Add(eventResource);
            return eventResource;
        }


        public EventResource RemoveResource()
        {
            // Takes the first entry; under the single-resource rule of ValidateAddResource this is
            // the only linked resource.
            var eventResource = EventResources.ElementAt(0);
            EventResources.Remove(eventResource);
            return eventResource;
        }


        public ValidationResult ValidateDeleteExtProp(string key)
        {
            var ret = new ValidationResult();
            if (!ExtProps.Any(extprop => extprop.Key == key)) ret.AddError("ExtProps key not exists");
            return ret;
        }


        /// <summary>
        /// Upserts by key. With no entry, a null value does nothing and a value adds one. With an
        /// entry, a value overwrites it and a null value removes it. The value is kept as its
        /// ToString text, so 42 is stored as "42".
        /// </summary>
        public void CreateOrUpdateExtProp(string key, object value)
        {
            var extProp = ExtProps.FirstOrDefault(extprop => extprop.Key == key);

            if (extProp == null)
            {
                if (value == null) return;
                extProp = new EventExtProp();
                extProp.Key = key;
                // SetValue chooses between Value and LongValue by length.
                extProp.SetValue(value.ToString());
                extProp.EventId = Id;
                extProp.Event = this;
                ExtProps.Add(extProp);
            }
            else
            {
                if (value != null)
                {
                    extProp.SetValue(value.ToString());
                }
                else
                {
                    // Only the collection entry is removed here; EventDomainService.DeleteExtProp
                    // is the path that also passes the entry to the repository.
                    DeleteExtProp(key);
                }
            }
        }


        /// <summary>
        /// Returns the removed entry, or null when no entry has the key, the case
        /// ValidateDeleteExtProp reports. Being internal, code outside this assembly reaches it
        /// through EventDomainService.DeleteExtProp.
        /// </summary>
        internal EventExtProp DeleteExtProp(string key)
        {
            var extProp = ExtProps.FirstOrDefault(extprop => extprop.Key == key);
            ExtProps.Remove(extProp);
            return extProp;
        }
    }
}
