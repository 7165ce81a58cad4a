/*
 * Composes the registry key paths used for SQL connection settings and debug flags. Paths are
 * built on each read from the settable RegRootKey, so changing the root redirects every key
 * returned afterwards. It also holds fixed default dates.
 */
using System;

namespace BelraRel.SVData
{
    class SolnoRenSettings
    {
        public static string RegRootKey
        {
            get { return root_RegistryKey; }
            set { root_RegistryKey = value; }
        }

        /// <summary>
        /// Must be a full hive name accepted by Registry.GetValue, since every path starts with it.
        /// </summary>
        private static string root_RegistryKey = "HKEY_CURRENT_USER";
        private const string SVREGISTRY_BASEKEY = "\\Software\\SolnoRen Software Pty Ltd";
        private const string SVREGISTRY_SQLKEY = "\\SQL";
        private const string SVREGISTRY_FLAGSKEY = "\\Flags";

        /// <summary>
        /// Both defaults are midnight on 1 January 1900, distinct readonly instances with equal
        /// values.
        /// </summary>
        public static readonly DateTime DefaultRebateDate = new DateTime(1900, 1, 1);
        public static readonly DateTime DefaultCentralBillingDate = new DateTime(1900, 1, 1);

        private static string RegSVBaseKey
        {
            get
            {
                return RegRootKey + SVREGISTRY_BASEKEY;
            }
        }

        private static string RegSVSQLBaseKey
        {
            get
            {
                return RegSVBaseKey + SVREGISTRY_SQLKEY;
            }
        }

        private static string RegSVFlagBaseKey
        {
            get
            {
                return RegSVBaseKey + SVREGISTRY_FLAGSKEY;
            }
        }

        private IRegistrySystem registrySystem;

        internal SolnoRenSettings(IRegistrySystem registrySystem)
        {
            this.registrySystem = registrySystem;
        }

        /// <summary>
        /// For example, HKEY_CURRENT_USER\Software\SolnoRen Software Pty Ltd\SQL\DataServer.
        /// </summary>
        public static string DATASERVER_REG_ROOT
        {
            get
            {
                // Rebuilt on each access, so it reflects any later change to RegRootKey.
                return RegSVSQLBaseKey + "\\" + DATASERVER_INI_ROOT;
            }
        }

        public static string DATABASE_REG_ROOT
        {
            get
            {
                return RegSVSQLBaseKey + "\\" + DATABASE_INI_ROOT;
            }
        }

        private const string DATASERVER_INI_ROOT = "DataServer";
        private const string DATABASE_INI_ROOT = "SVDatabase";

        public const string DATASERVER_INI_SERVERPATH = "ServerPath";
        public const string DATABASE_INI_DBNAME = "Name";

        public const string FLAGS_SV_DEBUG_LOG_LEVEL = "SV_DEBUG_LOG_LEVEL";
        public const string FLAGS_CYVIFEN_LOCAL_XML_FILE = "CYVIFEN_LOCAL_XML_FILE";

        /// <summary>
        /// The flag name becomes a subkey rather than a value name. FLAGS_SV_DEBUG_LOG_LEVEL gives
        /// the root, then the base key, then \Flags\SV_DEBUG_LOG_LEVEL.
        /// </summary>
        public static string GetFlagsRegKeyName(string a_FlagName)
        {
            return RegSVFlagBaseKey + "\\" + a_FlagName;
        }
    }
}
