// Stand-in for the ad list server and the image links it lists (an ad service). Clients reach it as
// their http_proxy, so the game's own URL stays: a path ending in index.php gets the app list, one
// ending in .png a blank image, anything else 404. Usage: AdsServer [port] (8642 by default).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class AdsServer {
	const string Images = "http://ads.example/images/";
	const string AppList = "{\"Data\":[" +
		"{\"PID\":\"1\",\"Title\":\"Sample App\",\"Message\":\"This game\",\"ImageUrl\":\"" + Images + "icon1.png\",\"ApplicationLink\":\"market://details?id=examplestudio.sampleapp\",\"FullScreenAdImageLink\":\"" + Images + "full1.png\",\"Package_Name\":\"examplestudio.sampleapp\"}," +
		"{\"PID\":\"2\",\"Title\":\"Jungle Run\",\"Message\":\"Run through the jungle\",\"ImageUrl\":\"" + Images + "icon2.png\",\"ApplicationLink\":\"market://details?id=examplestudio.junglerun\",\"FullScreenAdImageLink\":\"" + Images + "full2.png\",\"Package_Name\":\"examplestudio.junglerun\"}," +
		"{\"PID\":\"3\",\"Title\":\"The Very Long Adventure Title\",\"Message\":\"A description that is much too long to show\",\"ImageUrl\":\"" + Images + "icon3.png\",\"ApplicationLink\":\"market://details?id=examplestudio.adventure\",\"FullScreenAdImageLink\":\"\",\"Package_Name\":\"examplestudio.adventure\"}," +
		"{\"PID\":\"4\",\"Title\":\"Puzzle Box\",\"Message\":\"Boxes in boxes\",\"ImageUrl\":\"" + Images + "icon4.png\",\"ApplicationLink\":\"market://details?id=examplestudio.puzzlebox\",\"FullScreenAdImageLink\":\"" + Images + "full4.png\",\"Package_Name\":\"examplestudio.puzzlebox\"}]}";
	// A 1x1 transparent PNG.
	static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

	public static void Main(string[] args){
		int port = Start(args.Length > 0 ? int.Parse(args[0]) : 8642);
		Console.WriteLine("ad server stand-in on 127.0.0.1:" + port);
		Thread.Sleep(Timeout.Infinite);
	}

	// Serves on 127.0.0.1 from a background thread; port 0 takes a free one. Returns the port.
	public static int Start(int port){
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(() => { while(true) Serve(listener.AcceptTcpClient()); }) { IsBackground = true }.Start();
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	static void Serve(TcpClient client){
		try {
		using(client)
		using(NetworkStream stream = client.GetStream()){
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? "").Split(' ');
			while(!string.IsNullOrEmpty(reader.ReadLine())){}
			string path = request.Length > 1 ? request[1].Split('?')[0] : "";
			byte[] body = path.EndsWith("index.php") ? Encoding.UTF8.GetBytes(AppList) : path.EndsWith(".png") ? BlankPng : new byte[0];
			string status = body.Length > 0 ? "200 OK" : "404 Not Found";
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
		} catch(IOException){}	// the client went away
	}
}
