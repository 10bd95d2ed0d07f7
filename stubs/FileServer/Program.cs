// Stand-in for the hotel's attachment file server, which can't be had here. It keeps client
// documents in a folder: POST archive/ stores the multipart field "avatar" under a new name and
// answers {"data":{"name":...}}; POST peace/?toDestroy=<name> deletes that file; GET images/<name>
// serves it. It listens where Connection.GetAttachmentString() points for the given
// conn_server.txt: the database host, on port 2999 when the database port is 3306, else 8001.
// Usage: dotnet run --project stubs/FileServer -- <conn_server.txt> <storage folder>
using Microsoft.AspNetCore.StaticFiles;

string[] config = File.ReadAllLines(args[0]);
string host = config[0].Trim();
string port = config[1].Trim() == "3306" ? "2999" : "8001";
string store = Directory.CreateDirectory(args[1]).FullName;

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls($"http://{host}:{port}");
var app = builder.Build();

app.MapPost("/archive/", async (HttpRequest request) =>
{
    IFormFile file = (await request.ReadFormAsync()).Files["avatar"];
    string original = Path.GetFileName(file?.FileName ?? "");
    if (Path.GetFileNameWithoutExtension(original) == "")
        return Results.BadRequest(new { error = "file name is empty" });
    string name = Guid.NewGuid().ToString("N").Substring(0, 8) + "_" + original;
    using (FileStream target = File.Create(Path.Combine(store, name)))
        await file.CopyToAsync(target);
    return Results.Json(new { data = new { name } });
});

app.MapPost("/peace/", (string toDestroy) =>
{
    string path = Path.Combine(store, Path.GetFileName(toDestroy));
    if (!File.Exists(path))
        return Results.NotFound();
    File.Delete(path);
    return Results.Ok(new { data = new { name = toDestroy } });
});

app.MapGet("/images/{name}", (string name) =>
{
    string path = Path.Combine(store, Path.GetFileName(name));
    if (!new FileExtensionContentTypeProvider().TryGetContentType(path, out string type))
        type = "application/octet-stream";
    return File.Exists(path) ? Results.File(path, type) : Results.NotFound();
});

app.Run();
