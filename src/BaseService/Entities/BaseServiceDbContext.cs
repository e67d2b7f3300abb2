/*
 * Entity Framework context with two tables, partners and contacts, which point to partners only
 * through ResPartnerId.
 */
using Microsoft.EntityFrameworkCore;
using SERP.ResContacts.Models;

namespace SERP.BaseService.Entities
{
    public class BaseServiceDbContext : DbContext
    {
        public BaseServiceDbContext(DbContextOptions<BaseServiceDbContext> options) : base(options)
        {
        }

        public DbSet<ResPartnerEntity> ResPartners { get; set; }
        public DbSet<ResContactModel> ResContacts { get; set; }
    }
}
