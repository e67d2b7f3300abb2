/*
 * Stores and lists the partners of one application through Entity Framework. Every lookup and
 * delete starts from Partners, which adds the application id to the query. GetAllAsync filters,
 * counts, sorts and pages untracked partners, then loads the contacts of the page in one query and
 * joins them in memory. SaveAsync and SaveWithResContactAsync both call Stamp, which adds a
 * partner whose id is empty and only stamps one that has an id, and then make a single
 * SaveChangesAsync call. The delete overloads remove the partners' contacts in the same save as
 * the partners.
 */
using Microsoft.EntityFrameworkCore;
using SERP.BaseService.Apis.Models;
using SERP.BaseService.Business.Interfaces;
using SERP.BaseService.Entities;
using SERP.Framework.ApiUtils.Responses;
using SERP.Framework.Common;
using SERP.ResContacts.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SERP.BaseService.Business
{
    public class ResPartnerService : IResPartnerService
    {
        /// <summary>
        /// Program registers the context and this service as scoped, so one instance and its
        /// tracked entities last for one request.
        /// </summary>
        private readonly BaseServiceDbContext _context;

        public ResPartnerService(BaseServiceDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Every read and delete of partners goes through this, so the application id is part of
        /// each query sent to the database.
        /// </summary>
        private IQueryable<ResPartnerEntity> Partners(Guid applicationId) => _context.ResPartners.Where(x => x.ApplicationId == applicationId);

        public async Task<ResponsePagination<ResPartnerViewModel>> GetAllAsync(Guid applicationId, ResPartnerQueryModel query)
        {
            // Read only, so the rows are not tracked, and changes to them would not be saved.
            var partners = Partners(applicationId).AsNoTracking();
            // Any other Type, null or empty included, adds no filter. For example, "customer"
            // keeps only the rows whose Customer flag is true.
            switch (query.Type)
            {
                case "customer": partners = partners.Where(x => x.Customer); break;
                case "supplier": partners = partners.Where(x => x.Supplier); break;
                case "employee": partners = partners.Where(x => x.Employee); break;
            }
            // Null keeps both values; false keeps only the partners whose IsSmallStreet is false.
            if (query.IsSmallStreet != null)
                partners = partners.Where(x => x.IsSmallStreet == query.IsSmallStreet.Value);
            // Matches the text anywhere in the code or the name: in the tests "Ban" finds the name
            // Banana, and "B2" finds the code B2.
            if (!string.IsNullOrEmpty(query.FullTextSearch))
                partners = partners.Where(x => x.Code.Contains(query.FullTextSearch) || x.Name.Contains(query.FullTextSearch));

            // Counted before sorting and paging, so TotalCount covers every matching row, not just
            // the page.
            var totalCount = await partners.CountAsync();

            // Sort is a property name, with "-" before it for descending order.
            var sort = string.IsNullOrEmpty(query.Sort) ? nameof(ResPartnerEntity.Code) : query.Sort;
            // For example, "-Name" gives the property Name in descending order, "Name" gives
            // ascending, and an empty Sort orders by Code ascending.
            var property = sort.TrimStart('-');
            partners = sort.StartsWith("-")
                ? partners.OrderByDescending(x => EF.Property<object>(x, property))
                : partners.OrderBy(x => EF.Property<object>(x, property));
            // Pages count from 1: CurrentPage 2 with PageSize 2 skips two rows and takes up to
            // two. PageSize 0 gives an empty page.
            var page = await partners.Skip((query.CurrentPage - 1) * query.PageSize).Take(query.PageSize).ToListAsync();

            var ids = page.Select(x => x.Id).ToList();
            // One query loads the contacts of the whole page, keyed on its ids, rather than one
            // query per partner.
            var contacts = await _context.ResContacts.AsNoTracking().Where(x => ids.Contains(x.ResPartnerId)).ToListAsync();
            var mapper = AutoMapperUtils.GetMapper<ResPartnerEntity, ResPartnerViewModel>();
            var items = page.Select(x =>
            {
                // The view model gets the entity's members copied; a partner without contacts gets
                // an empty list, not null.
                var item = mapper.Map<ResPartnerEntity, ResPartnerViewModel>(x);
                item.ListResContact = contacts.Where(c => c.ResPartnerId == x.Id).ToList();
                return item;
            }).ToList();
            return new ResponsePagination<ResPartnerViewModel>(items, query.CurrentPage, query.PageSize, totalCount);
        }

        /// <summary>
        /// Null when the id is absent or belongs to another application. The result is tracked, so
        /// changes made to it and then saved with SaveAsync are stored.
        /// </summary>
        public Task<ResPartnerEntity> FindAsync(Guid applicationId, Guid id) =>
            Partners(applicationId).FirstOrDefaultAsync(x => x.Id == id);

        /// <summary>
        /// When several partners of the application share the code, the first row the database
        /// returns is given.
        /// </summary>
        public Task<ResPartnerEntity> FindByCodeAsync(Guid applicationId, string code) =>
            Partners(applicationId).FirstOrDefaultAsync(x => x.Code == code);

        public Task<ResPartnerEntity> FindByUserIdAsync(Guid applicationId, Guid userId) =>
            Partners(applicationId).FirstOrDefaultAsync(x => x.UserId == userId);

        /// <summary>
        /// A null id excludes no partner, so any partner with the code makes it unavailable. When
        /// id is given, that partner is ignored so it can keep its own code: a partner holding K2,
        /// asked with its own id and "K2", gets true.
        /// </summary>
        public async Task<bool> IsCodeAvailable(Guid applicationId, Guid? id, string code) =>
            !await Partners(applicationId).AnyAsync(x => x.Code == code && x.Id != id);

        public async Task<ResPartnerEntity> SaveAsync(Guid applicationId, ResPartnerEntity resPartner, Guid actorId)
        {
            // Stamp runs before the save so that a new partner is added and both stamps are in the
            // written row.
            Stamp(applicationId, resPartner, actorId);
            await _context.SaveChangesAsync();
            return resPartner;
        }

        public async Task<ResPartnerEntity> SaveWithResContactAsync(Guid applicationId, ResPartnerEntity resPartner, List<ResContactModel> resContacts, Guid actorId)
        {
            Stamp(applicationId, resPartner, actorId);
            // A null list throws here, before anything is saved.
            foreach (var resContact in resContacts)
            {
                // Each contact gets a new id, replacing any that was sent, and the partner's id.
                // For a new partner that id exists only after Stamp, so Stamp must come first.
                resContact.Id = Guid.NewGuid();
                resContact.ResPartnerId = resPartner.Id;
            }
            _context.ResContacts.AddRange(resContacts);
            // The partner and its contacts are written by one SaveChangesAsync call.
            await _context.SaveChangesAsync();
            return resPartner;
        }

        /// <summary>
        /// A partner without id is added to the application; a stored one is tracked and only
        /// stamped.
        /// </summary>
        private void Stamp(Guid applicationId, ResPartnerEntity resPartner, Guid actorId)
        {
            // One time value is used, so a new partner's created and modified dates are equal.
            var now = DateTime.UtcNow;
            // An empty id marks a new partner. Its ApplicationId comes from the argument, not from
            // the entity.
            if (resPartner.Id == Guid.Empty)
            {
                resPartner.Id = Guid.NewGuid();
                resPartner.ApplicationId = applicationId;
                resPartner.CreatedByUserId = actorId;
                resPartner.CreatedOnDate = now;
                _context.ResPartners.Add(resPartner);
            }
            // A partner that already has an id is not attached here, so its changes are saved only
            // if this context already tracks it, as after FindAsync.
            resPartner.LastModifiedByUserId = actorId;
            resPartner.LastModifiedOnDate = now;
        }

        /// <summary>
        /// Null when the id is not a partner of the application.
        /// </summary>
        public async Task<ResPartnerEntity> DeleteAsync(Guid applicationId, Guid id) =>
            (await DeleteAsync(applicationId, new[] { id })).FirstOrDefault();

        public async Task<List<ResPartnerEntity>> DeleteAsync(Guid applicationId, Guid[] ids)
        {
            // Unknown ids and those of other applications are skipped, so the returned list holds
            // only the partners removed.
            var resPartners = await Partners(applicationId).Where(x => ids.Contains(x.Id)).ToListAsync();
            var deletedIds = resPartners.Select(x => x.Id).ToList();
            // The context declares no relation between contacts and partners, so the contacts of
            // the found partners are removed explicitly, in the same save.
            _context.ResContacts.RemoveRange(_context.ResContacts.Where(x => deletedIds.Contains(x.ResPartnerId)));
            _context.ResPartners.RemoveRange(resPartners);
            await _context.SaveChangesAsync();
            return resPartners;
        }
    }
}
