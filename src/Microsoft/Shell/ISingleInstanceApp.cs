using System.Collections.Generic;

namespace Microsoft.Shell
{
    /// <summary>
    /// Interface for single instance apps
    /// </summary>
    public interface ISingleInstanceApp
    {
        /// <summary>
        /// Signals external command line arguments to the current process.
        /// </summary>
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
