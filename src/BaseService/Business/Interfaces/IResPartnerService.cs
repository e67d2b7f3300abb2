using SERP.BaseService.Apis.Models;
using SERP.BaseService.Entities;
using SERP.Framework.ApiUtils.Responses;
using SERP.ResContacts.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SERP.BaseService.Business.Interfaces
{
    /// <summary>
    /// Partners of an application: every call is scoped by the application id.
    /// </summary>
    public interface IResPartnerService
    {
        Task<ResponsePagination<ResPartnerViewModel>> GetAllAsync(Guid applicationId, ResPartnerQueryModel query);
        Task<ResPartnerEntity> FindAsync(Guid applicationId, Guid id);
        Task<ResPartnerEntity> FindByCodeAsync(Guid applicationId, string code);
        Task<ResPartnerEntity> FindByUserIdAsync(Guid applicationId, Guid userId);
        /// <summary>True when no partner of the application other than <paramref name="id"/> has the code.</summary>
        Task<bool> IsCodeAvailable(Guid applicationId, Guid? id, string code);
        /// <summary>Inserts a new partner or updates a stored one, stamped with the actor.</summary>
        Task<ResPartnerEntity> SaveAsync(Guid applicationId, ResPartnerEntity resPartner, Guid actorId);
        /// <summary>As SaveAsync, and stores the contacts under the partner in the same save.</summary>
        Task<ResPartnerEntity> SaveWithResContactAsync(Guid applicationId, ResPartnerEntity resPartner, List<ResContactModel> resContacts, Guid actorId);
        Task<ResPartnerEntity> DeleteAsync(Guid applicationId, Guid id);
        Task<List<ResPartnerEntity>> DeleteAsync(Guid applicationId, Guid[] ids);
    }
}
