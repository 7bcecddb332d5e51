/*
 * Arranges category tags in a tree, where each node points to its parent through AncestorId and
 * Ancestor and holds its children in Descendants. Only leaf tags can be attached or detached, and
 * the add and remove steps climb the parent chain.
 */
using Seedwork.CrossCutting.Interfaces;
using Seedwork.DomainModel.Business;
using System.Collections.Generic;
using System.Linq;

namespace Socle.DomainModel.Structure.TagBlock
{
    public class CtgTag : Tag, ITreeHierarchy<CtgTag>
    {
        public virtual int? AncestorId { get; set; }
        public virtual CtgTag Ancestor { get; set; }

        public virtual ICollection<CtgTag> Descendants { get; set; }

        public CtgTag() : base() {
        }

        public ValidationResult ValidateAddDescendant(CtgTag descendant)
        {
            var validationResult = descendant.Validate();
            if (descendant.Descendants.Any())
            {
                validationResult.AddError("Descendant contains children");
            }
            if (Descendants.Contains(descendant))
            {
                validationResult.AddError("Descendant already assigned");
            }
            return validationResult;
        }

        public ValidationResult ValidateRemoveDescendant(CtgTag descendant)
        {
            var validationResult = new ValidationResult();
            // The only rule checked is that the child is a leaf; whether it is in Descendants is
            // not checked.
            if (descendant.Descendants.Any())
            {
                validationResult.AddError("Descendant contains children", new object[] {  });
            }
            return validationResult;
        }

        public override void IsAdded()
        {
            base.IsAdded();
            // Ancestor.IsAdded runs this override again, so the call recurses up to the root: a
            // grandchild also triggers its parent and grandparent.
            if (Ancestor != null)
            {
                Ancestor.IsAdded();
            }
        }

        public override void IsRemoved()
        {
            base.IsRemoved();
            if (Ancestor != null)
            {
                Ancestor.IsRemoved();
            }
        }

        /// <summary>
        /// Sort is one above the highest sibling Sort, with null sorts and an empty list counting
        /// as 0. Siblings sorted 1 and 3 give 4, and no siblings give 1.
        /// </summary>
        public CtgTag AddDescendant(CtgTag descendant)
        {
            // Taken before the child is linked, which may already put it among the Descendants.
            descendant.Sort = Descendants.Max(d => d.Sort).GetValueOrDefault() + 1;
            descendant.AncestorId = Id;
            descendant.Ancestor = this;
            descendant.ProjectId = ProjectId;
            Descendants.Add(descendant);
            return descendant;
        }

        public CtgTag RemoveDescendant(CtgTag descendant)
        {
            // Only the collection entry is removed; the child keeps its AncestorId and Ancestor
            // values.
            Descendants.Remove(descendant);
            return descendant;
        }
    }
}
