using Entities;
using Models.Areas.Presentation.EditorFor;
using Newtonsoft.Json;
using Socle.Contract.ResourceBlock;
using Socle.Contract.ResourceTrainingBlock;
using Models.Areas.Shared;
using kernel;
using System;
using kernel.Enums;
using System.Collections.Generic;
using System.Linq;
using Services;

namespace Models.Areas.Presentation
{
    #region Themes

    /// <summary>
    /// Viewmodel pour la page des thèmes
    /// </summary>
    public class VMThemes
    {
        /// <summary>
        /// Le thème sélectionné
        /// </summary>
        public EntityTag SelectedTheme { get; set; } = new EntityTag();

        /// <summary>
        /// Liste des thèmes principaux
        /// </summary>
        public List<VMThemeItem> Items { get; set; } = new List<VMThemeItem>();

        /// <summary>
        /// Contrôle pour le thème de tri des ressources
        /// </summary>
        public VMDropDownList Sorting { get; set; } = new VMDropDownList();

        /// <summary>
        /// Contrôle pour le type des ressources
        /// </summary>
        public VMDropDownList ModalityKind { get; set; } = new VMDropDownList();

        /// <summary>
        /// Liste déroulante des langues
        /// </summary>
        public VMDropDownList Languages { get; set; } = new VMDropDownList();

        /// <summary>
        /// Compte des ressources pour le thème principal.
        /// <para>Modifié si un sous-thème est sélectionné</para>
        /// </summary>
        public int ResourcesCount { get; set; }

        /// <summary>
        /// Liste des ressources pour le thème
        /// </summary>
        public IEnumerable<EntityIdea> ResourcesSelectedTheme { get; set; } = new List<EntityIdea>();

        /// <summary>
        /// Listes des risources dans le filtre des actualités concernant le théme
        /// </summary>
        public IEnumerable<EntityMessage> RelatedNews { get; set; }
    }

    /// <summary>
    /// Element des thèmes
    /// </summary>
    public class VMThemeItem
    {
        /// <summary>
        /// Thème
        /// </summary>
        public EntityTag Theme { get; set; }

        /// <summary>
        /// Liste des thèmes soeurs
        /// </summary>
        public IEnumerable<VMThemeItem> Items { get; set; } = Enumerable.Empty<VMThemeItem>();

        /// <summary>
        /// Indique si le thème contient des enfants (false si les enfants sont des ressources)
        /// </summary>
        public bool HasChildrens { get; set; }

        /// <summary>
        /// Liste des ressources pour le theme
        /// </summary>
        public List<EntityIdea> Resources { get; set; } = new List<EntityIdea>();

        /// <summary>
        /// Compte de ressources associées au théme (sous-thème compris)
        /// </summary>
        public int ResourceCount { get; set; }
    }

    #endregion Themes

    #region Bd documentaire

    /// <summary>
    /// Viewmodel pour la bd documentaire
    /// </summary>
    public class VMDocumentDatabase
    {
        /// <summary>
        /// Liste des thèmes
        /// </summary>
        public List<EntityTag> Themes { get; set; } = new List<EntityTag>();
    }

    /// <summary>
    /// Viewmodel pour une treevew des resources
    /// </summary>
    public class VMDocumentDatabaseResource
    {
        /// <summary>
        /// Liste des ressources
        /// </summary>
        public IEnumerable<EntityIdea> Resource { get; set; }

        /// <summary>
        /// Le thème
        /// </summary>
        public EntityTag Theme { get; set; }
    }

    /// <summary>
    /// A related resource together with the position it takes in the related list.
    /// </summary>
    public class VMRelatedResources
    {
        public EntityIdea Resource { get; set; }
        public int SortOrder { get; set; }
    }

    #endregion Bd documentaire

    #region ResourceTraining

    /// <summary>
    /// Pairs a resource with its short training data for listing.
    /// </summary>
    public class VMResourceTrainingItem
    {
        public EntityIdea Resource { get; set; }
        public ShortResourceTrainingDTO ResourceTraining { get; set; }
    }

    #endregion ResourceTraining

    #region Homework Response

