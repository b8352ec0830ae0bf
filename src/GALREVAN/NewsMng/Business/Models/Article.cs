/*
 * Holds one article URL read by raw SQL queries.
 */
namespace GALREVAN.NewsMng.Business.Models;

public record Article(string Url);
