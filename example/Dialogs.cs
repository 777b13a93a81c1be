using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DD.FM.Architecture;
using Host;

namespace OpalDtm.Example
{
    /// <summary>The dialogs command: the dialogs the parts open are printed with their texts and pictured.</summary>
    public static partial class Program
    {
        /// <summary>
        /// dialogs [folder]: from then on, each dialog shown prints its texts and, given a folder, is saved there as a
        /// picture (&lt;dialog id&gt;.png) before it is answered.
        /// </summary>
        private static string RunDialogs(DtmHost host, string[] words)
        {
            string folder = words.Length > 1 ? words[1] : null;
            if (folder != null) Directory.CreateDirectory(folder);
            foreach (FunctionsManagerBrick functions in host.Kernel.ElementsProvider.GetElements<FunctionsManagerBrick>())
            {
                functions.DialogShown += (dialogId, dialog) =>
                {
                    System.Console.WriteLine("  dialog " + dialogId + ": " + string.Join(" | ", Texts(dialog)));
                    if (folder == null) return;
                    using (var picture = new Bitmap(dialog.Width, dialog.Height))
                    {
                        Draw(dialog, picture, Point.Empty);
                        picture.Save(Path.Combine(folder, dialogId + ".png"), ImageFormat.Png);
                    }
                };
            }
            return folder == null ? "dialogs shown are printed" : "dialogs shown are printed and saved in " + folder;
        }
    }
}
