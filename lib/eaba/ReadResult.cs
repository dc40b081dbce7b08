namespace eaba
{
    /// <summary>
    /// BoxConfigurationReader's verdict on a configuration file, with the reason when it failed.
    /// </summary>
    public class ReadResult
    {
        public ReadResult(ReadStatus status, string message)
        {
            Status = status;
            Message = message;
        }

        public ReadStatus Status { get; }

        public string Message { get; }
    }
}
