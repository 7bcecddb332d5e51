namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for a rich-text (CKEditor) input.
    /// </summary>
    public class VMCkeditor
    {
    }
}
