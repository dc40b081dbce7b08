namespace s4soas
{
    /// <summary>
    /// <para>This class is part of the <b>Internal API</b>.</para></summary>
    static class VersionInfo
    {
        /// <summary>
		/// Full version of this build.
		/// </summary>
		internal const string VersionNumber = "1.3.0.10";
		
		/// <summary>
		/// Suffix appended to the release version.
		/// </summary>
		internal const string ReleaseSuffix = "";

		/// <summary>
		/// Year of the most recent change reflected in this build.
		/// </summary>
		internal const string ReleaseYear = "2021";

		/// <summary>
		/// Month of the most recent change reflected in this build.
		/// </summary>
		internal const string ReleaseMonth = "5";

		/// <summary>
		/// Day of the most recent change reflected in this build.
		/// </summary>
		internal const string ReleaseDay = "26";
	}
}