    /// <summary>
    /// A member's homework answer for one resource, with its correction fields (Note, Appreciation)
    /// and status. SubmitDateTime is null until a submit date is set.
    /// </summary>
    public class VMSummaryHomeworkResponse
    {
        public int Id { get; set; }
        public int ResourceId { get; set; }
        public int ProjectMemberId { get; set; }
        public VMCkeditor ResponseText { get; set; }
        /// <summary>
        /// A public field initialised per instance, so it is never null on a freshly built model.
        /// </summary>
        public VMFineUploader Attachments = new VMFineUploader();
        public bool CanEdit { get; set; }
        public SummayHomeworkResponseStatus Status { get; set; }
        public string Note { get; set; }
        public string Appreciation { get; set; }
        public DateTime? SubmitDateTime { get; set; }
    }

    /// <summary>
    /// Carries only the resource whose homework is being corrected.
    /// </summary>
    public class VMCorrectHomework
    {
        public int ResourceId { get; set; }
    }

    /// <summary>
    /// The corrector's form for one homework response. Note is picked from a drop-down list, while
    /// the learner's answer is carried as plain text.
    /// </summary>
    public class VMSummaryHomeworkEditCorrection
    {
        public int Id { get; set; }
        public int ResourceId { get; set; }
        public int ProjectMemberId { get; set; }
        public VMDropDownList Note { get; set; }
        public VMTextArea Appreciation { get; set; }
        public VMFineUploader Attachments = new VMFineUploader();
        public SummayHomeworkResponseStatus Status { get; set; }
        public string ResponseText { get; set; }
        public string CorrectorInstructions { get; set; }
    }

    #endregion Homework Response

    #region WBT - learningModule

    /// <summary>
    /// Viewmodel pour les information des Wbt
    /// </summary>
    public class VMWBTCourseInformation
    {
        /// <summary>
        /// Status du cours WBT courant
        /// </summary>
        public VMWBTCourseStatus CurrentVMCourseStatus { get; set; }

        /// <summary>
        /// L'Id du cours
        /// </summary>
        public int CourseId { get; set; }

        /// <summary>
        /// Indique si le button d'Inscription (d'export learnign result) doit être affiché
        /// </summary>
        public bool ShowInscription { get; set; }

        /// <summary>
        /// Indique si le bouton pour lancer les wbt doit s'afficher
        /// </summary>
        public bool ShowLaunch { get; set; }

        /// <summary>
        /// Le code de la formation pour l'inscription. Si la launch est disponible pour le membre.
        /// </summary>
        public string CodeFormation { get; set; }

        /// <summary>
        /// Id of the ressource represented by the course.
        /// </summary>
        public int ResourceId { get; set; }
    }

    /// <summary>
    /// Viewmodel pour les status des Wbt
    /// </summary>
    public class VMWBTCourseStatus
    {
        /// <summary>
        /// Le pourcentage du cours réalisé
        /// </summary>
        public int Percent { get; set; }

        /// <summary>
        /// La date de début du cours
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// La date cible du cours (date de remontée des résultats)
        /// </summary>
        public string TargetDate { get; set; }

        /// <summary>
        /// le status du cours. in_progress/completed
        /// </summary>
        public string LiteralStatus { get; set; }

        /// <summary>
        /// Lien vers le rapport a afficher
        /// </summary>
        public string ReportUrl { get; set; }

        /// <summary>
        /// Indique s'il faut afficher un liens vers le rapport
        /// </summary>
        public bool ShowReport { get; set; }
    }

    /// <summary>
    /// Structure du package en exe sans scorm
    /// </summary>
    public class VMWBTClassStructure
    {
        /// <summary>
        /// Lien d'accès au exe ==> Non utiliser pour l'instant
        /// </summary>
        public string NavigateUrl { get; set; }

        /// <summary>
        /// Chemin de récupération de l'image de preview
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        /// Titre de la class
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Indique s'il faut désactiver ou non le bouton pour cliquer sur l'image
        /// </summary>
        public bool Disabled { get; set; }

        /// <summary>
        /// Indique si l'utilisateur courant à le droit de lancer la formation
        /// </summary>
        public bool CanLaunch { get; set; }

        /// <summary>
        /// ResourceId si la classe est remontée
        /// </summary>
        public int ResourceId { get; set; }
    }

        #endregion WBT - learningModule

    #region Profil

    /// <summary>
    /// Viewmodel pour le profil
    /// </summary>
    public class VMProfil
    {
        #region Properties

        /// <summary>
        /// Project memeber profil
        /// </summary>
        public EntityPMember ProfilUser { get; set; } = Common.CurrentPMember;

