/*
 * Carries the state of a resource edit screen: the stored resource and hub entities, one editor
 * object per editable field, a nested set of boolean switches, and plain values such as
 * ResourceKind and Published. The nested Display holds only booleans, separate from editor objects
 * with matching names such as HidePlayer, so setting one does not change the other. Most reference
 * members are auto-properties that start null. Only DisplayRules, Attachments and DynamicalExtProp
 * are created along with the instance.
 */
using Entities;
using Models.Areas.Shared;
using System.Web.Mvc;
using System.Web;
using kernel.Enums;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForResource
    {
        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
        public EntityIdea Resource { get; set; }
        public EntityIdea ResourceHub { get; set; }

        public VMListBox Themes { get; set; }
        public VMListBox CoAuthor { get; set; }
        public VMListBox Competencies { get; set; }

        public VMDropDownList SystemTags { get; set; }

        public VMDropDownList Languages { get; set; }

        public VMDestinations Destinations { get; set; }

        public VMTextBox Title { get; set; }
        public VMTextArea ShortDescription { get; set; }
        [AllowHtml]
        public VMCkeditor Content { get; set; }
        public VMTextBox ExternalLink { get; set; }
        public VMTextBox ExternalLinkText { get; set; }
        public VMStudioConnector Illustration { get; set; }
        public VMCkeditor InfoGoal { get; set; }
        public VMTextArea InfoStudent { get; set; }

        public VMDropDownList MandatorySectionForCompletion { get; set; }

        public VMTextBoxKeyword Keywords { get; set; }

        public VMCheckbox Comment { get; set; }

        public VMCheckboxAndDate Highlighted { get; set; }
        public VMCheckboxAndColor ShowInPlanning { get; set; }

        /// <summary>
        /// Holds thirty-six booleans. The twenty-one declared before Destinations start false and
        /// must be switched on explicitly. The fifteen from Destinations on start true and must be
        /// switched off.
        /// </summary>
        public class Display
        {
            public bool Community { get; set; }
            public bool DisplaySwitchedAuthor { get; set; }
            public bool DisplayFreeSession { get; set; }
            public bool DisplayCoAutor { get; set; }
            public bool DisplayLanguages { get; set; }
            public bool GenerateCertificate { get; set; }
            public bool HidePlayer { get; set; }
            public bool HideResourceTrainingStatus { get; set; }
            public bool Thematics { get; set; }
            public bool Referents { get; set; }
            public bool Book { get; set; }
            public bool OverwriteLaunchPlayerText { get; set; }
            public bool ValidateBeanFromResourceTraining { get; set; }
            public bool UnrestrictedNavigation { get; set; }
            public bool EnableCapsuleContent { get; set; }
            public bool Highlighted { get; set; }

            /// <summary>
            /// These five switches share their names with the summary inputs near the end of the
            /// outer class. Like the block above, they default to false.
            /// </summary>
            public bool DisplaySummayHomeworkMinimalNoteToPass { get; set; }
            public bool DisplaySummayHomeworkMinimalAuthorizedNote { get; set; }
            public bool DisplayCorrectorInstructions { get; set; }
            public bool DisplayRequiredAppraisal { get; set; }
            public bool DisplayEvaluation { get; set; }

            /// <summary>
            /// With these initializers, a new Display has exactly these fifteen members set to
            /// true.
            /// </summary>
            public bool Destinations { get; set; } = true;
            public bool Themes { get; set; } = true;
            public bool Keywords { get; set; } = true;
            public bool Competencies { get; set; } = true;
            public bool ExternalLink { get; set; } = true;
            public bool Illustration { get; set; } = true;
            public bool Video { get; set; } = true;
            public bool Attachments { get; set; } = true;
            public bool InfoGoal { get; set; } = true;
            public bool InfoStudent { get; set; } = true;
            public bool Comments { get; set; } = true;
            public bool ShortDescription { get; set; } = true;
            public bool ExternalProperties { get; set; } = true;
            public bool PublicationSubmit { get; set; } = true;
            public bool ShowInPlanning { get; set; } = true;
        }

        /// <summary>
        /// Created with the model, so it is never null on a fresh instance and callers can set
        /// flags on it without building one first.
        /// </summary>
        public Display DisplayRules { get; set; } = new Display();

        /// <summary>
        /// A public field rather than a property, created at construction. Code that reads or binds
        /// only properties, such as MVC's default model binder, does not see it.
        /// </summary>
        public VMFineUploader Attachments = new VMFineUploader();

        /// <summary>
        /// Neither enum property has an initializer, so each starts at its enum's zero value.
        /// Published starts false.
        /// </summary>
        public ResourceKind ResourceKind { get; set; }
        public ProjectKind ResourceProjectKind { get; set; }
        public bool Published { get; set; }

        public VMCheckbox FreeSession { get; set; }
        //Affiche un popup qui affiche à l'utilisateur d'avoir validé 100% de la formation
        public VMCheckbox WinningPopup { get; set; }

        /// <summary>
        /// Nests the thematic page editor model. Like the other editor objects, it starts null
        /// here.
        /// </summary>
        public EditorForThematicPagePersonalization ThematicPagePersonalization { get; set; }

        public VMCheckbox SwitchAuthor { get; set; }
        public VMCheckbox EnableCommunity { get; set; }
        public VMAutoComplete SwitchAuthorSelect { get; set; }
        /// <summary>
        /// A plain int beside the autocomplete, so it reads 0 until an author id is set.
        /// </summary>
        public int SwitchAuthorId { get; set; }
        public VMTextBox PublishedWithName { get; set; }

        /// <summary>
        /// These two bools start false and live outside DisplayRules, which has no members by these
        /// names.
        /// </summary>
        public bool DisplayMandatorySectionForCompletion { get; set; }
        public bool DisplayWinningPopup { get; set; }

        public VMCheckbox GenerateCertificate { get; set; }
        public VMCheckbox HidePlayer { get; set; }
        public VMCheckbox HidePlayerContent { get; set; }
        public VMListBox Referents { get; set; }
        public VMTextBox OverwriteLaunchPlayerText { get; set; }

        public VMTranslation Translations { get; set; }

        public VMCheckbox HideResourceTrainingStatus { get; set; }
        public VMCheckbox ValidateBeanFromResourceTraining { get; set; }

        public VMCheckbox UnrestrictedNavigation { get; set; }
        public VMCheckbox EnableCapsuleContent { get; set; }
        public VMStudioConnectorGeneric Video { get; set; }
        /// <summary>
        /// MediaId is nullable, so null is kept apart from any numeric id. Code is a plain string
        /// that starts null.
        /// </summary>
        public int? MediaId { get; set; }
        public string Code { get; set; }

        /// <summary>
        /// A second field created at construction, so it is non-null on a fresh instance even while
        /// the surrounding editor objects are null. Like Attachments, it is invisible to code that
        /// looks only at properties.
        /// </summary>
        public VMDynamicalExtProp DynamicalExtProp = new VMDynamicalExtProp();

        //Synthese
        public VMDropDownList SummayHomeworkMinimalNoteToPass { get; set; }

        public VMDropDownList SummayHomeworkMinimalAuthorizedNote { get; set; }

        public VMTextArea CorrectorInstructions { get; set; }

        public VMCheckbox RequiredAppraisal { get; set; }

        public VMDropDownList ImmediateEvaluationId { get; set; }
        public VMDropDownList DelayedEvaluationId { get; set; }
        public VMTextBox DelayDay { get; set; }
    }
}
