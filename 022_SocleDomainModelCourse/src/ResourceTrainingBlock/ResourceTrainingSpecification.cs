/*
 * Builds query specifications for ResourceTraining and its archived counterpart from a
 * ResourceTrainingSearch. Each method starts from a TrueSpecification given the result of
 * search.CheckProperties(), then ANDs one DirectSpecification per search criterion that is set, so
 * every added filter narrows the result further.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Socle.DomainModel.Content.ResourceBlock;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Course.ResourceTrainingBlock
{
    public static class ResourceTrainingSpecification
    {
        public static ISpecification<ResourceTraining> SearchResourceTraining(ResourceTrainingSearch search)
        {
            Specification<ResourceTraining> mainSpecification = new TrueSpecification<ResourceTraining>(search.CheckProperties());

            // A null criterion adds no filter, so unset fields leave the result unrestricted.
            if (search.ProjectMemberId != null)
                mainSpecification &= new DirectSpecification<ResourceTraining>(m => m.ProjectMemberId == search.ProjectMemberId);

            if (search.ResourceId != null)
                mainSpecification &= new DirectSpecification<ResourceTraining>(m => m.ResourceId == search.ResourceId);

            if (search.Status != null)
                mainSpecification &= new DirectSpecification<ResourceTraining>(m => m.Status == search.Status);

            // Searching IsExcluded = false also matches rows whose IsExcluded is null; searching
            // true matches only rows stored as true.
            if (search.IsExcluded != null)
                mainSpecification &= new DirectSpecification<ResourceTraining>(m => (search.IsExcluded.Value == false && m.IsExcluded == null) || m.IsExcluded == search.IsExcluded.Value);

            if (search.EventId != null)
                mainSpecification &= new DirectSpecification<ResourceTraining>(m => m.EventId == search.EventId);

            // Match is read without a null check, so it must be a non-null collection; an empty
            // one adds no filter, otherwise rows must have their ProjectMemberId in it.
            if (search.Match.Any())
                mainSpecification &= new DirectSpecification<ResourceTraining>(m => search.Match.Contains(m.ProjectMemberId.Value));

            // Unlike Match, MatchStatus may be null or empty, and either way adds no filter.
            if (search.MatchStatus != null && search.MatchStatus.Any())
                mainSpecification &= new DirectSpecification<ResourceTraining>(m => search.MatchStatus.Contains(m.Status));

            // With no criteria set, this is just the starting true specification.
            return mainSpecification;
        }

        /// <summary>
        /// Same filters as the ResourceTraining search minus Status and MatchStatus, which this
        /// method never reads.
        /// </summary>
        public static ISpecification<ResourceTrainingArchived> SearchResourceTrainingArchived(ResourceTrainingSearch search)
        {
            Specification<ResourceTrainingArchived> mainSpecification = new TrueSpecification<ResourceTrainingArchived>(search.CheckProperties());

            if (search.ProjectMemberId != null)
                mainSpecification &= new DirectSpecification<ResourceTrainingArchived>(m => m.ProjectMemberId == search.ProjectMemberId);

            if (search.ResourceId != null)
                mainSpecification &= new DirectSpecification<ResourceTrainingArchived>(m => m.ResourceId == search.ResourceId);

            if (search.IsExcluded != null)
                mainSpecification &= new DirectSpecification<ResourceTrainingArchived>(m => (search.IsExcluded.Value == false && m.IsExcluded == null) || m.IsExcluded == search.IsExcluded.Value);

            if (search.EventId != null)
                mainSpecification &= new DirectSpecification<ResourceTrainingArchived>(m => m.EventId == search.EventId);

            if (search.Match.Any())
                mainSpecification &= new DirectSpecification<ResourceTrainingArchived>(m => search.Match.Contains(m.ProjectMemberId.Value));

            return mainSpecification;
        }
    }
}
