/*
 * Converts between article DTOs and Article domain entities, and turns an article search DTO into
 * an ArticleSearch query object. To create an entity, the code asks the repository for a blank
 * Article, sets the fields that are fixed at creation, then reuses UpdateArticle for every
 * editable field. On the DTO side, both short and full DTOs go through UpdateShortArticleDTO. On
 * write, notification targets are flattened into one NotificationId plus a one-letter
 * NotificationType, and on read they are expanded back into separate destination and member ids.
 */
namespace Socle.Application.Adapters
{
    using System;

    using Seedwork.CrossCutting.Extensions;

    using Socle.Contract.ArticleBlock;
    using Socle.DomainModel.Content.ArticleBlock;

    public class ArticleAdapter
    {
        private readonly ResourceAdapter _ideaAdapter;

        private readonly IArticleRepository _articleRepository;

        public ArticleAdapter(ResourceAdapter ideaAdapter, IArticleRepository articleRepository)
        {
            this._ideaAdapter = ideaAdapter;
            this._articleRepository = articleRepository;
        }

        #region ArticleSearch

        /// <summary>
        /// Only ExternalId and SortingPropertyName go through TrimOrNull; the project, notification
        /// filters, match flag, sort direction and paging values are copied unchanged.
        /// </summary>
        public ArticleSearch CreateArticleSearch(ArticleSearchDTO dto)
        {
            return new ArticleSearch
            {
                ProjectId = dto.ProjectId,
                ExternalId = dto.ExternalId.TrimOrNull(),
                NotificationDestinationId = dto.NotificationDestinationId,
                NotificationProjectMemberId = dto.NotificationProjectMemberId,
                Match = dto.Match,
                Ascending = dto.Ascending,
                PageIndex = dto.PageIndex,
                PageSize = dto.PageSize,
                SortingPropertyName = dto.SortingPropertyName.TrimOrNull()
            };
        }
        #endregion

        #region Article
        /// <summary>
        /// CreationDate, ProjectId and AuthorId are set only here. UpdateArticle never writes them,
        /// so a later edit cannot move an article to another project or author.
        /// </summary>
        public Article CreateArticle(ShortArticleDTO dto)
        {
            var article = this._articleRepository.CreateArticle();
            article.CreationDate = DateTime.Now;
            article.ProjectId = dto.ProjectId;
            article.AuthorId = dto.AuthorId;
            return UpdateArticle(dto, article);
        }

        /// <summary>
        /// Creation and plain edits both end up here, so UpdateDate is refreshed with local time on
        /// every call, including the first one.
        /// </summary>
        public Article UpdateArticle(ShortArticleDTO dto, Article entity)
        {
            entity.Illustration = dto.Illustration.TrimOrNull();
            entity.Title = dto.Title.TrimOrNull();
            entity.Content = dto.Content.TrimOrNull();
            entity.UpdateDate = DateTime.Now;
            entity.AllowComments = dto.AllowComments;

            // A destination list wins over a project member. A DTO with NotificationDestinationId
            // 5 and NotificationProjectMemberId 9 stores NotificationId 5 with type "L", and the 9
            // is dropped. With neither id set, the id is cleared and type "E" is stored.
            if (dto.NotificationDestinationId != null)
            {
                entity.NotificationId = dto.NotificationDestinationId;
                entity.NotificationType = "L";
            }
            else if (dto.NotificationProjectMemberId != null)
            {
                entity.NotificationId = dto.NotificationProjectMemberId;
                entity.NotificationType = "M";
            }
            else
            {
                entity.NotificationId = null;
                entity.NotificationType = "E";
            }

            entity.Illustration = dto.Illustration.TrimOrNull();
            entity.MessageType = dto.MessageType;
            entity.IsMission = dto.IsMission;

            return entity;
        }

        public ArticleDTO CreateArticleDTO(Article entity)
        {
            var dto = new ArticleDTO();
            // Each extended property becomes a dictionary entry whose value is Value, or LongValue
            // boxed as object when Value is null. ExtProps are filled before the shared mapping,
            // which does not touch them.
            entity.ExtProps.ForEach(propExt =>
                {
                    dto.ExtProps.Add(propExt.Key, propExt.Value ?? ((object)propExt.LongValue));
                });
            // The cast cannot fail, because UpdateShortArticleDTO returns the same ArticleDTO
            // instance it was given.
            return UpdateShortArticleDTO(entity, dto) as ArticleDTO;
        }

        public ShortArticleDTO CreateShortArticleDTO(Article entity)
        {
            return UpdateShortArticleDTO(entity, new ShortArticleDTO());
        }

        public ShortArticleDTO UpdateShortArticleDTO(Article entity, ShortArticleDTO dto)
        {
            dto.CreationDate = entity.CreationDate;
            dto.Illustration = entity.Illustration;
            dto.Id = entity.Id;
            dto.ProjectId = entity.ProjectId;
            dto.AllowComments = entity.AllowComments;
            dto.AuthorId = entity.AuthorId;
            dto.Content = entity.Content;
            // This first copies NotificationId into the member slot, and the type check below
            // corrects it. For type "L", id 5 becomes NotificationDestinationId 5 and the member
            // slot is cleared. For "E" or any other type, the member slot keeps whatever
            // NotificationId holds.
            dto.NotificationProjectMemberId = entity.NotificationId;

            if (entity.NotificationType == "L")
            {
                dto.NotificationDestinationId = entity.NotificationId; //on peut l'envoyer qu'à une liste
                dto.NotificationProjectMemberId = null;
            }
            else if (entity.NotificationType == "M" || entity.NotificationType == "P")
            {
                dto.NotificationProjectMemberId = entity.NotificationId;
            }

            dto.Illustration = entity.Illustration;
            dto.IsMission = entity.IsMission;
            dto.MessageType = entity.MessageType;
            dto.ParentId = entity.ParentId;
            dto.Title = entity.Title;
            dto.UpdateDate = entity.UpdateDate;
            return dto;
        }
        #endregion
    }

}
