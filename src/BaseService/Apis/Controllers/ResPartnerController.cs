/*
 * Exposes HTTP endpoints to list, look up, create, update, patch and delete partner records, each
 * scoped to an application id. Every action hands a delegate to the base class's ExecuteFunction,
 * which supplies the requesting user and an optional application id; the delegate uses that id
 * when present and otherwise falls back to the user's own ApplicationId. Reads go straight to
 * IResPartnerService. Writes run in a fixed order: validate (code availability, record existence),
 * save through the service, record an audit event with ILoggingService, and broadcast the saved or
 * deleted entity to connected clients through the broadcaster. Because logging and broadcasting
 * read values from the service's result, they only happen after a save or delete has returned, and
 * an exception at any earlier step skips both.
 */
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using SERP.BaseService.Apis.Models;
using SERP.BaseService.Business.Interfaces;
using SERP.BaseService.Entities;
using SERP.BaseService.ResPartners.Apis.Models;
using SERP.Framework.ApiUtils.Authentication;
using SERP.Framework.ApiUtils.Controllers;
using SERP.Framework.ApiUtils.Responses;
using SERP.Framework.ApiUtils.Utils;
using SERP.Framework.Common;
using SERP.Framework.Logging;
using SERP.Framework.Logging.Business.Enums;
using SERP.Framework.SignalRUtils;
using SERP.Framework.SignalRUtils.Enums;
using SERP.ResContacts.Models;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace SERP.BaseService.Apis.Controllers
{
    /// <summary>
    /// The route template puts the API version in the path, so with version 1.0 a lookup by code is
    /// served at v1.0/res-partner/bycode/{code}.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/res-partner")]
    [ApiController]
    public class ResPartnerController : ApiControllerBase
    {
        /// <summary>
        /// Partner service used for queries, code-availability checks, saves and deletes.
        /// </summary>
        private readonly IResPartnerService _resPartnerService;
        /// <summary>
        /// Audit logger called once after every successful create, update, patch or delete.
        /// </summary>
        private readonly ILoggingService _loggingService;
        private readonly Microsoft.Extensions.Hosting.IHostEnvironment _hostEnvironment;
        /// <summary>
        /// Pushes the result of every successful write to all clients of the same application,
        /// tagged with the kind of change.
        /// </summary>
        private readonly IBoastcaster<ResPartnerEntity> _resPartnerBoastcaster;

        /// <summary>
        /// The framework logger goes only to the base controller; the other dependencies are kept
        /// for the actions.
        /// </summary>
        public ResPartnerController(IResPartnerService resPartnerService, IBoastcaster<ResPartnerEntity> resPartnerBoastcaster, ILoggingService loggingService, Microsoft.Extensions.Hosting.IHostEnvironment hostEnvironment, Microsoft.Extensions.Logging.ILogger<ResPartnerController> logger) : base(logger)
        {
            _resPartnerService = resPartnerService;
            _hostEnvironment = hostEnvironment;
            _resPartnerBoastcaster = resPartnerBoastcaster;
            _loggingService = loggingService;
        }

        /// <summary>
        /// Get ResPartner with pagination by filter
        /// </summary>
        /// <param name="page">page index</param>
        /// <param name="size">page size</param>
        /// <param name="sort">sort criteria</param>
        /// <param name="filter">filter criteria</param>
        /// <returns></returns>
        [HttpGet("filter")]
        [Obsolete("Use api without filter instead.")]
        [ProducesResponseType(typeof(ResponsePagination<ResPartnerEntity>), 200)]
        public async Task<IActionResult> GetFilter([FromQuery] int page = 1, [FromQuery] int size = 20, [FromQuery] string sort = "", [FromQuery] string filter = "{ }")
        {
            // Forwards to GetAll with isSmallStreet set to null and type left at its empty
            // default, so this older route filters only by the JSON filter, paging and sort.
            return await GetAll(null, page, size, sort, filter: filter);
        }

        /// <summary>
        /// Get ResPartner with pagination by filter
        /// </summary>
        /// <param name="page">page index</param>
        /// <param name="isSmallStreet">is-small-street</param>
        /// <param name="size">page size</param>
        /// <param name="sort">sort criteria</param>
        /// <param name="filter">filter criteria</param>
        /// <param name="type">type = "customer" | "supplier" | "employee"</param>
        /// <returns></returns>
        [HttpGet()]
        [ProducesResponseType(typeof(ResponsePagination<ResPartnerViewModel>), 200)]
        public async Task<IActionResult> GetAll([FromQuery]bool? isSmallStreet, [FromQuery] int page = 1, [FromQuery] int size = 20, [FromQuery] string sort = "",
            [FromQuery] string type = "", [FromQuery] string filter = "{ }")
        {
            // The lambda's return value is the service result; ExecuteFunction receives the
            // delegate and supplies the user and optional application id.
            return await ExecuteFunction(async (RequestUser user, Guid? applicationId) =>
            {
                // The filter query value is JSON text turned into the query model; the default "{
                // }" gives a model with no criteria set. System.Text.Json matches property names
                // case-sensitively by default, so keys must match the model's property casing, and
                // malformed JSON throws a JsonException inside the delegate.
                var queryModel = JsonSerializer.Deserialize<ResPartnerQueryModel>(filter);

                // Paging and sort are assigned after deserialization, so query-string values
                // override any same-named keys in the filter JSON; for example filter
                // {"PageSize":50} with size=20 queries with a page size of 20.
                queryModel.Sort = sort;
                queryModel.PageSize = size;
                queryModel.CurrentPage = page;

                // Type and IsSmallStreet are overwritten the same way; an omitted type reaches the
                // service as an empty string and an omitted isSmallStreet as null.
                queryModel.Type = type;
                queryModel.IsSmallStreet = isSmallStreet;

                // An application id supplied by ExecuteFunction takes precedence over the one on
                // the user.
                return await _resPartnerService.GetAllAsync(applicationId ?? user.ApplicationId, queryModel);
            });
        }

        [HttpGet("bycode/{code}")]
        [ProducesResponseType(typeof(ResponseObject<ResPartnerEntity>), 200)]
        public async Task<IActionResult> GetByCode(string code)
        {
            return await ExecuteFunction(async (RequestUser user, Guid? applicationId) =>
            {
                // Code lookup is limited to the resolved application, so the same code in another
                // application is not found here.
                return await _resPartnerService.FindByCodeAsync(applicationId ?? user.ApplicationId, code);
            });
        }

        [HttpGet("byuserid/{userid}")]
        [ProducesResponseType(typeof(ResponseObject<ResPartnerEntity>), 200)]
        public async Task<IActionResult> GetByUserId(Guid userid)
        {
            return await ExecuteFunction(async (RequestUser user, Guid? applicationId) =>
            {
                // Finds the partner linked to the given user id, within the resolved application.
                return await _resPartnerService.FindByUserIdAsync(applicationId ?? user.ApplicationId, userid);
            });
        }

        [HttpGet("{id}")]
        [ProducesResponseType(typeof(ResponseObject<ResPartnerEntity>), 200)]
        public async Task<IActionResult> Get(Guid id)
        {
            return await ExecuteFunction(async (RequestUser user, Guid? applicationId) =>
            {
                // Same id lookup that Update, UpdatePatch and Delete use before changing a record.
                return await _resPartnerService.FindAsync(applicationId ?? user.ApplicationId, id);
            });
        }

        /// <summary>
        /// Create new ResPartner
        /// </summary>
        /// <param name="model">model to create new ResPartner</param>
        /// <returns></returns>
        [HttpPost]
        [ProducesResponseType(typeof(ResponseObject<ResPartnerEntity>), 200)]
        public async Task<IActionResult> Create([FromBody] ResPartnerResquestModel model)
        {
            // Create validates the code, maps the request onto a new entity, saves it (with
            // contacts when any are given), then logs and broadcasts.
            return await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                // Resolved once so the code check, save, audit event and broadcast all use the
                // same application.
                var appId = applicationId ?? actor.ApplicationId;

                // check code exists
                var isCodeAvailble = await _resPartnerService.IsCodeAvailable(appId, null, model.Code);
                // The check passes null as the record id, so the code counts as taken if any
                // partner in the application already uses it; the exception stops the request
                // before anything is mapped or saved.
                if (!isCodeAvailble)
                    throw new ArgumentException("CodeExists");

                // create resPartner
                var resPartner = AutoMapperUtils.GetIgnoreNullMapper<ResPartnerResquestModel, ResPartnerEntity>().Map<ResPartnerResquestModel, ResPartnerEntity>(model);

                // Declared before the branch so both save paths assign the one result that logging
                // and broadcasting use.
                ResPartnerEntity res;

                // A null or empty contact list takes the plain SaveAsync path; only a list with at
                // least one contact uses the save that also stores contacts.
                if (model.ListResContact != null && model.ListResContact.Any())
                {
                    res = await _resPartnerService.SaveWithResContactAsync(appId, resPartner, model.ListResContact, actor.UserId);
                } else
                {
                    res = await _resPartnerService.SaveAsync(appId, resPartner, actor.UserId);
                }

                // Uses the saved entity's Id and Name, so a partner named ABC is logged with the
                // message CreateResPartner[ABC].
                _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.Create, "ResPartnerEntity", res.Id.ToString(), $"CreateResPartner[{res.Name}]");
                // Broadcast happens after the audit event and carries the saved entity with the
                // AddComplete action.
                await _resPartnerBoastcaster.BoardcastToEveryone(appId, SignalActionEnum.AddComplete, res);
                return res;
            });
        }

        /// <summary>
        /// Update an new ResPartner
        /// </summary>
        /// <param name="id">ResPartner Id</param>
        /// <param name="model">model to update ResPartner</param>
        /// <returns></returns>
        [HttpPut("{id}")]
        [ProducesResponseType(typeof(ResponseObject<ResPartnerEntity>), 200)]
        public async Task<IActionResult> Update(Guid id, [FromBody] ResPartnerResquestModel model)
        {
            // Full update: the request body is mapped over the stored entity, so this path differs
            // from the field-by-field merge in UpdatePatch.
            return await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                // Same application resolution as Create, reused for every step below.
                var appId = applicationId ?? actor.ApplicationId;

                // check code exists
                var isCodeAvailble = await _resPartnerService.IsCodeAvailable(appId, id, model.Code);
                // Unlike Create, the id being updated is passed to the availability check. The
                // code check runs before the existence check, so an unknown id whose requested
                // code is already taken fails with CodeExists rather than ResPartnerNotFound.
                if (!isCodeAvailble)
                    throw new ArgumentException("CodeExists");

                // get resPartner
                var resPartner = await _resPartnerService.FindAsync(appId, id);
                // A missing record stops the update before any mapping, so nothing is saved.
                if (resPartner == null)
                    throw new ArgumentException("ResPartnerNotFound");

                // update resPartner
                resPartner = AutoMapperUtils.GetMapper<ResPartnerResquestModel, ResPartnerEntity>().Map<ResPartnerResquestModel, ResPartnerEntity>(model, resPartner);
                // Reassigned after mapping so that, whatever the mapping wrote to Id, the save
                // targets the record named in the route.
                resPartner.Id = id;

                // save resPartner
                var res = await _resPartnerService.SaveAsync(appId, resPartner, actor.UserId);

                // Logged as an Update event using the saved entity's Id and Name.
                _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.Update, "ResPartnerEntity", res.Id.ToString(), $"UpdateResPartner[{res.Name}]");
                // Clients receive the saved entity with the UpdateComplete action.
                await _resPartnerBoastcaster.BoardcastToEveryone(appId, SignalActionEnum.UpdateComplete, res);
                return res;
            });
        }

        /// <summary>
        /// Partial update: only fields the body actually supplies are copied onto the stored
        /// record, then it is saved, logged and broadcast like a full update.
        /// </summary>
        [HttpPatch("{id}")]
        [ProducesResponseType(typeof(ResponseObject<ResPartnerEntity>), 200)]
        public async Task<IActionResult> UpdatePatch(Guid id, [FromBody] ResPartnerPatchResquestModel model)
        {
            return await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                // Same application resolution as the other write actions.
                var appId = applicationId ?? actor.ApplicationId;

                // check code exists
                if (!string.IsNullOrEmpty(model.Code))
                {
                    // The code check runs only when a non-empty code is sent, since an omitted
                    // code leaves the stored code unchanged.
                    var isCodeAvailble = await _resPartnerService.IsCodeAvailable(appId, id, model.Code);
                    if (!isCodeAvailble)
                        throw new ArgumentException("CodeExists");
                }


                // get resPartner
                var resPartner = await _resPartnerService.FindAsync(appId, id);
                // Checked after the optional code check, so a taken code is reported before a
                // missing record.
                if (resPartner == null)
                    throw new ArgumentException("ResPartnerNotFound");

                // update resPartner

                if (!string.IsNullOrEmpty(model.Code)) { resPartner.Code = model.Code; }
                // String fields are copied only when non-empty and nullable fields only when
                // non-null, so this endpoint cannot clear a field: sending "" or null leaves the
                // stored value as it was.
                if (!string.IsNullOrEmpty(model.Name)) { resPartner.Name = model.Name; }
                if (model.CompanyId != null) { resPartner.CompanyId = model.CompanyId; }
                if (model.Date != null) { resPartner.Date = model.Date; }
                if (!string.IsNullOrEmpty(model.DisplayName)) { resPartner.DisplayName = model.DisplayName; }
                if (!string.IsNullOrEmpty(model.Title)) { resPartner.Title = model.Title; }
                if (model.ParentId != null) { resPartner.ParentId = model.ParentId; }
                if (!string.IsNullOrEmpty(model.ParentName)) { resPartner.ParentName = model.ParentName; }
                if (!string.IsNullOrEmpty(model.Ref)) { resPartner.Ref = model.Ref; }
                if (!string.IsNullOrEmpty(model.RefName)) { resPartner.RefName = model.RefName; }
                if (!string.IsNullOrEmpty(model.Tz)) { resPartner.Tz = model.Tz; }
                if (!string.IsNullOrEmpty(model.Lang)) { resPartner.Lang = model.Lang; }
                if (!string.IsNullOrEmpty(model.LanguageName)) { resPartner.LanguageName = model.LanguageName; }
                if (model.UserId != null) { resPartner.UserId = model.UserId; }
                if (!string.IsNullOrEmpty(model.Vat)) { resPartner.Vat = model.Vat; }
                if (!string.IsNullOrEmpty(model.Website)) { resPartner.Website = model.Website; }
                if (!string.IsNullOrEmpty(model.Comment)) { resPartner.Comment = model.Comment; }
                if (model.CreditLimit != null) { resPartner.CreditLimit = model.CreditLimit; }
                if (!string.IsNullOrEmpty(model.Barcode)) { resPartner.Barcode = model.Barcode; }
                // Nullable flags are read through .Value after their null check, so {"IsActive":
                // false} does store false while omitting IsActive keeps the current value.
                if (model.IsActive != null) { resPartner.IsActive = model.IsActive.Value; }
                if (model.Customer != null) { resPartner.Customer = model.Customer.Value; }
                if (model.Supplier != null) { resPartner.Supplier = model.Supplier.Value; }
                if (model.Employee != null) { resPartner.Employee = model.Employee.Value; }
                if (!string.IsNullOrEmpty(model.Function)) { resPartner.Function = model.Function; }
                if (!string.IsNullOrEmpty(model.Type)) { resPartner.Type = model.Type; }
                if (!string.IsNullOrEmpty(model.Email)) { resPartner.Email = model.Email; }
                if (!string.IsNullOrEmpty(model.Mobile)) { resPartner.Mobile = model.Mobile; }
                if (model.IsCompany != null) { resPartner.IsCompany = model.IsCompany.Value; }
                if (model.IndustryId != null) { resPartner.IndustryId = model.IndustryId; }
                if (model.Color != null) { resPartner.Color = model.Color; }
                if (model.CommercialPartnerId != null) { resPartner.CommercialPartnerId = model.CommercialPartnerId; }
                if (!string.IsNullOrEmpty(model.CommercialCompanyName)) { resPartner.CommercialCompanyName = model.CommercialCompanyName; }
                if (!string.IsNullOrEmpty(model.CompanyName)) { resPartner.CompanyName = model.CompanyName; }
                if (model.MessageMainAttachmentId != null) { resPartner.MessageMainAttachmentId = model.MessageMainAttachmentId; }
                if (!string.IsNullOrEmpty(model.MessageMainAttachmentPath)) { resPartner.MessageMainAttachmentPath = model.MessageMainAttachmentPath; }
                if (model.MessageBounce != null) { resPartner.MessageBounce = model.MessageBounce; }
                if (!string.IsNullOrEmpty(model.SignupToken)) { resPartner.SignupToken = model.SignupToken; }
                if (!string.IsNullOrEmpty(model.SignupType)) { resPartner.SignupType = model.SignupType; }
                if (model.SignupExpiration != null) { resPartner.SignupExpiration = model.SignupExpiration; }
                if (model.PartnerGid != null) { resPartner.PartnerGid = model.PartnerGid; }
                if (!string.IsNullOrEmpty(model.AdditionalInfo)) { resPartner.AdditionalInfo = model.AdditionalInfo; }
                if (!string.IsNullOrEmpty(model.PickingWarn)) { resPartner.PickingWarn = model.PickingWarn; }
                if (!string.IsNullOrEmpty(model.PickingWarnMsg)) { resPartner.PickingWarnMsg = model.PickingWarnMsg; }
                if (model.TeamId != null) { resPartner.TeamId = model.TeamId; }
                if (model.DebitLimit != null) { resPartner.DebitLimit = model.DebitLimit; }
                if (model.LastTimeEntriesChecked != null) { resPartner.LastTimeEntriesChecked = model.LastTimeEntriesChecked; }
                if (!string.IsNullOrEmpty(model.InvoiceWarn)) { resPartner.InvoiceWarn = model.InvoiceWarn; }
                if (!string.IsNullOrEmpty(model.InvoiceWarnMsg)) { resPartner.InvoiceWarnMsg = model.InvoiceWarnMsg; }
                if (!string.IsNullOrEmpty(model.SaleWarnMsg)) { resPartner.SaleWarnMsg = model.SaleWarnMsg; }
                if (!string.IsNullOrEmpty(model.PurchaseWarn)) { resPartner.PurchaseWarn = model.PurchaseWarn; }
                if (!string.IsNullOrEmpty(model.PurchaseWarnMsg)) { resPartner.PurchaseWarnMsg = model.PurchaseWarnMsg; }
                if (model.CalendarLastNotifAck != null) { resPartner.CalendarLastNotifAck = model.CalendarLastNotifAck; }
                if (model.AccountingObjectType != null) { resPartner.AccountingObjectType = model.AccountingObjectType; }
                if (model.WebsiteId != null) { resPartner.WebsiteId = model.WebsiteId; }
                if (!string.IsNullOrEmpty(model.PhoneNumber)) { resPartner.PhoneNumber = model.PhoneNumber; }
                if (!string.IsNullOrEmpty(model.Fax)) { resPartner.Fax = model.Fax; }
                if (model.IsSynchronized != null) { resPartner.IsSynchronized = model.IsSynchronized; }
                if (!string.IsNullOrEmpty(model.Fax)) { resPartner.Fax = model.Fax; }
                if (model.CountryId != null) { resPartner.CountryId = model.CountryId; }
                if (!string.IsNullOrEmpty(model.CountryCode)) { resPartner.CountryCode = model.CountryCode; }
                if (!string.IsNullOrEmpty(model.CountryName)) { resPartner.CountryName = model.CountryName; }
                if (model.StateId != null) { resPartner.StateId = model.StateId; }
                if (!string.IsNullOrEmpty(model.Province)) { resPartner.Province = model.Province; }
                if (!string.IsNullOrEmpty(model.ProvinceName)) { resPartner.ProvinceName = model.ProvinceName; }
                if (!string.IsNullOrEmpty(model.District)) { resPartner.District = model.District; }
                if (!string.IsNullOrEmpty(model.DistrictName)) { resPartner.DistrictName = model.DistrictName; }
                if (!string.IsNullOrEmpty(model.Ward)) { resPartner.Ward = model.Ward; }
                if (!string.IsNullOrEmpty(model.Street)) { resPartner.Street = model.Street; }
                if (!string.IsNullOrEmpty(model.Street2)) { resPartner.Street2 = model.Street2; }
                if (!string.IsNullOrEmpty(model.Zip)) { resPartner.Zip = model.Zip; }
                if (!string.IsNullOrEmpty(model.ImageUrl)) { resPartner.ImageUrl = model.ImageUrl; }
                if (!string.IsNullOrEmpty(model.Keyword)) { resPartner.Keyword = model.Keyword; }
                if (!string.IsNullOrEmpty(model.Vat)) { resPartner.Vat = model.Vat; }


                // save resPartner
                var res = await _resPartnerService.SaveAsync(appId, resPartner, actor.UserId);

                // Logged with the same Update action and message format as a full update.
                _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.Update, "ResPartnerEntity", res.Id.ToString(), $"UpdateResPartner[{res.Name}]");
                // Broadcast as UpdateComplete, the same action a full update sends, with the saved
                // entity.
                await _resPartnerBoastcaster.BoardcastToEveryone(appId, SignalActionEnum.UpdateComplete, res);
                return res;
            });
        }

        /// <summary>
        /// Delete ResPartner
        /// </summary>
        /// <param name="id">ResPartner id</param>
        /// <returns>Deleted indicator</returns>
        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(ResponseObject<ResPartnerEntity>), 200)]
        public async Task<IActionResult> Delete(Guid id)
        {
            // Delete checks that the record exists, deletes it, then logs and broadcasts the
            // entity the service returns.
            return await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                // Same application resolution as the other write actions.
                var appId = applicationId ?? actor.ApplicationId;

                // get resPartner
                var resPartner = await _resPartnerService.FindAsync(appId, id);
                // The existence check comes before the delete call, so an unknown id fails with
                // ResPartnerNotFound and nothing is logged or broadcast.
                if (resPartner == null)
                    throw new ArgumentException("ResPartnerNotFound");

                //delete resPartner
                var res = await _resPartnerService.DeleteAsync(appId, id);

                // Id and Name come from the entity returned by DeleteAsync.
                _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.Delete, "ResPartnerEntity", res.Id.ToString(), $"DeleteResPartner[{res.Name}]");
                // The DeleteComplete broadcast carries the deleted entity.
                await _resPartnerBoastcaster.BoardcastToEveryone(appId, SignalActionEnum.DeleteComplete, res);
                // The response is built from the deleted entity by ResponseUtils rather than
                // returning the entity itself.
                return ResponseUtils.CreateResponseDeleteModel(res);
            });
        }

        /// <summary>
        /// Delete ResPartners
        /// </summary>
        /// <param name="deleteIds">ResPartnerIds</param>
        /// <returns>Deleted indicator</returns>
        [HttpPost("delete/many")]
        [ProducesResponseType(typeof(ResponseList<ResPartnerEntity>), 200)]
        public async Task<IActionResult> DeleteMany([FromBody]Guid[] deleteIds)
        {
            // Deletes a batch of ids in one service call, with no existence check here; whatever
            // the service returns drives the log, the broadcast and the response.
            return await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                // Same application resolution as the other write actions.
                var appId = applicationId ?? actor.ApplicationId;

                // The returned collection drives everything after it; ids are passed through to
                // the service without being checked here.
                var res = await _resPartnerService.DeleteAsync(appId, deleteIds);

                // All deleted records go into one audit event with comma-joined ids and names;
                // deleting partners A and B gives the message DeleteResPartner[A,B], and an empty
                // result gives an empty id list and DeleteResPartner[].
                _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.Delete, "ResPartnerEntity", string.Join(",", res.Select(x => x.Id.ToString())), $"DeleteResPartner[{string.Join(",", res.Select(x => x.Name))}]");
                // The whole deleted collection goes out in a single DeleteComplete broadcast
                // rather than one message per record.
                await _resPartnerBoastcaster.BoardcastToEveryone(appId, SignalActionEnum.DeleteComplete, res);
                // The response for a batch is built with the multi-delete helper.
                return ResponseUtils.CreateResponseDeleteMulti(res);
            });
        }

        /// <summary>
        /// Check code is available for creation
        /// </summary>
        /// <param name="code"></param>
        /// <param name="alias"></param>
        /// <returns>code is available or not (true/false)</returns>
        [HttpGet("{code}/is-available")]
        [ProducesResponseType(typeof(ResponseObject<bool>), 200)]
        public async Task<IActionResult> CheckCodeIsAvailble(string code, string alias)
        {
            // Passes null as the record id, the same check Create runs, so the answer shows
            // whether a new partner could take this code in the resolved application.
            return await ExecuteFunction(async (RequestUser user, Guid? applicationId) =>
            {
                return await _resPartnerService.IsCodeAvailable(applicationId ?? user.ApplicationId, null, code);
            });
        }
    }
}
