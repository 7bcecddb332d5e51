/*
 * Storage contract for resources: lookup by id or by external id within a project, search by a
 * specification such as ResourceSpecification.SearchResource builds, and creation.
 */
using System;
using System.Collections.Generic;

using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Content.ResourceBlock
{
    public interface IResourceRepository
    {
        Resource GetResourceById(Int32 resourceId);
        Resource GetresourceByExternalId(String externalId, Int32 projectId);

        IEnumerable<Resource> SearchResource(ISpecification<Resource> specification);

        Resource CreateResource();
    }
}
