// Replacement of the maker's framework library (SERP.Framework.ApiUtils.Responses).
using System.Collections.Generic;

namespace SERP.Framework.ApiUtils.Responses
{
    public class ResponseBase
    {
        public int Code { get; set; } = 200;
        public string Message { get; set; } = "Success";
    }

    public class ResponseObject<T> : ResponseBase
    {
        public T Data { get; set; }

        public ResponseObject(T data) { Data = data; }
    }

    public class ResponseList<T> : ResponseBase
    {
        public List<T> Data { get; set; }

        public ResponseList(List<T> data) { Data = data; }
    }

    public class ResponsePagination<T> : ResponseList<T>
    {
        public int Page { get; set; }
        public int Size { get; set; }
        public int TotalCount { get; set; }

        public ResponsePagination(List<T> data, int page, int size, int totalCount) : base(data)
        {
            Page = page;
            Size = size;
            TotalCount = totalCount;
        }
    }
}
