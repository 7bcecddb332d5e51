/*
 * A plain record that links one competency id to one idea id, with a creation date.
 */
using System;

namespace Entities
{
    public class EntityIdeaCompetencies
    {
        public int IdeaCompetenciesId { get; set; }

        public int CompetenciesId { get; set; }

        public int IdeaId { get; set; }

        public DateTime Cdate { get; set; }
    }
}
