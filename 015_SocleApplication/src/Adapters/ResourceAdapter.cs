/*
 * Maps resources between domain entities and DTOs and builds ResourceSearch queries from search
 * DTOs. Creation takes a blank entity from the repository, stamps the creation-only fields, then
 * reuses UpdateResource, which trims text fields and stores optional settings as named extended
 * properties. Reading runs the other way: CreateResourceDTO adds tags through TagAdapter and
 * copies the extended properties. UpdateShortResourceDTO then copies the scalar fields onto the
 * same instance.
 */
#region
using System;
using System.Linq;
using System.Collections.Generic;
using Socle.DomainModel.Content;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.Contract;
using Socle.Contract.ResourceBlock;
using Seedwork.CrossCutting.Extensions;
#endregion
namespace Socle.Application.Adapters
{
	public class ResourceAdapter
	{
		#region Attributes
		
		private readonly IResourceRepository _resourceRepository;
		private readonly TagAdapter _tagAdapter;
		private readonly DestinationAdapter _destinationAdapter;
		
		#endregion
		#region Constructors
		
		public ResourceAdapter(DestinationAdapter destinationAdapter, IResourceRepository ideaRepository,
                                TagAdapter tagAdapter)
		{
			_destinationAdapter = destinationAdapter;
			_resourceRepository = ideaRepository;
			_tagAdapter = tagAdapter;
		}
		
		#endregion
		#region Méthodes

/// <summary>
/// Crée une entité Resource à partir d' un DTO.
/// </summary>
public Resource CreateResource(ShortResourceDTO dto)
{
    // CreationDate, AuthorId and ProjectId are set only here. UpdateResource leaves them alone, so
    // an update cannot move a resource to another author or project.
    var entity = _resourceRepository.CreateResource();
    entity.CreationDate = DateTime.Now;
	entity.AuthorId = dto.AuthorId;
        entity.ProjectId = dto.ProjectId;

    return UpdateResource(dto,entity);
}

public ResourceSearch CreateResourceSearch(ResourceSearchDTO dto)
{
    return new ResourceSearch()
    {
	ProjectId = dto.ProjectId,
        ExternalId = dto.ExternalId.TrimOrNull(),
        Match = dto.Match,
        Ascending = dto.Ascending,
        PageIndex = dto.PageIndex,
        PageSize = dto.PageSize,
        SortingPropertyName = dto.SortingPropertyName.TrimOrNull(),
    };
}

public Resource UpdateResource(ShortResourceDTO dto, Resource entity)
{
	entity.Description = dto.Description.TrimOrNull();
	entity.ExternalId = dto.ExternalId.TrimOrNull();
	entity.ExtLink = dto.ExtLink.TrimOrNull();
	entity.FavCount = dto.FavCount;
	entity.Illustration = dto.Illustration.TrimOrNull();
	entity.IsHighlighted = dto.IsHighlighted;
	entity.Title = dto.Title.TrimOrNull();
	// UpdateDate is refreshed on every call, including the one made during creation, so a new
	// resource gets both dates.
	entity.UpdateDate = DateTime.Now;
	entity.ViewCount = dto.ViewCount;
	entity.Vote = dto.Vote;
	entity.VoteCount = dto.VoteCount;
	entity.MediaId = dto.MediaId;
	// Each optional setting is written only when the DTO supplies a value. A null makes no call,
	// so any existing extended property with that key stays as it is. The string keys are what
	// readers of ExtProps see; for example, DisplayInCarousel is stored under specialissue_home
	// and GuessAccess under guestaccess.
	if (dto.Language.TrimOrNull() != null)
    	entity.CreateOrUpdateExtProp("lng", dto.Language.TrimOrNull());
    if (dto.ScormId.HasValue)
        entity.CreateOrUpdateExtProp("ScormId", dto.ScormId);
    if (dto.AllowComment.HasValue)
        entity.CreateOrUpdateExtProp("allow_comment", dto.AllowComment);
    if (dto.AllowPersonalNote.HasValue)
        entity.CreateOrUpdateExtProp("allow_personalNote", dto.AllowPersonalNote);
    if (dto.GuessAccess.HasValue)
        entity.CreateOrUpdateExtProp("guestaccess", dto.GuessAccess);
    if (dto.DisplayInCarousel.HasValue)
        entity.CreateOrUpdateExtProp("specialissue_home", dto.DisplayInCarousel);
return entity;
}

public ResourceDTO CreateResourceDTO(Resource entity)
		{
			var dto = new ResourceDTO();
			// Each tag link is unwrapped to its Tag. CreateTagDTO returns null for a tag kind it
			// does not handle, so this list can contain nulls.
			dto.Tags.AddRange(entity.Tags.Select(t=>_tagAdapter.CreateTagDTO(t.Tag)));
			// Each extended property contributes Value, or LongValue when Value is null.
			entity.ExtProps.ForEach(propExt => { dto.ExtProps.Add(propExt.Key, propExt.Value ?? propExt.LongValue);});
			return UpdateShortResourceDTO(entity,dto) as ResourceDTO;
		}
		
public ShortResourceDTO CreateShortResourceDTO(Resource entity)
		{
			return UpdateShortResourceDTO(entity,new ShortResourceDTO());
		}



/// <summary>
/// IsPublished and Status are copied to the DTO, but UpdateResource never reads them back.
/// </summary>
public ShortResourceDTO UpdateShortResourceDTO(Resource entity, ShortResourceDTO dto)
{
	dto.CreationDate = entity.CreationDate;
	dto.Description = entity.Description;
	dto.Illustration = entity.Illustration;
	dto.Id = entity.Id;
	dto.ProjectId = entity.ProjectId;
	dto.ExternalId = entity.ExternalId;
	dto.AuthorId = entity.AuthorId;
	dto.ExtLink = entity.ExtLink;
	dto.FavCount = entity.FavCount;
	dto.IsHighlighted = entity.IsHighlighted;
	dto.IsPublished = entity.IsPublished;
	dto.Status = entity.Status;
	dto.Title = entity.Title;
	dto.UpdateDate = entity.UpdateDate;
	dto.ViewCount = entity.ViewCount;
	dto.Vote = entity.Vote;
	dto.VoteCount = entity.VoteCount;
	return dto;
}


		#endregion
	}
}
