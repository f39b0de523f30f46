using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Build settings, on the Resources prefab "ProjectConfig".
/// </summary>
public class ProjectConfig : MonoBehaviour
{
    public string BundleID;
    public string Version;
    public int LastBuildVersion;
    public List<Language> Languages = new List<Language>();
    public BuildFlags Flags;
}
