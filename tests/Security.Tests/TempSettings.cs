using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    // net48 lacks the attribute; the compiler looks it up by name.
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Security.Tests
{
    static class TempSettings
    {
        // Before any test reads the programs' settings, Mono's settings folder (XDG_DATA_HOME) is pointed at
        // a temporary one, which the programs started by the tests inherit: the user's own settings stay as they were.
        [ModuleInitializer]
        internal static void UseTemporaryFolder()
        {
            string home = Path.Combine(Path.GetTempPath(), "security-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        }
    }
}
