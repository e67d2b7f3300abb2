// Replacement of the maker's framework library (SERP.Framework.ApiUtils.Utils).
using SERP.Framework.ApiUtils.Responses;
using System.Collections.Generic;
using System.Linq;

namespace SERP.Framework.ApiUtils.Utils
{
    public static class ResponseUtils
    {
        public static ResponseObject<T> CreateResponseDeleteModel<T>(T deleted)
        {
            return new ResponseObject<T>(deleted) { Message = "Deleted" };
        }

        public static ResponseList<T> CreateResponseDeleteMulti<T>(IEnumerable<T> deleted)
        {
            return new ResponseList<T>(deleted.ToList()) { Message = "Deleted" };
        }
    }
}