        /// <summary>
        /// Project member managers
        /// </summary>
        public IEnumerable<EntityPMember> Managers { get; set; } = Enumerable.Empty<EntityPMember>();

        /// <summary>
        /// Gets or sets the experience points associated to a user.
        /// </summary>
        public List<EntityExperiencePoint> ExperiencePoints = new List<EntityExperiencePoint>();

        /// <summary>
        /// Gets or sets the experience points quantity.
        /// </summary>
        public int ExperiencePointsNumber { get; set; }

        ///<summary>
        ///Gets or sets the role .
        ///</summary>
        public ProjectMemberRole Role { get; set; }

        /// <summary>
        /// Gets or sets the recommended resources.
        /// </summary>
        public List<EntityIdea> Recommended { get; set; }

        /// <summary>
        /// Gets or sets whether the dashboard is displayed.
        /// </summary>
        public bool DisplayDashboard { get; set; }

        /// <summary>
        /// Gets or sets whether the planning is displayed.
        /// </summary>
        public bool DisplayPlanning { get; set; }

        /// <summary>
        /// Gets or sets whether the documents are displayed.
        /// </summary>
        public bool DisplayDocuments { get; set; }

        /// <summary>
        /// Gets or sets whether the community is displayed.
        /// </summary>
        public bool DisplayCommunity { get; set; }

        /// <summary>
        /// Gets or sets whether the comments are displayed.
        /// </summary>
        public bool DisplayComments { get; set; }

        /// <summary>
        /// Gets or sets whether the badges are displayed.
        /// </summary>
        public bool DisplayBadge { get; set; }

        /// <summary>
        /// Gets or sets whether the bookmarked resources are displayed.
        /// </summary>
        public bool DisplayBookmarked { get; set; }

        /// <summary>
        /// Gets or sets whether the recommendations are displayed.
        /// </summary>
        public bool DisplayRecommendation { get; set; }

        /// <summary>
        /// Gets or sets whether the trainings are displayed.
        /// </summary>
        public bool DisplayFormation { get; set; }

        /// <summary>
        /// Gets or sets whether the identity card is displayed.
        /// </summary>
        public bool DisplayIdentityCard { get; set; }

        /// <summary>
        /// Gets or sets whether the signature requests are displayed.
        /// </summary>
        public bool DisplaySignatureRequests { get; set; }

        /// <summary>
        /// Gets or sets whether the evaluation requests are displayed.
        /// </summary>
        public bool DisplayEvaluationsRequests { get; set; }

        /// <summary>
        /// Gets or sets whether an email can be sent to the member.
        /// </summary>
        public bool HasRightToSendEmail { get; set; }

        /// <summary>
        /// Gets or sets whether the member can be disabled.
        /// </summary>
        public bool HasRightToDisableUser { get; set; }

        /// <summary>
        /// Vue model comment
        /// </summary>
        public VMComments Comments { get; set; } = new VMComments();

        /// <summary>
        /// Destinations
        /// </summary>
        public List<string> Destinations = new List<string>();

        /// <summary>
        /// Titre du profil
        /// </summary>
        public string ProfilTitle { get; set; }

        /// <summary>
        /// Vue model Documents
        /// </summary>
        public List<EntityDocument> Documents = new List<EntityDocument>();

        /// <summary>
        /// VueModel Signatures
        /// </summary>
        public List<VMSignatureItem> Signatures = new List<VMSignatureItem>();

        /// <summary>
        /// VueModel Evaluations
        /// </summary>
        public List<VMEvaluationItem> Evaluations = new List<VMEvaluationItem>();

        /// <summary>
        /// Vue model Formation
        /// </summary>
        public List<EntityIdea> FormationsToDo = new List<EntityIdea>();

        /// <summary>
        /// Vue model Formation
        /// </summary>
        public List<EntityIdea> FormationsCurrent = new List<EntityIdea>();

        /// <summary>
        /// Vue model Formation
        /// </summary>
        public List<EntityIdea> FormationsDone = new List<EntityIdea>();

        /// <summary>
        /// Job
        /// </summary>
        public string Job { get; set; }

        /// <summary>
        /// Evalue si l'utilsateur peu editer le profil
        /// </summary>
        public bool HandleEdit { get; set; }

        /// <summary>
        /// Onglet selectionné
        /// </summary>
        public string DefaultTab { get; set; }

