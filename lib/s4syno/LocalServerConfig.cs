using System.IO;

namespace s4syno
{
    /// <summary>
    /// Where the local database service's program stands and the folder that holds its data.
    /// </summary>
    public class LocalServerConfig
    {
        public LocalServerConfig(string directoryPath, string fileName, string appDataPath)
        {
            ProgramPath = Path.Combine(directoryPath ?? string.Empty, fileName);
            AppDataPath = appDataPath;
        }

        public string ProgramPath { get; }

        public string AppDataPath { get; }
    }
}
