/*
 * Abstracts directory existence checks and creation so that a substitute file system can be
 * supplied.
 */
namespace ApplicationCore
{
    using System.IO;

    public interface IDirectory
    {
        DirectoryInfo CreateDirectory(string path);
        bool Exists(string path);
    }
}
