/*
 * Starts the admin API host. It registers controllers, API versioning, an SQLite DbContext,
 * Hangfire with in-memory storage and its server, and the classes of this assembly under their
 * GALREVAN interfaces with scoped lifetime. After the container is built, one scope applies
 * schema.sql and registers the recurring jobs through CronJobService. The HTTP pipeline is then
 * set up and the host runs. With in-memory storage the schedules last only as long as the process,
 * and they are registered again on each start.
 */
using GALREVAN.News.Business.SitemapGenerators;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.NewsTracking;
using GALREVAN.NotificationService.Business;
using Hangfire;
using Microsoft.EntityFrameworkCore;

namespace S_ERP.BaseNews.AdminApis;
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);

            // Add services to the container.

            builder.Services.AddControllers();
            builder.Services.AddApiVersioning();
            // "'v'V" gives explorer group names such as v1, and SubstituteApiVersionInUrl fills
            // the {api-version} segment of the controllers' routes with that version.
            builder.Services.AddVersionedApiExplorer(o => { o.GroupNameFormat = "'v'V"; o.SubstituteApiVersionInUrl = true; });
            builder.Services.AddDbContext<DbContext>(o => o.UseSqlite(builder.Configuration.GetConnectionString("Default")));
            builder.Services.AddHangfire(c => c.UseInMemoryStorage());
            builder.Services.AddHangfireServer();
            builder.Services.AddHttpClient();
            // Only interfaces whose namespace starts with GALREVAN are mapped, so a class is not
            // registered under any other interface it implements.
            builder.Services.Scan(s => s.FromAssemblyOf<Program>().AddClasses().AsImplementedInterfaces(i => i.Namespace.StartsWith("GALREVAN")).WithScopedLifetime());
            // Learn more about configuring Swagger/OpenAPI at https://aka.ms/aspnetcore/swashbuckle
            builder.Services.AddEndpointsApiExplorer();
            builder.Services.AddSwaggerGen();

            var app = builder.Build();

            using (var scope = app.Services.CreateScope())
            {
                T Get<T>() => scope.ServiceProvider.GetRequiredService<T>();
                // The whole script runs on every start, before jobs are scheduled, so it must
                // succeed against a database that already has its tables.
                Get<DbContext>().Database.ExecuteSqlRaw(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, "schema.sql")));
                // Sets JobStorage.Current, which RecurringJob needs.
                Get<IGlobalConfiguration>();
                CronJobService.RunCronJobNews(app.Configuration, Get<INotificationService>(), Get<ISitemapService>());
                CronJobService.RunCronJobNewsTracking(app.Configuration, Get<INewsTrackingService>());
                CronJobService.RunCronJobUpdatePageViews(app.Configuration, Get<IArticleService>());
            }

            // Configure the HTTP request pipeline.
            if (app.Environment.IsDevelopment())
            {
                app.UseSwagger();
                app.UseSwaggerUI();
            }

            app.UseHttpsRedirection();

            app.UseAuthorization();


            app.MapControllers();

            app.Run();
        }
    }
