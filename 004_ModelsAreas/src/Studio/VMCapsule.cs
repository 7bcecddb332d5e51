/*
 * Holds the studio capsule editor state: modalities, templates, the current resource and modality,
 * JSON data and generated HTML. The Modalities and Templates initializers call services, so every
 * new instance makes both calls.
 */
using System.Collections.Generic;
using Entities;
using Services;
namespace Models.Areas.Studio
{
    public class VMCapsule
    {
        public List<EntityModality> Modalities { get; set; } = ServicesModality.ModalityGetAll();
        public List<EntityIdeaModality> IdeaModalities { get; set; } = new List<EntityIdeaModality>();
        public List<EntityTemplate> Templates { get; set; } = ServicesTemplate.TemplateGetAllEnabled();
        public EntityIdea Resource { get; set; } = new EntityIdea();

        public EntityModality Modality { get; set; }
        public EntityIdeaModality CurrentIdeaModality { get; set; }
        public string JsonObject { get; set; }
        public object CurrentJsonObject { get; set; }
        public string ModalitiesData { get; set; }
        public string GeneratedHtml { get; set; }
        public int TemplateId { get; set; }
    }
}
