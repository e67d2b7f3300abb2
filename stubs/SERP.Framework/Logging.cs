// Replacement of the maker's framework library (SERP.Framework.Logging): the audit entry is
// written as one line through the program's ILogger.
using Microsoft.Extensions.Logging;
using SERP.Framework.ApiUtils.Authentication;
using SERP.Framework.Logging.Business.Enums;
using System;

namespace SERP.Framework.Logging.Business.Enums
{
    public enum ActionEvent
    {
        Create,
        Update,
        Delete
    }
}

namespace SERP.Framework.Logging
{
    public interface ILoggingService
    {
        void TrackEvent(Guid applicationId, RequestUser actor, string serviceName, ActionEvent action, string objectType, string objectId, string description);
    }

    public class LoggingService : ILoggingService
    {
        private readonly ILogger<LoggingService> _logger;

        public LoggingService(ILogger<LoggingService> logger)
        {
            _logger = logger;
        }

        public void TrackEvent(Guid applicationId, RequestUser actor, string serviceName, ActionEvent action, string objectType, string objectId, string description)
        {
            _logger.LogInformation("Audit {ApplicationId} {UserId} {ServiceName} {Action} {ObjectType} {ObjectId} {Description}",
                applicationId, actor.UserId, serviceName, action, objectType, objectId, description);
        }
    }
}
