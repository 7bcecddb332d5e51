/*
 * Relays resource-contract operations to an IResourceService implementation obtained from the
 * child Unity container when an instance is constructed. Each call is routed, with its arguments
 * untouched, through the inherited InvokeService.
 */
using log4net;
using Unity;
using Socle.Contract.ResourceBlock;
using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.DistributedService
{
    public class ResourceService : AbstractDistributedService, IResourceService
    {
        private readonly IResourceService _resourceService;

        static ResourceService()
        {
            // Assigned once per type in the static constructor, which runs before the first
            // ResourceService is created.
            Logger = LogManager.GetLogger(typeof(ResourceService));
        }

        public ResourceService()
            : base()
        {
            _resourceService = _childContainer.Resolve<IResourceService>();
        }

        public ResourceDTO GetResourceById(int resourceId)
        {
            return InvokeService<int, ResourceDTO>(_resourceService.GetResourceById, resourceId);
        }

        public ResourceDTO GetResourceByExternalId(string externalId, int projectId)
        {
            // externalId and projectId are forwarded in that order; a null externalId is not
            // checked here.
            return InvokeService<string, int, ResourceDTO>(_resourceService.GetResourceByExternalId, externalId, projectId);
        }

        public List<ShortResourceDTO> SearchResource(ResourceSearchDTO searchDTO)
        {
            return InvokeService<ResourceSearchDTO, List<ShortResourceDTO>>(_resourceService.SearchResource, searchDTO);
        }

        public ResourceDTO CreateResource(ShortResourceDTO resourceDTO)
        {
            return InvokeService<ShortResourceDTO, ResourceDTO>(_resourceService.CreateResource, resourceDTO);
        }

        public void UpdateResource(ShortResourceDTO resourceDTO)
        {
            InvokeService<ShortResourceDTO>(_resourceService.UpdateResource, resourceDTO);
        }

        public void AddTag(int resourceId, int tagId)
        {
            // The tag and competency add/remove pairs each forward two ints, resourceId first; the
            // meaning of the second id comes from the inner method chosen.
            InvokeService<int, int>(_resourceService.AddTag, resourceId, tagId);
        }

        public void RemoveTag(int resourceId, int tagId)
        {
            InvokeService<int, int>(_resourceService.RemoveTag, resourceId, tagId);
        }

        public void AddCompetency(int resourceId, int competencyId)
        {
            InvokeService<int, int>(_resourceService.AddCompetency, resourceId, competencyId);
        }

        public void RemoveCompetency(int resourceId, int competencyId)
        {
            InvokeService<int, int>(_resourceService.RemoveCompetency, resourceId, competencyId);
        }

        public void CreateOrUpdateExtProp(int resourceId, string key, string value)
        {
            // Three type arguments with no result type pick the void overload taking an int and
            // two strings; key and value are passed on unchecked, so null strings reach the inner
            // service.
            InvokeService<int, string, string>(_resourceService.CreateOrUpdateExtProp, resourceId, key, value);
        }

        public void DeleteExtProp(int resourceId, string key)
        {
            // Removal needs only the key, with no value argument.
            InvokeService<int, string>(_resourceService.DeleteExtProp, resourceId, key);
        }
    }
}