        /// <summary>
        /// last 4 recommendations from project member
        /// </summary>
        public List<EntityIdea> LatestRecommended { get; set; } = new List<EntityIdea>();

        #endregion Properties

        #region Activity

        /// <summary>
        /// Nombre de formations en cours
        /// </summary>
        public int CountCurrent { get; set; }

        /// <summary>
        /// Nombre de formations terminées
        /// </summary>
        public int CountDone { get; set; }

        /// <summary>
        /// Connexion moyenne
        /// </summary>
        public string AverageConnexion { get; set; }

        /// <summary>
        /// Dernières ressources consultées
        /// </summary>
        public IEnumerable<EntityIdea> LatestConsultation { get; set; }

        #endregion Activity

        #region Ressources

        /// <summary>
        /// Resources the member authored, split into draft and published.
        /// </summary>
        public List<EntityIdea> DraftResources = new List<EntityIdea>();

        public List<EntityIdea> PublishedResources = new List<EntityIdea>();

        /// <summary>
        /// Resources the member co-authors, with the same draft and published split.
        /// </summary>
        public List<EntityIdea> CoAuthorDraftResources = new List<EntityIdea>();

        public List<EntityIdea> CoAuthorPublishedResources = new List<EntityIdea>();

        #endregion Ressources

        #region Badges

        /// <summary>
        /// Badges earned by the member; starts empty so the view can iterate it.
        /// </summary>
        public List<EntityBadge> Badges = new List<EntityBadge>();

        #endregion Badges

        #region Bookmarked

        /// <summary>
        /// Vue model Ressources
        /// </summary>
        public List<EntityIdea> Bookmarked = new List<EntityIdea>();

        /// <summary>
        /// Vue model Ressource bookmark
        /// </summary>
        public IEnumerable<EntityIdea> LatesBookmarked { get; set; }

        #endregion Bookmarked

        #region Community

        /// <summary>
        /// Vue model Community
        /// </summary>
        public List<EntityIdea> Communities = new List<EntityIdea>();

        /// <summary>
        /// Not initialised, so it is null unless a caller sets it.
        /// </summary>
        public Dictionary<int, string> CommunitiesList { get; set; }

        #endregion Community

        #region Organization

        /// <summary>
        /// Vue model Organization
        /// </summary>
        public List<EntityOrganization> Organizations = new List<EntityOrganization>();

        #endregion Organization

        #region Sous Vue Modèle

        /// <summary>
        /// VueModel Profil Edit
        /// </summary>
        public EditorForProfil ProfilEdit = new EditorForProfil();

        /// <summary>
        /// Vue model upload
        /// </summary>
        public VMFineUploader Uploader = new VMFineUploader();

        #endregion Sous Vue Modèle

        /// <summary>
        /// Gets or sets whether the user email is displayed.
        /// </summary>
        public bool DisplayUserEmail { get; set; }
    }

    /// <summary>
    /// One row of a member's received recommendations: the resource, who sent it and when.
    /// </summary>
    public class VMRecommendationProfil
    {
        public EntityIdea Resource { get; set; }
        public EntityPMember RecommendedFrom { get; set; }
        public DateTime RecommendationDate { get; set; }
    }
    /// <summary>
    /// Treats two recommendations as duplicates when they point at the same resource (same IdeaId),
    /// whoever sent them and whenever. Passing it to Distinct keeps only the first recommendation
    /// met for each resource.
    /// </summary>
    public class VMRecommandationProfilComparer : IEqualityComparer<VMRecommendationProfil>
    {
        /// <summary>
        /// Reads Resource on both sides without a null check, so an item whose Resource is null
        /// throws NullReferenceException here.
        /// </summary>
        public bool Equals(VMRecommendationProfil x, VMRecommendationProfil y)
        {
            return (x.Resource.IdeaId == y.Resource.IdeaId);
        }

        /// <summary>
        /// The hash is the resource's IdeaId, so it matches Equals. Two items with equal IdeaId
        /// always hash the same, and a null Resource throws here too.
        /// </summary>
        public int GetHashCode(VMRecommendationProfil obj)
        {
            return (obj.Resource.IdeaId);
        }
    }
    /// <summary>
    /// Viewmodel pour les resources d'un membre
    /// </summary>
    public class VMResources
    {
        /// <summary>
        /// Liste des ressources
        /// </summary>
        public List<EntityIdea> Resources = new List<EntityIdea>();
    }

