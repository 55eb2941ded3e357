/*
 * Exposes fixed version and platform constants, plus a BuildVersion read once by the static
 * constructor from the Text/build_info resource.
 */
using System;
using UnityEngine;

public static class BuildInfo
{
    public const int VersionCode = 3;
    public const string PlatformCode = "AND";
    public static BuildVersion version;

    static BuildInfo()
    {
        LoadFromFile();
    }

    static void LoadFromFile()
    {
        TextAsset buildInfoAsset = null;
        try
        {
            buildInfoAsset = Resources.Load("Text/build_info") as TextAsset;
            // The second token, split on spaces and newlines, must be the dotted version. Any
            // failure is swallowed and leaves version at its default.
            var components = buildInfoAsset.text.Split(new[] { ' ', '\n' });
            version = new BuildVersion(components[1]);
        }
        catch (Exception)
        {

        }
        finally
        {
            // Unloads the text asset after reading, on success or failure.
            if (buildInfoAsset != null) Resources.UnloadAsset(buildInfoAsset);
        }
    }

}
public struct BuildVersion
{
    public int majorVersion;
    public int minorVersion;
    public int build;

    public BuildVersion(int majorVersion, int minorVersion, int build)
    {
        this.majorVersion = majorVersion;
        this.minorVersion = minorVersion;
        this.build = build;
    }

    public BuildVersion(string versionString)
    {
        // Reads the first three parsed values, so the string needs at least three dot-separated
        // parts.
        var args = Helper.ParseStringToIntArray(versionString, '.');
        this.majorVersion = args[0];
        this.minorVersion = args[1];
        this.build = args[2];
    }

    public BuildVersion IncrementBuild()
    {
        return new BuildVersion(this.majorVersion, this.minorVersion, this.build + 1);
    }

    public override string ToString()
    {
        // Pads build to four digits, so 1.2.37 prints as 1.2.0037.
        return string.Format("{0}.{1}.{2:0000}", majorVersion, minorVersion, build);
    }
}
