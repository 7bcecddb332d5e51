/*
 * Holds a destination picker: a list box, the chosen destination, an organization tree that is
 * created by default, a guest-mode flag and a hidden id.
 */
namespace Models.Areas.Shared
{
    public class VMDestinations
    {
        public VMListBox List { get; set; }
        public string SelectedDestination { get; set; }
        public VMOrganizationTree Organizations { get; set; } = new VMOrganizationTree();
        public bool DisplayGuestMode { get; set; }
        public int HiddenId { get; set; }
    }
}
