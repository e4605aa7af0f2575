// Stand-in for the DORVAREN app's server, media host and chat hub: command-line entry.
// Usage: dotnet run --project stubs/DorvarenServer -- --urls http://127.0.0.1:5080 [--data FOLDER]
// Data folder (data.json with users, tokens and ads; pictures under Content/img/Uploads/ and Content/img/UserPhoto/):
// --data FOLDER, else the DORVAREN_SERVER_DATA environment variable, else the working folder.
using DorvarenServer;

var config = new ConfigurationBuilder().AddCommandLine(args).Build();
var app = DorvarenServerHost.Build(config["urls"] ?? "http://127.0.0.1:5080",
    config["data"] ?? Environment.GetEnvironmentVariable("DORVAREN_SERVER_DATA") ?? Directory.GetCurrentDirectory());
app.Run();
