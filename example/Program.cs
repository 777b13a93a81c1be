using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ArchitectureLayer.Services;
using DD.FM.Architecture;
using Drive;
using Host;
using KernelInterfaces.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;

namespace OpalDtm.Example
{
    /// <summary>
    /// The host's part: builds the DTM from data/'s device description, loads the simulated drive (--drive FILE),
    /// sets the DTM's mode (--mode Online), queues dialog answers (--answer VALUE), then runs the commands given as
    /// arguments or typed on standard input, one a line: service &lt;device&gt; &lt;ServiceId&gt; [args…], get &lt;path&gt;,
    /// set &lt;path&gt; &lt;value&gt;, file get|set|validate &lt;model path&gt; &lt;file&gt; [hex] [confName] [usecase], port &lt;device&gt; &lt;Method&gt; [args…],
    /// panel &lt;panel id&gt; [png file], request &lt;panel id&gt; get|set|action &lt;id&gt; [value], dialogs [folder],
    /// call &lt;panel id&gt; &lt;Method&gt; [args…], click &lt;panel id&gt; &lt;button text&gt;.
    /// A service argument "true"/"false" is a boolean, "@device" a device, "bytes:FILE" the file's bytes; one starting with
    /// '&lt;' is XML to the end of the line.
    /// step &lt;device&gt; &lt;ServiceId&gt; [n] runs n steps (1 by default) of a loop service on this thread; dialog &lt;id&gt; [data…]
    /// shows a registered dialog.
    /// </summary>
    public static partial class Program
    {
        public static int Main(string[] args)
        {
            string data = DtmHost.DefaultDataFolder;
            SimulatedDrive drive = null;
            var answers = new List<string>();
            var commands = new List<string>();
            DtmMode? mode = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--drive" && i + 1 < args.Length) drive = SimulatedDrive.Load(args[++i]);
                else if (args[i] == "--answer" && i + 1 < args.Length) answers.Add(args[++i]);
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--mode" && i + 1 < args.Length) mode = (DtmMode)Enum.Parse(typeof(DtmMode), args[++i]);
                else commands.Add(args[i]);
            }
            if (drive != null) drive.Log += text => Console.WriteLine("  drive: " + text);
            DtmHost host = DtmHost.Start(data, drive);
            if (mode != null) host.SetMode(mode.Value);
            // With a display, the message boxes that the parts open are answered as the dialogs are.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"))) host.AnswerMessageBoxes();
            answers.ForEach(host.Kernel.DialogAnswers.Enqueue);
            host.Kernel.ServicesManager.Notified += (name, content) => Console.WriteLine("  event " + name + ": " + content);

            IEnumerable<string> lines = commands.Count > 0 ? commands : ReadLines(Console.In);
            int failures = 0;
            foreach (string line in lines)
            {
                if (string.IsNullOrWhiteSpace(line)) continue;
                Console.WriteLine("> " + line);
                try
                {
                    Console.WriteLine(Run(host, line));
                }
                catch (Exception e)
                {
                    failures++;
                    Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                }
            }
            ClosePanels(host);
            return failures == 0 ? 0 : 1;
        }

