/*
 * Reads a named embedded resource from an assembly into one string.
 */
using System.IO;
using System.Reflection;

namespace Ralsarex.ZalviDex.Services
{
    public static class ResourceService
    {
        public static string GetResourceText(Assembly assembly, string resource)
        {
            // An unknown name gives a null stream, and the StreamReader constructor then throws.
            var stream = assembly.GetManifestResourceStream(resource);
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
