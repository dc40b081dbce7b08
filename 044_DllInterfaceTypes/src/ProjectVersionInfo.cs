//**************************************************
// AUTO GENERATED CODE, DO NOT MODIFY
//**************************************************
/// <summary>Project version information.</summary>
internal static class ProjectVersionInfo
{
	/// <summary>Version number in the format "major.minor.build.revision".</summary>
	internal const string Number = "1.0.8.54";

	/// <summary>Descriptive version information including informational version and commit hash.</summary>
	internal const string InfoText = "";
}
