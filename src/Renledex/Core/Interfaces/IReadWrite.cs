/*
 * File contract; reading fills obj by ref, and both methods report success as a bool.
 */
namespace Renledex.Core.Interfaces
{
    public interface IReadWrite<T>
    {
        bool ReadFromFile(string FileName, ref T obj);
        bool WriteToFile(string FileName);
        string FileName { get; set; }
    }
}
