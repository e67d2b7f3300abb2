#region Using

using SERP.Framework.ApiUtils.Authentication;
using SERP.Framework.SignalRUtils;

#endregion

namespace SERP.ResPartners.Apis.SignalRHubs
{
    /// <summary>
    /// SignalR hub for partners.
    /// </summary>
    public class ResPartnerHub : UserManagerBaseHub
    {
        /// <summary>
        /// Hub name.
        /// </summary>
        public const string HubName = "resPartner";

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="userConnectionManager">connection manager</param>
        /// <param name="authenticationRequest">authentication info</param>
        public ResPartnerHub(
            IUserConnectionManager userConnectionManager,
            IAuthenticationRequest authenticationRequest)
            : base(userConnectionManager, authenticationRequest)
        {
        }
    }
}
