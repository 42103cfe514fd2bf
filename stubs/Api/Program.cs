// Stand-in of the shop's REST server, run alone: dotnet run --project stubs/Api -- --urls http://127.0.0.1:5080
using DalriRa.Api;

var app = ApiServer.Build(args);
app.Start();
Console.WriteLine($"Stand-in of the shop's REST server listening on {ApiServer.Address(app)}");
app.WaitForShutdown();
