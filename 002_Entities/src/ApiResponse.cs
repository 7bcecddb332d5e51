namespace Entities
{
    /// <summary>
    /// Body of a Web API answer: Success, with ErrorMessage when it failed.
    /// </summary>
    public class ApiResponse
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class ApiResponse<T> : ApiResponse
    {
        public T Response { get; set; }
    }
}
