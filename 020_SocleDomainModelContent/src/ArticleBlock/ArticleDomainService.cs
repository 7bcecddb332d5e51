using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Business;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Content.ArticleBlock
{
    public class ArticleDomainService
    {
        private readonly IArticleRepository _articleRepository;
        private readonly ProjectDomainService _projectDomainService;

        public ArticleDomainService(IArticleRepository articleRepository, ProjectDomainService projectDomainService)
        {
            _articleRepository = articleRepository;
            _projectDomainService = projectDomainService;
        }

        /// <summary>
        /// Detaches the property from the article, then hands it to the repository so the stored
        /// row is removed too.
        /// </summary>
        public void DeleteExtProp(Article article, string key)
        {
            // Yields null when no property has this key; call Article.ValidateDeleteExtProp first.
            var prop = article.DeleteExtProp(key);

            _articleRepository.DeleteArticleExtProp(prop);
        }

        /// <summary>
        /// An article sent to everyone in its project (NotificationType "E") goes out through the
        /// project's notifications as a new message (NMES), as a new message does on the legacy
        /// side; one sent to a list or a member does not.
        /// </summary>
        public void Notify(Article article)
        {
            if (article.NotificationType == "E")
                _projectDomainService.Notify(article.Project, "NMES", article.Id);
        }
    }
}
