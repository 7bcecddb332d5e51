/*
 * Describes a link to a media file in the studio. It holds path, label, kind, position, window
 * level, flags and a value to compare. Name and Updatable are derived from the path on each read.
 * IsSame compares the value with the comparator.
 */
using kernel.Enums;
using System.IO;
namespace Models.Areas.Shared
{
    public class VMStudioConnector
    {
        public string Path { get; set; }
        public string Label { get; set; }
        public ModalityKind Kind { get; set; } = ModalityKind.Illustration;
        public int Position { get; set; }
        public int WindowLevel { get; set; }
        public bool CanDelete { get; set; } = true;
        public bool ReadOnly { get; set; }
        public string Value { get; set; }
        public string ComparatorValue { get; set; }
        /// <summary>
        /// Null when ComparatorValue is null; otherwise an ordinal, case-sensitive string
        /// comparison with Value.
        /// </summary>
        public bool? IsSame {  get { return ComparatorValue?.Equals(Value); } }


        public VMStudioConnector()
        {
        }

        public VMStudioConnector(string _path, string _label, int _position, int _windowLevel, ModalityKind _kind)
        {
            Path = _path;
            Label = _label;
            Position = _position;
            WindowLevel = _windowLevel;
            Kind = _kind;
        }

        /// <summary>
        /// Text after the last '/': "/media/img/a.png" gives "a.png"; a path ending in '/' gives
        /// "".
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Path)) return string.Empty;
                return Path.Split('/')[Path.Split('/').Length - 1];
            }
        }

        public bool Updatable
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Path) || Path.Contains("/thumbnails/") || Path.ToLower().Contains("http") || !Path.Contains("/media/")) return false;
                return true;
            }
        }
    }
}
