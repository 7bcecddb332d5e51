/*
 * Reader contract: whole text, or the same text as pages of numbered lines. Accent marks are
 * stripped unless false is passed.
 */
namespace SeedworkInfrastructure.IO
{
    public interface IFile
    {
        /// <summary>
        /// 获取文档纯文本内容
        /// </summary>
        string GetContentText(bool removeDiacritics = true);

        /// <summary>
        /// 获取文档对象模型(文本格式)
        /// </summary>
        DocumentFile GetDocumentFile(bool removeDiacritics = true);
    }
}
