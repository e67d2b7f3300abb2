// Replacement of the maker's framework library (SERP.Framework.SignalRUtils): connections are
// kept in memory with their user, and a broadcast reaches the connections of one application.
using Microsoft.AspNetCore.SignalR;
using SERP.Framework.ApiUtils.Authentication;
using SERP.Framework.SignalRUtils.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SERP.Framework.SignalRUtils.Enums
{
    public enum SignalActionEnum
    {
        AddComplete,
        UpdateComplete,
        DeleteComplete
    }
}

namespace SERP.Framework.SignalRUtils
{
    public interface IUserConnectionManager
    {
        void KeepUserConnection(RequestUser user, string connectionId);
        void RemoveUserConnection(string connectionId);
        List<string> GetConnections(Guid applicationId);
    }

    public class UserConnectionManager : IUserConnectionManager
    {
        private readonly ConcurrentDictionary<string, RequestUser> _connections = new ConcurrentDictionary<string, RequestUser>();

        public void KeepUserConnection(RequestUser user, string connectionId) => _connections[connectionId] = user;

        public void RemoveUserConnection(string connectionId) => _connections.TryRemove(connectionId, out _);

        public List<string> GetConnections(Guid applicationId) =>
            _connections.Where(x => x.Value.ApplicationId == applicationId).Select(x => x.Key).ToList();
    }

    public abstract class UserManagerBaseHub : Hub
    {
        private readonly IUserConnectionManager _userConnectionManager;
        private readonly IAuthenticationRequest _authenticationRequest;

        protected UserManagerBaseHub(IUserConnectionManager userConnectionManager, IAuthenticationRequest authenticationRequest)
        {
            _userConnectionManager = userConnectionManager;
            _authenticationRequest = authenticationRequest;
        }

        public override async Task OnConnectedAsync()
        {
            var user = _authenticationRequest.GetRequestUser(Context.GetHttpContext().Request);
            if (user == null)
            {
                Context.Abort();
                return;
            }
            _userConnectionManager.KeepUserConnection(user, Context.ConnectionId);
            await base.OnConnectedAsync();
        }

        public override async Task OnDisconnectedAsync(Exception exception)
        {
            _userConnectionManager.RemoveUserConnection(Context.ConnectionId);
            await base.OnDisconnectedAsync(exception);
        }
    }

    public interface IBoastcaster<T>
    {
        /// <summary>Sends the data to every connection of the application, as the client method named after the action.</summary>
        Task BoardcastToEveryone(Guid applicationId, SignalActionEnum action, object data);
    }

    public class Boastcaster<THub, T> : IBoastcaster<T> where THub : Hub
    {
        private readonly IHubContext<THub> _hubContext;
        private readonly IUserConnectionManager _userConnectionManager;

        public Boastcaster(IHubContext<THub> hubContext, IUserConnectionManager userConnectionManager)
        {
            _hubContext = hubContext;
            _userConnectionManager = userConnectionManager;
        }

        public Task BoardcastToEveryone(Guid applicationId, SignalActionEnum action, object data) =>
            _hubContext.Clients.Clients(_userConnectionManager.GetConnections(applicationId)).SendAsync(action.ToString(), data);
    }
}
