namespace RALVONO.Mobile.Models.EndPointModels.ResponseModels
{
    /// <summary>
    /// Result of a call through Helper: the body on success, the server's message on failure.
    /// </summary>
    public class HttpResult
    {
        public bool IsSuccess { get; set; }

        public string Data { get; set; }

        public string ErrorMessage { get; set; }
    }
}
