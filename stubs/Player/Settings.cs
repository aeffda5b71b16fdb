// The player's start-up settings: the game's server addresses and crypt key, read from environment variables.
using System;
using Cute;

namespace Player
{
    public static class Settings
    {
        /// <summary>The key of the request and reply encoding (32 bytes as UTF-8). No default.</summary>
        public const string CryptKey = "GAME_CRYPT_KEY";
        /// <summary>Addresses without the scheme, e.g. "127.0.0.1:8080/" (a missing final slash is added).</summary>
        public const string ApplicationServer = "GAME_SERVER";
        public const string ResourceServer = "GAME_RESOURCE_SERVER";
        public const string NodeServer = "GAME_NODE_SERVER";

        /// <summary>
        /// Hands the settings given in the environment to Cute.CustomPreference, before _Boot loads.
        /// An address not given keeps CustomPreference's default, this machine (127.0.0.1).
        /// </summary>
        public static void Apply()
        {
            string key = Environment.GetEnvironmentVariable(CryptKey);
            if (string.IsNullOrEmpty(key))
            {
                Console.WriteLine("[Player] " + CryptKey + " is not set: no request or reply can be encoded");
            }
            else
            {
                CustomPreference.SetCryptKey(key);
            }
            string address = Address(ApplicationServer);
            if (address != null) CustomPreference.SetApplicationServerURL(address);
            address = Address(ResourceServer);
            if (address != null) CustomPreference.SetResourceServerURL(address);
            address = Address(NodeServer);
            if (address != null) CustomPreference.SetNodeServerURL(address);
            Console.WriteLine("[Player] " + Describe());
        }

        /// <summary>The addresses the game's requests go to now.</summary>
        public static string Describe()
        {
            return "application server " + CustomPreference.GetApplicationServerURL()
                + ", resource server " + CustomPreference.GetResourceServerURL()
                + ", node server " + CustomPreference.GetNodeServerURL();
        }

        private static string Address(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value)) return null;
            return value.EndsWith("/") ? value : value + "/";
        }
    }
}
