/*
 * Hosts the partner API. It registers controllers, API versioning, SignalR, the SQLite context
 * built from the BaseService connection string, and the framework services, then maps the
 * controllers and the partner hub. The partner service is scoped to a request, while
 * authentication, logging, the connection list and the broadcaster are singletons. The hub and the
 * broadcaster therefore share one list of connections.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SERP.BaseService.Business;
using SERP.BaseService.Business.Interfaces;
using SERP.BaseService.Entities;
using SERP.Framework.ApiUtils.Authentication;
using SERP.Framework.Logging;
using SERP.Framework.SignalRUtils;
using SERP.ResPartners.Apis.SignalRHubs;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers();
builder.Services.AddApiVersioning();
builder.Services.AddSignalR();
builder.Services.AddDbContext<BaseServiceDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("BaseService")));
builder.Services.AddScoped<IResPartnerService, ResPartnerService>();
builder.Services.AddSingleton<IAuthenticationRequest, HeaderAuthenticationRequest>();
builder.Services.AddSingleton<ILoggingService, LoggingService>();
builder.Services.AddSingleton<IUserConnectionManager, UserConnectionManager>();
builder.Services.AddSingleton<IBoastcaster<ResPartnerEntity>, Boastcaster<ResPartnerHub, ResPartnerEntity>>();

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    // EnsureCreated builds the schema only when the database does not exist; it does not change an
    // existing one.
    scope.ServiceProvider.GetRequiredService<BaseServiceDbContext>().Database.EnsureCreated();
}
app.MapControllers();
app.MapHub<ResPartnerHub>("/" + ResPartnerHub.HubName);
app.Run();