    /// <summary>
    /// Viewmodel pour les points d'expérience.
    /// </summary>
    public class VMExperiencePoints
    {
        /// <summary>
        /// Gets or sets the experience points list.
        /// </summary>
        public List<EntityExperiencePoint> ExperiencePoints = new List<EntityExperiencePoint>();
    }
    /// <summary>
    /// Viewmodel pour les ressources d'un membre
    /// </summary>
    public class VMFormations
    {
        /// <summary>
        /// Formation yoi want
        /// </summary>
        public List<EntityIdea> FormationsToDo = new List<EntityIdea>();

        /// <summary>
        /// Formation that you're following
        /// </summary>
        public List<EntityIdea> FormationsCurrent = new List<EntityIdea>();

        /// <summary>
        /// Formation already followed.
        /// </summary>
        public List<EntityIdea> FormationsDone = new List<EntityIdea>();
    }

    /// <summary>
    /// Viewmodel pour les documents d'un membre
    /// </summary>
    public class VMDocuments
    {
        /// <summary>
        /// Liste de documents
        /// </summary>
        public List<EntityDocument> Documents = new List<EntityDocument>();
    }

    /// <summary>
    /// Viewmodel pour les commentaires d'un membre
    /// </summary>
    public class VMComments
    {
        /// <summary>
        /// Starts empty rather than null, so views can enumerate it when a member has no comments.
        /// </summary>
        public List<VMComment> Comments { get; set; } = new List<VMComment>();
    }

    /// <summary>
    /// One comment as displayed, with the per-context display switches and the current member's
    /// delete and pin rights.
    /// </summary>
    public class VMComment
    {
        /// <summary>
        /// Created entity comment
        /// </summary>
        public EntityComment Comment = new EntityComment();

        /// <summary>
        /// Display or not the resource title
        /// </summary>
        public bool DisplayResourceTitle { get; set; } = true;

        /// <summary>
        /// Display or not the writer name
        /// </summary>
        public bool DisplayAuthorName { get; set; } = true;

        /// <summary>
        /// Display or not the atachment.
        /// </summary>
        public bool DisplayAttachments { get; set; } = true;

        /// <summary>
        /// Detemine if the comment can be deleted by the project member.
        /// </summary>
        public bool CanDelete { get; set; }

        /// <summary>
        /// Determine if the comment can be pinned by the project member.
        /// </summary>
        public bool CanPin { get; set; }

        /// <summary>
        /// There is no parameterless constructor, so every instance comes through one of these two.
        /// This overload leaves CanPin at its default of false.
        /// </summary>
        public VMComment(EntityComment _comment, bool _displayResourceTitle, bool _displayAuthorName, bool _displayAttachments, bool _canDelete)
        {
            // Field and property initializers run before this body, so the empty EntityComment and
            // the true display flags are always replaced by the arguments.
            Comment = _comment;
            DisplayResourceTitle = _displayResourceTitle;
            DisplayAuthorName = _displayAuthorName;
            DisplayAttachments = _displayAttachments;
            CanDelete = _canDelete;
        }

        /// <summary>
        /// Same as the other overload, plus the pin right. Keep the two in step when adding a flag.
        /// </summary>
        public VMComment(EntityComment _comment, bool _displayResourceTitle, bool _displayAuthorName, bool _displayAttachments, bool _canDelete, bool _canPin)
        {
            Comment = _comment;
            DisplayResourceTitle = _displayResourceTitle;
            DisplayAuthorName = _displayAuthorName;
            DisplayAttachments = _displayAttachments;
            CanDelete = _canDelete;
            CanPin = _canPin;
        }
    }

    /// <summary>
    /// Viewmodel pour les ressources bookmarkées
    /// </summary>
    public class VMBookmarked
    {
        /// <summary>
        /// Liste de ressources bookmarkeés
        /// </summary>
        public List<EntityIdea> Bookmarked = new List<EntityIdea>();
    }

    /// <summary>
    /// A member's organisations together with the list control used to show them.
    /// </summary>
    public class VMOrganizations
    {
        public List<EntityOrganization> Organizations = new List<EntityOrganization>();
        /// <summary>
        /// Liste de résultat de l'organization
        /// </summary>
        public VMEntityList OrganizationList { get; set; }
    }

    #endregion Profil
}
