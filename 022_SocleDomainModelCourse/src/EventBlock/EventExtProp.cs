/*
 * Holds one key/value extended property of an Event, splitting text between a short Value and a
 * LongValue.
 */
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;

namespace Socle.DomainModel.Course.EventBlock
{
    public class EventExtProp : Entity<EventExtProp>
    {
        public virtual Event Event { get; set; }
        public virtual int? EventId { get; set; }
        public virtual string Key { get; set; }
        public virtual string Value { get; set; }
        public virtual string LongValue { get; set; }


        public ValidationResult Validate()
        {
            var ret = new ValidationResult();
            if (EventId == null) ret.AddError("EventId missing");
            if (Key == null) ret.AddError("Key missing");
            if (Value == null && LongValue == null) ret.AddError("Value or LongValue missing");
            if (Value != null && Value.Length > 255) ret.AddError("Value too long");
            return ret;
        }


        /// <summary>
        /// Puts a string of up to 255 characters in Value and anything longer in LongValue,
        /// clearing the other, so exactly one is set: 255 characters go to Value and 256 to
        /// LongValue. A null argument throws on Length.
        /// </summary>
        public void SetValue(string value)
        {
            Value = value.Length > 255 ? null : value;
            LongValue = value.Length > 255 ? value : null;
        }
    }
}
