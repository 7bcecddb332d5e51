using kernel;
using kernel.Enums;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Link from a main capsule to a linked capsule at Position. It can also sit inside a section
    /// capsule, which has its own position. Id is null until the link is stored.
    /// </summary>
    public class EntityLinkedIdea
    {
        #region [Properties]

        /// <summary>
        /// Identifiant de la liaison
        /// </summary>
        [DataNames("Id")]
        public int? Id { get; set; }

        /// <summary>
        /// Identifiant de la capsule principal
        /// </summary>
        [DataNames("MainIdeaId")]
        public int MainIdeaId { get; set; }

        /// <summary>
        /// Identifiant de la capsule liée
        /// </summary>
        [DataNames("LinkedIdeaId")]
        public int LinkedIdeaId { get; set; }

        /// <summary>
        /// Position de la capsule liée par rapport à la capsule principale
        /// </summary>
        [DataNames("Position")]
        public int Position { get; set; }

        /// <summary>
        /// Identifiant du projet
        /// </summary>
        [DataNames("ProjectId")]
        public int ProjectId { get; set; }

        /// <summary>
        /// Identifiant de la section
        /// </summary>
        [DataNames("SectionIdeaId")]
        public int SectionIdeaId { get; set; }

        /// <summary>
        /// Position de la section par rapport à la capsule principale
        /// </summary>
        [DataNames("SectionPosition")]
        public int SectionPosition { get; set; }
        #endregion

        #region [Other]

        /// <summary>
        /// Entité de la capsule
        /// </summary>
        public EntityIdea Idea { get; set; }

        /// <summary>
        /// Entité de la section
        /// </summary>
        public EntityIdea Section { get; set; }
        #endregion

        #region [Construtors]

        /// <summary>
        /// Empty constructor, used when the properties are filled from a data row.
        /// </summary>
        public EntityLinkedIdea()
        {
            
        }

        /// <summary>
        /// With this constructor Id stays null and the section fields stay 0, meaning no section.
        /// </summary>
        public EntityLinkedIdea(int _mainIdeaId, int _linkedIdeaId, int _position, int _projectId)
        {
            MainIdeaId = _mainIdeaId;
            LinkedIdeaId = _linkedIdeaId;
            Position = _position;
            ProjectId = _projectId;
        }

        /// <summary>
        /// Same as above, but also keeps the linked capsule entity so it does not have to be loaded
        /// again.
        /// </summary>
        public EntityLinkedIdea(int _mainIdeaId, int _linkedIdeaId, int _position, int _projectId, EntityIdea _idea)
        {
            MainIdeaId = _mainIdeaId;
            LinkedIdeaId = _linkedIdeaId;
            Position = _position;
            ProjectId = _projectId;
            Idea = _idea;
        }
        /// <summary>
        /// Link placed inside a section. Idea and Section stay null here.
        /// </summary>
        public EntityLinkedIdea(int _mainIdeaId, int _linkedIdeaId, int _position, int _projectId, int _sectionIdeaId, int _sectionPosition)
        {
            MainIdeaId = _mainIdeaId;
            LinkedIdeaId = _linkedIdeaId;
            Position = _position;
            ProjectId = _projectId;
            SectionIdeaId = _sectionIdeaId;
            SectionPosition = _sectionPosition;
        }
        #endregion

        /// <summary>
        /// Number of capsule linked
        /// </summary>
        public int CapsuleNumber { get; set; }

    }
}
