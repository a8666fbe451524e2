// Stand-in for Seekafile's IFilter plug-in, which hands a file to the Windows IFilter component.
// That component is not rebuilt here: the file's text is returned as read from disk.
using System.IO;

namespace Seekafile.Plugin.Default
{
    public class IFilterPlugin
    {
        public static string Extract(string path)
        {
            return File.ReadAllText(path);
        }
    }
}
