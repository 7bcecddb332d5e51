using Entities;
using kernel.Enums;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using System.Collections.Generic;
using System;

namespace Models.Areas.BackOffice
{
    #region Evaluation

    /// <summary>
    /// Viewmodel pour les informations statistiques d'une évaluations 
    /// </summary>
    public class VMEvaluationResponseView
    {
        /// <summary>
        /// Titre de la ressource
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// Id de la resource
        /// </summary>
        public int ResourceId { get; set; }

        /// <summary>
        /// Indique si l'évaluation est associée à un événement.
        /// </summary>
        public bool IsEvent { get; set; }

        /// <summary>
        /// Liste des evaluations chaudes
        /// </summary>
        public List<Tuple<int, string>> HotEvaluations { get; set; }

        /// <summary>
        /// Liste des evaluations à froid
        /// </summary>
        public List<Tuple<int,string>> ColdEvaluations { get; set; }
    }

    /// <summary>
    /// Viewmodel de statistiques sur l'évaluation
    /// </summary>
    public class VMEvaluationStatistics
    {
        /// <summary>
        /// Both Id and EvaluationInResourceId refer to an evaluation-in-resource record; the
        /// trailing comment says Id holds that id.
        /// </summary>
        public int Id { get; set; } //Id d'evaluationInResource

        /// <summary>
        /// A decimal ratio built from Views and Submissions; the scale is fixed by whoever computes
        /// it.
        /// </summary>
        public decimal CompletionRate { get; set; }

        public int Views { get; set; }

        public int Submissions { get; set; }

        /// <summary>
        /// Preformatted for display, not a duration value.
        /// </summary>
        public String AverageTime { get; set; }

        public int EvaluationInResourceId { get; set; }

        public String EvaluationTitle { get; set; }

        public List<EntityQuestion> Questions { get; set; }
    }
    
    /// <summary>
    /// ViewModel pour les lignes du tableau contenant les responses d'un projectMember à une evaluation 
    /// </summary>
    public class VMProjectMemberEvaluationResponse
    {
        /// <summary>
        /// Every column is a string, preformatted for display in the table.
        /// </summary>
        public string ResponseId { get; set; }
        public string ProjectMemberFullName { get; set; }
        public string ResponseDuration { get; set; }
        public string EvaluationTitle { get; set; }
        public string EvaluationFamily { get; set; }
        public string ResponseDate { get; set; }
    }
    #endregion

    #region Evaluation Family

    #region Question

    /// <summary>
    /// Viewmodel pour une question
    /// </summary>
    public class VMQuestion
    {
        /// <summary>
        /// Editeur pour mettre à jour la question
        /// </summary>
        public EditorForQuestion EditorForQuestion { get; set; }
    }

    #endregion Question

    #region Evaluation

    /// <summary>
    /// Viewmodel pour l'évaluation
    /// </summary>
    public class VMEvaluation
    {
        /// <summary>
        /// Liste pour les évaluations
        /// </summary>
        public VMEntityList Evaluations { get; set; }

        /// <summary>
        /// Titre de l'évaluation
        /// </summary>
        public VMTitle Title { get; set; }

        /// <summary>
        /// Page d'édition de l'évaluation
        /// </summary>
        public EditorForEvaluation EvaluationEdit { get; set; }
    }

    /*
     * VMEvaluationFamily, contient la liste des évaluations et l'evaluation en cours d'édition.
     * Sert à créer la page d'édition des évaluations.
     */

    /// <summary>
    /// Viewmodel pour la famille de l'évaluation
    /// </summary>
    public class VMEvaluationFamily
    {
        /// <summary>
        /// Liste pour les famiiles d'évaluation
        /// </summary>
        public VMEntityList EvaluationFamily { get; set; }

        /// <summary>
        /// Titre de la famille d'évaluation
        /// </summary>
        public VMTitle Title { get; set; }

        /// <summary>
        /// Page d'édition de la famille d'évaluation
        /// </summary>
        public EditorForEvaluationFamily EvaluationFamilyEdit { get; set; }

        /// <summary>
        /// Import de familles d'évaluation
        /// </summary>
        public EditorForDataImport EvaluationFamilyImport { get; set; } = new EditorForDataImport();
    }

    #endregion Evaluation

    #endregion Evaluation Family

    #region Media

    /// <summary>
    /// ViewModel pour un package téléchargeable avec iframe
    /// </summary>
    public class VMMediaIframePackage
    {
        /// <summary>
        /// Public fields created per instance, so the edit form, import form and title are never
        /// null on a new model.
        /// </summary>
        public EditorForIframePackage IframePackageEdit = new EditorForIframePackage();
        public EditorForMediaImport IframePackageImport = new EditorForMediaImport();
        public VMTitle Title = new VMTitle();
    }

    #endregion Media

    #region Simple page

    /// <summary>
    /// Viewmodel pour les pages simples
    /// </summary>
    public class VMSimplePage
    {
        /// <summary>
        /// Liste de pages simples.
        /// </summary>
        public VMEntityList SimplePages { get; set; }

        /// <summary>
        /// Titre de la page simple
        /// </summary>
        public VMTitle Title { get; set; }
        
        /// <summary>
        /// Page d'édition de la page simple
        /// </summary>
        public EditorForSimplePage SimplePageEdit { get; set; }
    }

    #endregion Simple page
}
