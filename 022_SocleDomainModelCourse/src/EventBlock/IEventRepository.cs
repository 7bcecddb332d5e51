using System.Collections.Generic;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Course.EventBlock
{
    /// <summary>
    /// Classe de contrat du repo des objets calendriers
    /// </summary>
    public interface IEventRepository
    {
        /// <summary>
        /// fonction de récupération de l'objet calendrier
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        Event GetEventById(int eventId);

        /// <summary>
        /// The external id is looked up within one project, so the same external id may exist under
        /// different projects.
        /// </summary>
        Event GetEventByExternalId(string externalId, int projectId);

        /// <summary>
        /// fonction de récupération des objets calendriers
        /// </summary>
        /// <param name="specification"></param>
        /// <returns></returns>
        IEnumerable<Event> SearchEvent(ISpecification<Event> specification);

        /// <summary>
        /// fonction de création de l'objet calendrier
        /// </summary>
        /// <returns></returns>
        Event CreateEvent();

        /// <summary>
        /// fonction de suppression d'une ressource de l'objet calendrier
        /// </summary>
        /// <param name="eventResource"></param>
        void DeleteEventResource(EventResource eventResource);

        /// <summary>
        /// fonction de suppression d'une propriété étendue de l'objet calendrier
        /// </summary>
        /// <param name="eventExtProp"></param>
        void DeleteEventExtProp(EventExtProp eventExtProp);
    }
}
