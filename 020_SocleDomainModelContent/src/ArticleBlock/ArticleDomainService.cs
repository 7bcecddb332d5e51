using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Business;

namespace Socle.DomainModel.Content.ArticleBlock
{
    public class ArticleDomainService
    {
        private readonly IArticleRepository _articleRepository;

        public ArticleDomainService(IArticleRepository articleRepository)
        {
            _articleRepository = articleRepository;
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
    }
}
