/*
 * Makes a new randomly named folder under the temp path, which nothing here deletes.
 */
using System.IO;

namespace Tests
{
    static class TempFolder
    {
        public static string Create()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
