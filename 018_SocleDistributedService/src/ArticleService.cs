/*
 * Exposes the article contract by forwarding every operation to another IArticleService
 * implementation, resolved from the base class's child Unity container. Each method hands the
 * inner method and its arguments to the inherited InvokeService, so no call reaches the inner
 * service directly. The class keeps no state besides that one reference.
 */
using log4net;
using Unity;
using Socle.Contract.ArticleBlock;
using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.DistributedService
{
    public class ArticleService : AbstractDistributedService, IArticleService
    {
        /// <summary>
        /// Inner implementation of the same contract, fixed at construction. The container must map
        /// IArticleService to some other type; if it resolved to ArticleService itself, this
        /// constructor would build another ArticleService and recurse.
        /// </summary>
        private readonly IArticleService _articleService;

        static ArticleService()
        {
            Logger = LogManager.GetLogger(typeof(ArticleService));
        }

        public ArticleService()
            : base()
        {
            // base() has already run by this point, so _childContainer is set before it is used
            // here.
            _articleService = _childContainer.Resolve<IArticleService>();
        }

        public ArticleDTO GetArticleById(int articleId)
        {
            return InvokeService<int, ArticleDTO>(_articleService.GetArticleById, articleId);
        }

        public ArticleDTO GetArticleByExternalId(string externalId, int projectId)
        {
            return InvokeService<string, int, ArticleDTO>(_articleService.GetArticleByExternalId, externalId, projectId);
        }

        public List<ShortArticleDTO> SearchArticle(ArticleSearchDTO messageSearchDTO)
        {
            return InvokeService<ArticleSearchDTO, List<ShortArticleDTO>>(_articleService.SearchArticle, messageSearchDTO);
        }

        public ArticleDTO CreateArticle(ShortArticleDTO articleDTO)
        {
            return InvokeService<ShortArticleDTO, ArticleDTO>(_articleService.CreateArticle, articleDTO);
        }

        public void Notify(int messageId)
        {
            InvokeService<int>(_articleService.Notify, messageId);
        }

        public void CreateOrUpdateExtProp(int messageId, string key, string value)
        {
            InvokeService<int, string, string>(_articleService.CreateOrUpdateExtProp, messageId, key, value);
        }

        public void DeleteExtProp(int messageId, string key)
        {
            InvokeService<int, string>(_articleService.DeleteExtProp, messageId, key);
        }

        public void UpdateArticle(ShortArticleDTO articleDTO)
        {
            InvokeService<ShortArticleDTO>(_articleService.UpdateArticle, articleDTO);
        }
    }
}
