using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GUIManager.Common;
using Host;

namespace OpalDtm.Example
{
    /// <summary>The call command: a public method of a panel's business presenter, as the panel's controls call it.</summary>
    public static partial class Program
    {
        /// <summary>call &lt;panel id&gt; &lt;Method&gt; [args…]: the method of that name and number of arguments; the words are converted to its parameter types.</summary>
        private static string RunCall(DtmHost host, string[] words)
        {
            PanelData data = Gui(host).GetPanelData(words[1]) ?? throw new ArgumentException("no panel " + words[1]);
            string[] arguments = words.Skip(3).ToArray();
            MethodInfo method = data.Presenter.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == words[2] && m.GetParameters().Length == arguments.Length)
                ?? throw new ArgumentException("no method " + words[2] + " with " + arguments.Length + " arguments");
            object[] values = method.GetParameters()
                .Select((parameter, i) => Convert.ChangeType(arguments[i], parameter.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            return Describe(method.Invoke(data.Presenter, values));
        }
    }
}
