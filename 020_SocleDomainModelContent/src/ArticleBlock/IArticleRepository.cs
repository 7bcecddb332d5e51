/*
 * Storage contract for articles: lookup by id or by external id within a project, search by
 * specification, creation, and deletion of articles and of their extra properties.
 */
using System;
using System.Collections.Generic;

using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Content.ArticleBlock
{
    public interface IArticleRepository
    {
        Article GetArticleById(Int32 articleId);
        Article GetArticleByExternalId(String externalId, Int32 projectId);

        IEnumerable<Article> SearchArticle(ISpecification<Article> specification);

        Article CreateArticle();
        void DeleteArticle(Article article);
        void DeleteArticleExtProp(ArticleExtProp articleExtProp);
    }
}
