// Stand-in for the save-file server at www.savefiles.example: reached as the game's HTTP proxy, it keeps uploaded files in <folder>/upload and serves <folder>/download.
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

public static class SaveFileServer
{
	/// <summary>Usage: SaveFileServer [port, 8088] [folder, SaveFileServerData].</summary>
	public static void Main(string[] zArgs)
	{
		WebApplication server = Start(zArgs.Length > 0 ? int.Parse(zArgs[0]) : 8088, zArgs.Length > 1 ? zArgs[1] : "SaveFileServerData");
		server.WaitForShutdown();
	}

	/// <summary>Starts on 127.0.0.1 (port 0: a free one, see the server's Urls).</summary>
	public static WebApplication Start(int zPort, string zFolder)
	{
		string uploads = Directory.CreateDirectory(Path.Combine(zFolder, "upload")).FullName;
		string downloads = Directory.CreateDirectory(Path.Combine(zFolder, "download")).FullName;

		WebApplication server = WebApplication.Create();
		server.Urls.Add("http://127.0.0.1:" + zPort);
		server.MapPost("/upload_file.php", async (HttpRequest zRequest) =>
		{
			IFormCollection form = await zRequest.ReadFormAsync();
			if (form.Files.Count == 0)
			{
				return Results.BadRequest("no file");
			}
			foreach (IFormFile file in form.Files)
			{
				using (FileStream stream = File.Create(Path.Combine(uploads, Path.GetFileName(file.FileName))))
				{
					await file.CopyToAsync(stream);
				}
			}
			return Results.Text("stored " + string.Join(", ", form.Files.Select(f => f.FileName)));
		});
		server.MapGet("/download/{name}", (string name) =>
		{
			string path = Path.Combine(downloads, Path.GetFileName(name));
			return File.Exists(path) ? Results.File(path, "application/octet-stream") : Results.NotFound();
		});
		server.StartAsync().Wait();
		return server;
	}
}
