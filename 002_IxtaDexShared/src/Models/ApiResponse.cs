using System.Collections.Generic;
using IxtaDex.Shared.Helpers;

namespace IxtaDex.Shared.Models
{
    /// <summary>
    /// Outcome of a service call without a payload. The services report success in different
    /// ways (Status, IsError, IsSuccess, HttpCode...), so each flag is kept as sent and none is
    /// derived from another.
    /// </summary>
    public class ApiResponse
    {
        /// <summary>
        /// Result code of the call; 1 means success.
        /// </summary>
        public int Status { get; set; }
        public string StatusMessage { get; set; }
        public int HttpCode { get; set; }
        public string Message { get; set; }
        public string Description { get; set; }
        public bool IsError { get; set; }
        public bool IsSuccess { get; set; }
        public bool IsSuccessful { get; set; }
        public bool IsSuccessStatus { get; set; }
        public ApiError Error { get; set; }
        public string ResponseResult { get; set; }
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// Outcome of a service call with its payload. Data and Result both carry the payload, under
    /// the name each service uses; GenericResult and ResultData carry list payloads.
    /// </summary>
    public class ApiResponse<T> : ApiResponse
    {
        public T Data { get; set; }
        public T Result { get; set; }
        public List<T> GenericResult { get; set; }
        public List<T> ResultData { get; set; }

        /// <summary>
        /// Takes the given value as this response's data and keeps it under the key in the
        /// shared store (GeneralHelper.StoredData).
        /// </summary>
        public void StoreData(string key, T data)
        {
            Data = data;
            GeneralHelper.StoreData(key, data);
        }
    }

    /// <summary>
    /// Error detail returned with a failed call.
    /// </summary>
    public class ApiError
    {
        public string Message { get; set; }
    }
}
