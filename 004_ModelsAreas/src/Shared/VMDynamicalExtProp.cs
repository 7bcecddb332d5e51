namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for the dynamical extended properties of an edited item.
    /// </summary>
    public class VMDynamicalExtProp
    {
    }
}
