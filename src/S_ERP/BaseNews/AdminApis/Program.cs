namespace S_ERP.BaseNews.AdminApis;
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);

            // Add services to the container.

            builder.Services.AddControllers();
            // Learn more about configuring Swagger/OpenAPI at https://aka.ms/aspnetcore/swashbuckle
            builder.Services.AddEndpointsApiExplorer();
            builder.Services.AddSwaggerGen();

            var app = builder.Build();

            // Configure the HTTP request pipeline.
            if (app.Environment.IsDevelopment())
            {
                app.UseSwagger();
                app.UseSwaggerUI();
            }

            // HTTPS redirection is placed before authorization, so plain HTTP requests are
            // redirected before any authorization runs.
            app.UseHttpsRedirection();

            // Authorization sits after routing-dependent middleware and before MapControllers, so
            // endpoint authorization metadata applies to every controller.
            app.UseAuthorization();


            app.MapControllers();

            app.Run();
        }
    }
