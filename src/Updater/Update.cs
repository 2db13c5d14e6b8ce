/*
 * Holds the update manifest that Updater deserializes from JSON and checks against the running
 * version.
 */
using System;

namespace Updater
{
    [Serializable]
    class Update
    {
        public string Version { get; set; }
        public string DeployDate { get; set; }
        /// <summary>
        /// When true, Updater reports an update even if Version isn't higher.
        /// </summary>
        public bool Force { get; set; }
    }
}
