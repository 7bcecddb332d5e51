using System.Collections.Generic;
using System.Net;

namespace Entities
{
    /// <summary>
    /// Body of a JSON Web API answer: the data, the status with its name, and the errors.
    /// </summary>
    public class JsonApiResponse<T>
    {
        public T Data { get; set; }
        public HttpStatusCode Status { get; set; }
        public string StatusText { get; set; }
        public List<JsonApiResponseErrors> Errors { get; } = new List<JsonApiResponseErrors>();
    }

    public class JsonApiResponseErrors
    {
        public string Title { get; set; }
        public string Details { get; set; }
    }
}
