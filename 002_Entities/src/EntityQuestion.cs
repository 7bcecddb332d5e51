using kernel;
using kernel.Enums;
using galrovex;
using System;

namespace Entities
{
    /// <summary>
    /// Question of an evaluation. Type decides which of MultipleChoice, OpinionScale or Matrix
    /// applies, and the others stay null.
    /// </summary>
    public class EntityQuestion
    {
        /// <summary>
        /// Identifiant de la question
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Identifiant de l'évaluation
        /// </summary>
        [DataNames("EvaluationId")]
        public int EvaluationId { get; set; }

        /// <summary>
        /// Titre de la question
        /// </summary>
        [DataNames("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Description de la question
        /// </summary>
        [DataNames("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Question obligatoire
        /// </summary>
        [DataNames("IsRequired")]
        public bool IsRequired { get; set; }

        /// <summary>
        /// Ordre d'apparition
        /// </summary>
        [DataNames("Order")]
        public int Order { get; set; }

        /// <summary>
        /// Type de la question
        /// </summary>
        [DataNames("Type")]
        public QuestionType Type { get; set; }

        public EntityMultipleChoice MultipleChoice { get; set; }
        public EntityOpinionScale OpinionScale { get; set; }
        public EntityMatrix Matrix { get; set; }
        /// <summary>
        /// TextAnswer and ValueAnswer hold one member's answer. ValueAnswer is null when no scale
        /// value was given.
        /// </summary>
        public string TextAnswer { get; set; }
        public int? ValueAnswer { get; set; }

        /// <summary>
        /// Delegate that takes a question and a member id and returns the question with that
        /// member's answers filled in.
        /// </summary>
        public Func<EntityQuestion, int, EntityQuestion> GetProjectMemberAnswer;
    }
}
