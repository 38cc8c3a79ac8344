/*
 * Abstracts the file operations used here (existence, copy, delete, create and read) so that a
 * substitute can be supplied.
 */
namespace ApplicationCore
{
    using System.IO;

    public interface IFile
    {
        FileStream Create(string path, int bufferSize);
        void Copy(string source, string dest, bool overwrite);
        void Delete(string path);
        bool Exists(string path);
        string ReadAllText(string path);
    }
}