        private static IEnumerable<string> ReadLines(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null) yield return line;
        }

        private static string Run(DtmHost host, string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "service":
                    var device = host.Device(words[1]) ?? throw new ArgumentException("no device " + words[1]);
                    var launcher = new PrintingLauncher();
                    object[] result = host.RunService(device, words[2], ServiceArguments(host, line, words), launcher);
                    // A one-shot asynchronous service (a function) ends before the next command, the message boxes it opens
                    // answered meanwhile; a loop goes on.
                    if (device.GetService(words[2]) is AsynchronousService function && !(function is AsynchronousServiceLoop))
                    {
                        while (function.IsRunning) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(10); }
                    }
                    return Show(result);
                case "get":
                    string path = string.Join(" ", words.Skip(1));
                    object element = host.Element(path);
                    return Show(element is IAttribute read ? read.AsString() : element is IGroup group ? group.GetParameters().Select(p => p.Id) : element);
                case "set":
                    var written = host.Element(words[1]) as IAttribute ?? throw new ArgumentException("no attribute " + words[1]);
                    written.ChangeFromString(null, string.Join(" ", words.Skip(2)), true);
                    return Show(written.AsString());
                case "file":
                    return RunFile(host, words);
                case "panel":
                    return RunPanel(host, words);
                case "request":
                    return RunRequest(host, line, words);
                case "dialogs":
                    return RunDialogs(host, words);
                case "call":
                    return RunCall(host, words);
                case "click":
                    return RunClick(words);
                case "port":
                    return RunPort(host, words);
                case "dialog":
                    return RunDialog(host, words);
                case "step":
                    var owner = host.Device(words[1]) ?? throw new ArgumentException("no device " + words[1]);
                    var loop = owner.GetService(words[2]) as AsynchronousServiceLoop ?? throw new ArgumentException("no loop service " + words[2]);
                    return Show(loop.RunSteps(words.Length > 3 ? int.Parse(words[3]) : 1));
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        /// <summary>
        /// The words after the service id: "true"/"false" are booleans; "@device" is that device; "bytes:FILE" the file's
        /// bytes; one starting with '&lt;' is XML up to the end of the line.
        /// </summary>
        private static object[] ServiceArguments(DtmHost host, string line, string[] words)
        {
            var arguments = new List<object>();
            for (int i = 3; i < words.Length; i++)
            {
                if (words[i].StartsWith("<"))
                {
                    arguments.Add(line.Substring(line.IndexOf('<')).Trim());
                    break;
                }
                arguments.Add(words[i] == "true" || words[i] == "false" ? (object)(words[i] == "true")
                              : words[i].StartsWith("@") ? host.Device(words[i].Substring(1))
                              : words[i].StartsWith("bytes:") ? File.ReadAllBytes(words[i].Substring(6)) : (object)words[i]);
            }
            return arguments.ToArray();
        }

        /// <summary>
        /// dialog &lt;id&gt; [data…]: the dialog that data/DeviceDescription.xml registers under the id, shown by the functions
        /// manager with the data as its user data ("Type.Member" a value of that public enumeration, "a|b" a list of texts,
        /// true/false a boolean, else the text); the run's answers play on it. Prints its result (null when cancelled).
        /// </summary>
        private static string RunDialog(DtmHost host, string[] words)
        {
            var functions = host.Kernel.ElementsProvider.GetElements<FunctionsManagerBrick>().FirstOrDefault() ?? throw new ArgumentException("no functions manager");
            return Show(functions.DisplayComplexDialogBox(words[1], words.Skip(2).Select(DialogData).ToArray()));
        }

        private static object DialogData(string word)
        {
            if (word == "true" || word == "false") return word == "true";
            if (word.Contains("|")) return word.Split('|').ToList();
            int dot = word.LastIndexOf('.');
            Type enumeration = dot <= 0 ? null : AppDomain.CurrentDomain.GetAssemblies().SelectMany(PublicTypes)
                .FirstOrDefault(type => type.IsEnum && type.Name == word.Substring(0, dot) && Enum.IsDefined(type, word.Substring(dot + 1)));
            return enumeration != null ? Enum.Parse(enumeration, word.Substring(dot + 1)) : word;
        }

        private static IEnumerable<Type> PublicTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetExportedTypes();
            }
            catch (Exception)
            {
                return new Type[0];
            }
        }

        /// <summary>
        /// file get|set|validate &lt;model path&gt; &lt;file&gt; [hex bytes] [confName] [usecase]: a file of a model through
        /// its encoder; get prints the file's bytes in hex.
        /// </summary>
        private static string RunFile(DtmHost host, string[] words)
        {
            var model = host.Element(words[2]) as IModel ?? throw new ArgumentException("no model " + words[2]);
            string version;
            if (!model.GetSupportedFileDetails().TryGetValue(words[3], out version)) throw new ArgumentException("no file " + words[3]);
            string Word(int index) => words.Length > index ? words[index] : string.Empty;
            switch (words[1])
            {
                case "get":
                    return BitConverter.ToString(model.GetFileContent(words[3], version, Word(4))).Replace("-", string.Empty);
                case "set":
                    return Show(model.SetFileContent(words[3], version, FromHex(words[4]), Word(5), Word(6)));
                case "validate":
                    return Show(model.ValidateFileContent(words[3], version, FromHex(words[4]), Word(5)));
                default:
                    throw new ArgumentException("unknown file command " + words[1]);
            }
        }

        /// <summary>
        /// port &lt;device&gt; &lt;Method&gt; [args…]: a method of the device's parameters manager port (CopyConfiguration,
        /// ResetToFactorySettings…); an argument that is an element path passes that element, any other its text.
        /// </summary>
        private static string RunPort(DtmHost host, string[] words)
        {
            var device = host.Device(words[1]) ?? throw new ArgumentException("no device " + words[1]);
            object port = device.ParametersManager;
            object[] arguments = words.Skip(3).Select(word => host.Element(word) ?? (object)word).ToArray();
            MethodInfo method = port.GetType().GetMethods().FirstOrDefault(m => m.Name == words[2] && m.GetParameters().Length == arguments.Length
                && m.GetParameters().Zip(arguments, (p, a) => p.ParameterType.IsInstanceOfType(a)).All(fits => fits))
                ?? throw new ArgumentException("no port method " + words[2] + " taking " + arguments.Length + " argument(s)");
            return Show(method.Invoke(port, arguments));
        }

        private static byte[] FromHex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }

        private static string Show(object value)
        {
            if (value == null) return "null";
            if (value is string text) return text;
            if (value is IEnumerable items) return "{ " + string.Join(", ", items.Cast<object>().Select(Show)) + " }";
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            {
                return Show(type.GetProperty("Key").GetValue(value)) + " = " + Show(type.GetProperty("Value").GetValue(value));
            }
            // An object that does not say what it holds (a check's response) shows its properties.
            if (type.GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(object))
            {
                return type.Name + " { " + string.Join(", ", type.GetProperties().Select(p => p.Name + " = " + Show(p.GetValue(value)))) + " }";
            }
            return value.ToString();
        }

        private class PrintingLauncher : IAsynchronousServiceLauncher
        {
            public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner serviceOwner, object[] result)
            {
                Console.WriteLine("  " + serviceId + " finished: " + Show(result));
            }
        }
    }
}
