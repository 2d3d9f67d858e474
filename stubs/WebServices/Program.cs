// Stands in for the app's two web servers: the settings service (ws.example/appsettings7/) and the
// e-book service (ws.ebookservice.example/ebooks/ebook.php, download.ebookservice.example/ebook.php).
// One HTTP listener on 127.0.0.1; requests are routed by path, whichever host the app named.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace WebServices
{
	public static class Program
	{
		private const string DownloadPage = "http://download.ebookservice.example/ebook.php?order=";

		private static string settingsFolder = Path.Combine(AppContext.BaseDirectory, "settings");
		private static string booksFolder = Path.Combine(AppContext.BaseDirectory, "books");
		private static string dataFolder = Path.Combine(AppContext.BaseDirectory, "data");

		public static int Main(string[] args)
		{
			int port = 0;
			for (int i = 0; i + 1 < args.Length; i += 2) {
				switch (args[i]) {
				case "--port": int.TryParse(args[i + 1], out port); break;
				case "--settings": settingsFolder = args[i + 1]; break;
				case "--data": dataFolder = args[i + 1]; break;
				}
			}
			if (port <= 0 || args.Length % 2 != 0) {
				Console.Error.WriteLine("usage: WebServices --port N [--settings DIR] [--data DIR]");
				return 2;
			}
			Start(port, settingsFolder, dataFolder);
			Console.WriteLine("WebServices on http://127.0.0.1:" + port + "/ settings " + settingsFolder + ", data " + dataFolder);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		// Listens on 127.0.0.1:port and answers on a background thread until the listener returned is closed.
		public static HttpListener Start(int port, string settings, string data)
		{
			settingsFolder = settings;
			dataFolder = data;
			Directory.CreateDirectory(dataFolder);
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(() => Serve(listener)) { IsBackground = true }.Start();
			return listener;
		}

		private static void Serve(HttpListener listener)
		{
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) {
					return;  // closed
				}
				int status;
				try {
					status = Handle(context.Request, context.Response);
				} catch (Exception ex) {
					status = Answer(context.Response, 500, ex.Message);
				}
				Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status);
				context.Response.Close();
			}
		}

		private static int Handle(HttpListenerRequest request, HttpListenerResponse response)
		{
			string path = request.Url.AbsolutePath;
			var query = request.QueryString;
			if (path == "/appsettings7/" || path == "/appsettings7") {
				return Settings(response, query["id"]);
			}
			if (path == "/ebooks/ebook.php" && query["link"] == "1") {
				return MailBook(response, Decode(query["email"]), Decode(query["prevEmail"]), query["bookid"], query["language"]);
			}
			if (path == "/ebook.php" && query["order"] != null) {
				return Download(response, query["order"]);
			}
			return Answer(response, 404, "not found");
		}

		// The settings stored for the package id, as the XML file <id>.xml.
		private static int Settings(HttpListenerResponse response, string id)
		{
			string file = id == null || id != Path.GetFileName(id) ? null : Path.Combine(settingsFolder, id + ".xml");
			if (file == null || !File.Exists(file)) {
				return Answer(response, 404, "unknown id");
			}
			return Answer(response, 200, File.ReadAllBytes(file), "text/xml; charset=utf-8");
		}

		// Answers "code,downloadID": 1 mail sent, 2 address already known, 3 book downloaded.
		private static int MailBook(HttpListenerResponse response, string email, string prevEmail, string bookId, string language)
		{
			if (email == null || !int.TryParse(bookId, out _)) {
				return Answer(response, 400, "email and bookid wanted");
			}
			List<string[]> orders = LoadOrders();
			string[] order = FindOrder(orders, email, bookId);
			int code;
			if (order == null && prevEmail != null && (order = FindOrder(orders, prevEmail, bookId)) != null) {
				order[0] = email;
				code = order[3] == "1" ? 3 : 1;
			} else if (order == null) {
				order = new[] { email, bookId, Guid.NewGuid().ToString("N").Substring(0, 12), "0" };
				orders.Add(order);
				code = 1;
			} else {
				code = order[3] == "1" ? 3 : 2;
			}
			SaveOrders(orders);
			if (code == 1) {
				File.AppendAllText(Path.Combine(dataFolder, "outbox.txt"),
					string.Join("\t", email, bookId, language ?? string.Empty, DownloadPage + order[2]) + "\n");
			}
			return Answer(response, 200, code + "," + order[2]);
		}

		// Marks the order downloaded and answers the book: books/<bookid>.pdf, else the blank placeholder.
		private static int Download(HttpListenerResponse response, string downloadId)
		{
			List<string[]> orders = LoadOrders();
			string[] order = orders.FirstOrDefault(o => o[2] == downloadId);
			if (order == null) {
				return Answer(response, 404, "unknown order");
			}
			order[3] = "1";
			SaveOrders(orders);
			string file = Path.Combine(booksFolder, order[1] + ".pdf");
			if (!File.Exists(file)) {
				file = Path.Combine(booksFolder, "placeholder.pdf");
			}
			response.AddHeader("Content-Disposition", "attachment; filename=\"ebook" + order[1] + ".pdf\"");
			return Answer(response, 200, File.ReadAllBytes(file), "application/pdf");
		}

		// orders.txt: a line per order: address, book id, download id, downloaded (0 or 1), tab-separated.
		private static List<string[]> LoadOrders()
		{
			string file = Path.Combine(dataFolder, "orders.txt");
			if (!File.Exists(file)) {
				return new List<string[]>();
			}
			return File.ReadAllLines(file).Where(l => l.Length > 0).Select(l => l.Split('\t')).ToList();
		}

		private static void SaveOrders(List<string[]> orders)
		{
			File.WriteAllLines(Path.Combine(dataFolder, "orders.txt"), orders.Select(o => string.Join("\t", o)));
		}

		private static string[] FindOrder(List<string[]> orders, string email, string bookId)
		{
			return orders.FirstOrDefault(o => string.Equals(o[0], email, StringComparison.OrdinalIgnoreCase) && o[1] == bookId);
		}

		// The app sends base64 unescaped, so a '+' may arrive as a space. Null when absent or not an address.
		private static string Decode(string base64)
		{
			if (string.IsNullOrEmpty(base64)) {
				return null;
			}
			try {
				string text = Encoding.UTF8.GetString(Convert.FromBase64String(base64.Replace(' ', '+')));
				return text.Length == 0 || text.IndexOfAny(new[] { '\t', '\r', '\n' }) >= 0 ? null : text;
			} catch (FormatException) {
				return null;
			}
		}

		private static int Answer(HttpListenerResponse response, int status, string text)
		{
			return Answer(response, status, Encoding.UTF8.GetBytes(text), "text/plain; charset=utf-8");
		}

		private static int Answer(HttpListenerResponse response, int status, byte[] body, string contentType)
		{
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			return status;
		}
	}
}
