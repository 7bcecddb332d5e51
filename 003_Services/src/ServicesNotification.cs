/*
 * Plain holder for a notification's message text and its URL; it has no behavior.
 */
namespace Services
{
    public class ServicesNotification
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

        public ServicesNotification()
        {
            
        }
    }
}
