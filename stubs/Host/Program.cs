// Stand-in of the phone (the console host that runs the app headless): the console. Prints each settled screen
// that differs from the last one printed and reads one command a line; each line waits until the app has
// settled, so piped input behaves as typed input.
//   dotnet run --project stubs/Host [-- --api URL] [--data DIR] [--location LAT,LON] [--open KEY=VALUE]
//   tap TEXT | doubletap TEXT | type FIELD TEXT | enter FIELD | back | push KEY VALUE TITLE... | show | quit
using System;
using System.Globalization;
using System.Text;
using DalriRa.Host;

Console.OutputEncoding = Encoding.UTF8;
var options = new PhoneOptions { Output = Console.Out };
try
{
    for (var i = 0; i < args.Length; i++)
    {
        var value = i + 1 < args.Length ? args[i + 1] : throw new ArgumentException(args[i]);
        switch (args[i++])
        {
            case "--api":
                options.ApiUrl = value;
                break;
            case "--data":
                options.DataDirectory = value;
                break;
            case "--location":
                var at = value.Split(',');
                options.Location = (double.Parse(at[0], CultureInfo.InvariantCulture), double.Parse(at[1], CultureInfo.InvariantCulture));
                break;
            case "--open":
                var pair = value.Split('=', 2);
                options.OpenNotification = (pair[0], pair.Length > 1 ? pair[1] : string.Empty);
                break;
            default:
                throw new ArgumentException(args[i - 1]);
        }
    }
}
catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
{
    Console.Error.WriteLine("Kullanım: Host [--api URL] [--data DIR] [--location LAT,LON] [--open KEY=VALUE]");
    return 2;
}

var gate = new object();
string printed = null;
void Show(string screen, bool always)
{
    lock (gate)
    {
        if (!always && screen == printed)
            return;
        printed = screen;
        Console.WriteLine(new string('─', 40));
        Console.WriteLine(screen);
    }
}

using var phone = Phone.Start(options);
phone.Settled += screen => Show(screen, false);
while (!phone.HasQuit)
{
    phone.WaitSettled();
    var line = Console.ReadLine();
    if (line == null)
        break;
    var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    var command = words.Length > 0 ? words[0] : string.Empty;
    var rest = words.Length > 1 ? words[1].Trim() : string.Empty;
    try
    {
        if (phone.Dialog != null && command != "quit" && command != "back")
        {
            phone.Answer(line);
            continue;
        }
        switch (command)
        {
            case "":
                break;
            case "tap":
                phone.Tap(rest);
                break;
            case "doubletap":
                phone.DoubleTap(rest);
                break;
            case "type":
                // A field name with spaces goes in quotes: type "Ad Soyad" Ali Veli
                var quoted = rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0;
                var end = quoted ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
                var field = end < 0 ? rest : quoted ? rest.Substring(1, end - 1) : rest.Substring(0, end);
                var text = end < 0 ? string.Empty : rest.Substring(end + 1).Trim();
                phone.Type(field, text);
                break;
            case "enter":
                phone.Enter(rest.Trim('"'));
                break;
            case "back":
                phone.Back();
                break;
            case "push":
                var parts = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 3)
                    throw new ArgumentException("kullanım: push KEY VALUE TITLE...");
                phone.Push(parts[0], parts[1], parts[2]);
                break;
            case "show":
                phone.WaitSettled();
                Show(phone.Screen(), true);
                break;
            case "quit":
                return 0;
            default:
                Console.WriteLine($"bilinmeyen komut: {command} (tap, doubletap, type, enter, back, push, show, quit)");
                break;
        }
    }
    catch (Exception e) when (e is InvalidOperationException || e is ArgumentException)
    {
        Console.WriteLine(e.Message);
    }
    catch (Exception e)
    {
        // The app's own code threw during the command: on a phone the app would stop.
        Console.Error.WriteLine("HATA: " + e);
    }
}
return 0;
