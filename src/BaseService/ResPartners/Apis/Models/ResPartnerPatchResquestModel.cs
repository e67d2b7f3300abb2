/*
 * Request body of a PATCH, and the base of ResPartnerResquestModel, the POST and PUT body. It
 * holds the entity's stored fields except Id, ApplicationId, IsSmallStreet and the created and
 * modified stamps, so a body has no member for those. Every value type is nullable here, so an
 * omitted field can be told apart from false or zero.
 */
using System;

namespace SERP.BaseService.ResPartners.Apis.Models
{
    /// <summary>
    /// The fields a PATCH may change; null leaves a field unchanged.
    /// </summary>
    public class ResPartnerPatchResquestModel
    {
        /// <summary>
        /// The tests expect an empty Code sent by PATCH to keep the stored code and to skip the
        /// taken-code check.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// The tests expect an empty Name sent by PATCH to keep the stored name, as an omitted one
        /// would.
        /// </summary>
        public string Name { get; set; }
        public Guid? CompanyId { get; set; }
        public DateTime? Date { get; set; }
        public string DisplayName { get; set; }
        public string Title { get; set; }
        public Guid? ParentId { get; set; }
        public string ParentName { get; set; }
        public string Ref { get; set; }
        public string RefName { get; set; }
        public string Tz { get; set; }
        public string Lang { get; set; }
        public string LanguageName { get; set; }
        /// <summary>
        /// The field FindByUserIdAsync searches on.
        /// </summary>
        public Guid? UserId { get; set; }
        public string Vat { get; set; }
        public string Website { get; set; }
        public string Comment { get; set; }
        public double? CreditLimit { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// Nullable, unlike the entity's bool, so a PATCH that omits it keeps the stored value.
        /// </summary>
        public bool? IsActive { get; set; }
        /// <summary>
        /// The same holds for Supplier and Employee. The PUT test expects an omitted Customer to
        /// become false on the stored partner.
        /// </summary>
        public bool? Customer { get; set; }
        public bool? Supplier { get; set; }
        public bool? Employee { get; set; }
        public string Function { get; set; }
        public string Type { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public bool? IsCompany { get; set; }
        public Guid? IndustryId { get; set; }
        public int? Color { get; set; }
        public Guid? CommercialPartnerId { get; set; }
        public string CommercialCompanyName { get; set; }
        public string CompanyName { get; set; }
        public Guid? MessageMainAttachmentId { get; set; }
        public string MessageMainAttachmentPath { get; set; }
        public int? MessageBounce { get; set; }
        public string SignupToken { get; set; }
        public string SignupType { get; set; }
        public DateTime? SignupExpiration { get; set; }
        public int? PartnerGid { get; set; }
        public string AdditionalInfo { get; set; }
        public string PickingWarn { get; set; }
        public string PickingWarnMsg { get; set; }
        public Guid? TeamId { get; set; }
        public double? DebitLimit { get; set; }
        public DateTime? LastTimeEntriesChecked { get; set; }
        public string InvoiceWarn { get; set; }
        public string InvoiceWarnMsg { get; set; }
        public string SaleWarnMsg { get; set; }
        public string PurchaseWarn { get; set; }
        public string PurchaseWarnMsg { get; set; }
        public DateTime? CalendarLastNotifAck { get; set; }
        public int? AccountingObjectType { get; set; }
        public Guid? WebsiteId { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public bool? IsSynchronized { get; set; }
        public Guid? CountryId { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public Guid? StateId { get; set; }
        public string Province { get; set; }
        public string ProvinceName { get; set; }
        public string District { get; set; }
        public string DistrictName { get; set; }
        public string Ward { get; set; }
        public string Street { get; set; }
        public string Street2 { get; set; }
        public string Zip { get; set; }
        public string ImageUrl { get; set; }
        public string Keyword { get; set; }
    }
}
