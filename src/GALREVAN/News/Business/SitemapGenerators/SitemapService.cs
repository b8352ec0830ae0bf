/*
 * Writes a sitemap for one application: it reads every article URL of that application and saves
 * them as loc entries of a urlset in sitemap.xml under its storage folder.
 */
using System.Xml.Linq;
using GALREVAN.NewsMng.Business.Models;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.News.Business.SitemapGenerators;

public interface ISitemapService
{
    Task GenerateSitemap(Guid appId);
}

public class SitemapService(DbContext context, IConfiguration configuration) : ISitemapService
{
    public async Task GenerateSitemap(Guid appId)
    {
        XNamespace ns = "http://www.sitemaps.org/schemas/sitemap/0.9";
        // The interpolated appId becomes a query parameter, and each row's Url column fills
        // Article.Url.
        var articles = await context.Database.SqlQuery<Article>($"SELECT Url FROM Articles WHERE ApplicationId = {appId}").ToListAsync();
        var folder = Directory.CreateDirectory(Path.Combine(configuration["FileSettings:StoragePath"], appId.ToString()));
        // Save replaces any earlier sitemap; with no articles an empty urlset is written.
        new XElement(ns + "urlset", articles.Select(a => new XElement(ns + "url", new XElement(ns + "loc", a.Url))))
            .Save(Path.Combine(folder.FullName, "sitemap.xml"));
    }
}
