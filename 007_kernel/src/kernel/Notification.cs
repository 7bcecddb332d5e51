/*
 * Holds a notification's text and link as two settable strings, with no behavior.
 */
namespace kernel
{
    public class Notification
    {
        public string Message
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }

        public Notification()
        {
        }
    }
}
