using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.ArticleBlock
{
    /// <summary>
    /// Interface du service de gestion des articles
    /// </summary>
    [ServiceContract]
    public interface IArticleService
    {
        /// <summary>
        /// Permet de récuperer un article via son identifiant
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ArticleDTO GetArticleById(int messageId);

        /// <summary>
        /// Permet de récuperer un article via son identifiant externe
        /// </summary>
        /// <param name="externalId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ArticleDTO GetArticleByExternalId(string externalId, int projectId);

        /// <summary>
        /// Permet de faire une recherche d'article
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortArticleDTO> SearchArticle(ArticleSearchDTO searchDTO);

        /// <summary>
        /// Permet de créer un article
        /// </summary>
        /// <param name="articleDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ArticleDTO CreateArticle(ShortArticleDTO articleDTO);

        /// <summary>
        /// Permet de mettre à jour un article
        /// </summary>
        /// <param name="articleDTO"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateArticle(ShortArticleDTO articleDTO);

        /// <summary>
        /// Permet de notifier l'ajout d'un article
        /// </summary>
        /// <param name="articleId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void Notify(int articleId);

        /// <summary>
        /// Permet de mettre à jour l'extension créée pour un article
        /// </summary>
        /// <param name="articleId"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void CreateOrUpdateExtProp(int articleId, string key, string value);

        /// <summary>
        /// Permet de supprimer l'extension créée pour un article
        /// </summary>
        /// <param name="articleId"></param>
        /// <param name="key"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void DeleteExtProp(int articleId, string key);
    }
}
