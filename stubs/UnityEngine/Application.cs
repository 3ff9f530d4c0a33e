// Stand-in for Unity's UnityEngine.Application: this machine is not a phone, and the writable
// data folder is the one named by UNITY_DATA (default ./userdata).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_DATA");
                return Path.GetFullPath(string.IsNullOrEmpty(dir) ? "userdata" : dir);
            }
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer,
        LinuxPlayer,
    }
}
