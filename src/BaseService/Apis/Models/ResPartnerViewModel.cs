using SERP.BaseService.Entities;
using SERP.ResContacts.Models;
using System.Collections.Generic;

namespace SERP.BaseService.Apis.Models
{
    /// <summary>
    /// A listed partner with its contacts.
    /// </summary>
    public class ResPartnerViewModel : ResPartnerEntity
    {
        public List<ResContactModel> ListResContact { get; set; }
    }
}
