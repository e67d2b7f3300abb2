using System;

namespace SERP.ResContacts.Models
{
    /// <summary>
    /// A contact of a partner, stored in its own table.
    /// </summary>
    public class ResContactModel
    {
        public Guid Id { get; set; }
        public Guid ResPartnerId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
    }
}
