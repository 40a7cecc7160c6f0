// Stands in for the app's lessons web service: content comes from data.json; sign-in and billing are plain stand-ins.
namespace LessonsStub;

internal static class Program
{
    /// <summary>
    /// dotnet run --project stubs/Server [-- http://127.0.0.1:5080]: serves until the process is stopped.
    /// </summary>
    static void Main(string[] args)
    {
        var server = LessonsServer.Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080", console: true);
        Console.WriteLine($"listening on {server.Url}");
        server.WaitForShutdown();
    }
}
