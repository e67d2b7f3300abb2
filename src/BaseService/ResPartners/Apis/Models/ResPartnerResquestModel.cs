using SERP.ResContacts.Models;
using System.Collections.Generic;

namespace SERP.BaseService.ResPartners.Apis.Models
{
    /// <summary>
    /// A partner to create (POST) or to replace (PUT), with the contacts to store on creation.
    /// </summary>
    public class ResPartnerResquestModel : ResPartnerPatchResquestModel
    {
        public bool IsSmallStreet { get; set; }
        public List<ResContactModel> ListResContact { get; set; }
    }
}
