using System;
using System.Collections.Generic;
using System.Linq;
using Socle.Contract.ArticleBlock;
using Socle.Application.Adapters;
using Socle.DomainModel.Content.ArticleBlock;
using Seedwork.CrossCutting.Extensions;
using Socle.DomainModel.Content.ResourceBlock;
using Seedwork.Infrastructure.Data;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Specifications;

namespace Socle.Application.Services
{
    /// <summary>
    /// Service sur les articles
    /// </summary>
    public class ArticleApplicationService : IArticleService
    {
        private readonly IResourceRepository _ideaRepository;
        private readonly IArticleRepository _articleRepository;
        private readonly ArticleDomainService _articleDomainService;
        private readonly ArticleAdapter _articleAdapter;
        private readonly IUnitOfWork _unitOfWork;


        public ArticleApplicationService(IResourceRepository ideaRepository, IArticleRepository articleRepository,
                    ArticleDomainService articleDomainService, ArticleAdapter articleAdapter, IUnitOfWork unitOfWork)
        {
            _ideaRepository = ideaRepository;
            _articleRepository = articleRepository;
            _articleDomainService = articleDomainService;
            _articleAdapter = articleAdapter;
            _unitOfWork = unitOfWork;
        }

        #region IArticleService Members

        /// <summary>
        /// Récupérer un article via son identifiant
        /// </summary>
        /// <param name="articleId">L'identifiant</param>
        /// <returns></returns>         
        public ArticleDTO GetArticleById(int articleId)
        {
            Article article = _articleRepository.GetArticleById(articleId);
            // A missing article is a business error with code DATA_NOT_FOUND, not a null result.
            article.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Article", articleId);
            return _articleAdapter.CreateArticleDTO(article);
        }

        /// <summary>
        /// Récupérer un article via son identifiant externe
        /// </summary>
        /// <param name="externalId">L'identifiant externe</param>
        /// <param name="projectId">L'id du projet à qui appartient l'article</param>
        /// <returns></returns>        
        public ArticleDTO GetArticleByExternalId(string externalId, int projectId)
        {
            // Trimming first means a blank or whitespace-only id becomes null and is rejected as
            // an argument error, rather than reaching the repository.
            externalId = externalId.TrimOrNull();
            externalId.ThrowArgumentExceptionIfNull("externalId");

            // externalId is already trimmed and non-null here, so this second TrimOrNull changes
            // nothing; the lookup is scoped to projectId, so the same external id may exist in
            // other projects.
            Article article = _articleRepository.GetArticleByExternalId(externalId.TrimOrNull(), projectId);
            article.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Article", externalId, projectId);
            return _articleAdapter.CreateArticleDTO(article);
        }

        /// <summary>
        /// Recherche d'article
        /// </summary>
        /// <param name="searchDTO">Objet contenant les éléments de recherche</param>
        /// <returns></returns>        
        public List<ShortArticleDTO> SearchArticle(ArticleSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            ISpecification<Article> articleSearchSpecification =
                ArticleSpecification.SearchArticle(_articleAdapter.CreateArticleSearch(searchDTO));

            // An empty search result yields an empty list, never null.
            return _articleRepository.SearchArticle(articleSearchSpecification).Select(m =>
            {
                return _articleAdapter.CreateShortArticleDTO(m);
            }).ToList();
        }


        /// <summary>
        /// Création d'un article
        /// </summary>
        /// <param name="articleDTO">Les informations pour la création de l'article</param>
        /// <returns></returns>     
        public ArticleDTO CreateArticle(ShortArticleDTO articleDTO)
        {
            articleDTO.ThrowArgumentExceptionIfNull("articleDTO");
            // A creation request must not carry an Id; a non-null Id is rejected before anything
            // is built, so updates cannot slip through this path.
            articleDTO.Id.ThrowArgumentExceptionIfNotNull("Id");
            articleDTO.ProjectId.ThrowArgumentExceptionIfNull("ProjectId");

            Article article = _articleAdapter.CreateArticle(articleDTO);

            // Validation runs before Commit, so a business error throws and nothing built by the
            // adapter is committed through this call.
            article.Validate().ThrowBusinessExceptionIfError();

            // The article is only returned after Commit, so any identifier assigned on save is
            // present in the returned DTO.
            _unitOfWork.Commit();

            return _articleAdapter.CreateArticleDTO(article);
        }

        /// <summary>
        /// Mise à jour d'un article
        /// </summary>        
        /// <param name="articleDTO">Les informations à mettre à jour</param>        
        public void UpdateArticle(ShortArticleDTO articleDTO)
        {
            articleDTO.ThrowArgumentExceptionIfNull("articleDTO");
            // Id is nullable on ShortArticleDTO; this check is what makes Id.Value below safe to
            // read.
            articleDTO.Id.ThrowArgumentExceptionIfNull("Id");

            Article article = _articleRepository.GetArticleById(articleDTO.Id.Value);
            article.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Article", articleDTO.Id);

            // The adapter copies the DTO onto the loaded article before validation, so the rules
            // are checked against the merged state, not the raw input.
            _articleAdapter.UpdateArticle(articleDTO, article);

            article.Validate().ThrowBusinessExceptionIfError();

            // Update returns nothing; callers that need the stored state must read the article
            // again.
            _unitOfWork.Commit();
        }


        /// <summary>
        /// Création ou mise à jour d'une propriété
        /// Si la propriété n'existe pas, elle sera crée sinon une mise a jour sera effectuée
        /// </summary>
        /// <param name="articleId">Identifiant de l'article</param>
        /// <param name="key">Nom de la propriété</param>
        /// <param name="value">Valeur de la propriété</param>        
        public void CreateOrUpdateExtProp(int articleId, string key, string value)
        {
            key.ThrowArgumentExceptionIfNull("key");
            // Only null is rejected here; an empty key or value reaches the article unchanged.
            value.ThrowArgumentExceptionIfNull("value");

            Article article = _articleRepository.GetArticleById(articleId);
            article.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Article", articleId);

            // The value is passed as object so the object-typed overload is used; the article
            // decides whether this adds a new property or replaces the existing one for the key.
            article.CreateOrUpdateExtProp(key, (object)value);

            _unitOfWork.Commit();
        }


        /// <summary>
        /// Suppression d'une propriété
        /// </summary>
        /// <param name="articleId">Identifiant de l'article</param>
        /// <param name="key">Nom de la propriété</param>        
        public void DeleteExtProp(int articleId, string key)
        {
            key.ThrowArgumentExceptionIfNull("key");

            Article article = _articleRepository.GetArticleById(articleId);
            article.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Article", articleId);

            // The article checks the removal first; on error nothing is removed and nothing is
            // committed.
            article.ValidateDeleteExtProp(key).ThrowBusinessExceptionIfError();

            // Removal goes through the domain service, not the article, after the article-level
            // check has passed.
            _articleDomainService.DeleteExtProp(article, key);

            _unitOfWork.Commit();
        }

        #endregion


        #region IApplicationService Members

        /// <summary>
        /// Notifie l'ajout d'un article
        /// </summary>
        /// <param name="messageId">Identifiant de l'article</param>
        public void Notify(int messageId)
        {
            Article article = _articleRepository.GetArticleById(messageId);
            article.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Article", messageId);

            // The notifications are queued by the project's procedures, which write at once:
            // nothing is left for the unit of work to commit.
            _articleDomainService.Notify(article);
        }
        #endregion
    }
}
