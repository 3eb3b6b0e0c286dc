/*
 * Writes a memory stream to a file and returns a string, or reads a file back as bytes. The
 * relative path defaults to empty.
 */
using System.IO;
using System.Threading.Tasks;

namespace LorviVio.Interfaces
{
    public interface IFileStorageService
    {
        Task<string> WriteFile(string fileName, MemoryStream stream, string relativePath = "");
        Task<byte[]> ReadFile(string fileName, string relativePath = "");
    }
}
