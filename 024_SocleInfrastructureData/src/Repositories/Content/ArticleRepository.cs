using System.Collections.Generic;
using System.Linq;
using Socle.DomainModel.Content.ArticleBlock;
using Seedwork.Infrastructure.EF;
using Seedwork.DomainModel.Specifications;


namespace Socle.Infrastructure.Data.Repositories.Content
{
    /// <summary>
    /// Represents the Article repository implements interface IArticleRepository
    /// </summary>
    public class ArticleRepository : EFRepositoryBase<JaltaRelDbContext>, IArticleRepository
    {       
        public ArticleRepository(JaltaRelDbContext context) : base(context)
        {
        }

        /// <summary>
        /// Get a Article by id
        /// </summary>
        public Article GetArticleById(int messageId)
        {
            return this._context.Articles.Find(messageId);
        }

        /// <summary>
        /// Get a Article by messageExternalId, projectId
        /// </summary>
        public Article GetArticleByExternalId(string messageExternalId, int projectId)
        {
            // The lookup is scoped to a project, so the same external id may exist in other
            // projects. It returns null when nothing matches.
            return this._context.Articles.FirstOrDefault(m => m.ProjectId == projectId && m.ExternalId == messageExternalId);
        }

        /// <summary>
        /// Get a collection of Article considering a specification
        /// </summary>
        public IEnumerable<Article> SearchArticle(ISpecification<Article> specification)
        {
            return _context.Articles.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Create a Article
        /// </summary>
        public Article CreateArticle()
        {
            var message = this._context.Articles.Create();
            return this._context.Articles.Add(message);
        }

        /// <summary>
        /// Delete delete a messageExtProp from an Article
        /// </summary>
        public void DeleteMessageExtPro(ArticleExtProp messageExtProp)
        {
            // This does the same as DeleteArticleExtProp; both remove the property from the
            // ArticleExtProps set.
            this._context.ArticleExtProps.Remove(messageExtProp);
        }

        /// <summary>
        /// Delete an Article
        /// </summary>
        public void DeleteArticle(Article article)
        {
            // The article is only marked Deleted here. How its extension properties are handled
            // depends on the model's cascade settings.
            this._context.Articles.Remove(article);
        }

        /// <summary>
        /// Delete delete an articleExtProp from an Article
        /// </summary>
        public void DeleteArticleExtProp(ArticleExtProp articleExtProp)
        {
            this._context.ArticleExtProps.Remove(articleExtProp);
        }
    }
}
