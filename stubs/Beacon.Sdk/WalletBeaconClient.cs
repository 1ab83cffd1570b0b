// Stand-in for Beacon.Sdk (not served; its relay servers can't be had): the permissions that dapps
// hold on this wallet. They are read from the "dapps" list of the network file, and removing one
// writes the list back.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Beacon.Sdk.Beacon.Permission;

namespace Beacon.Sdk.Beacon.Permission
{
    public class AppMetadata
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public string AppUrl { get; set; }
    }

    public class PermissionInfo
    {
        public string SenderId { get; set; }
        public string Address { get; set; }
        public List<string> Scopes { get; set; } = new List<string>();
        public AppMetadata AppMetadata { get; set; }
    }
}

namespace Beacon.Sdk
{
    public class WalletBeaconClient
    {
        private readonly string _networkFilePath;

        public WalletBeaconClient(string networkFilePath)
        {
            _networkFilePath = networkFilePath;
        }

        public IReadOnlyList<PermissionInfo> GetAllPermissions()
        {
            return Dapps(Read())
                .Select(dapp => new PermissionInfo
                {
                    SenderId = (string)dapp["id"],
                    Address = (string)dapp["address"],
                    Scopes = dapp["scopes"]?.AsArray().Select(scope => (string)scope).ToList() ?? new List<string>(),
                    AppMetadata = new AppMetadata
                    {
                        Name = (string)dapp["name"],
                        Icon = (string)dapp["logo"],
                        AppUrl = (string)dapp["site"]
                    }
                })
                .ToList();
        }

        public void RemovePermission(PermissionInfo permission)
        {
            var root = Read();
            var dapps = root["dapps"]?.AsArray();
            var dapp = Dapps(root).FirstOrDefault(d => (string)d["id"] == permission.SenderId);
            if (dapp == null)
                return;

            dapps.Remove(dapp);
            File.WriteAllText(_networkFilePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        private JsonNode Read() => JsonNode.Parse(File.ReadAllText(_networkFilePath));

        private static IEnumerable<JsonNode> Dapps(JsonNode root) =>
            root["dapps"]?.AsArray().Where(d => d != null) ?? Enumerable.Empty<JsonNode>();
    }
}
