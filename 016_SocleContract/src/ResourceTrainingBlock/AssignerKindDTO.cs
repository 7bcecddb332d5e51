namespace Socle.Contract.ResourceTrainingBlock
{
    /// <summary>
    /// What an assignment came through, stored as an int in AssignerKind (IdeaAsgn.AssignerKind).
    /// </summary>
    public enum AssignerKindDTO
    {
        Destination = 1,
        Organization = 2
    }
}
