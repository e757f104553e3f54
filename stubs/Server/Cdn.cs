// Plain stand-in for the game's CDN (not a defect): serves blank placeholder files in-process through the WWW route.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Stubs
{
    /// <summary>
    /// Serves https://HOST/PATH from &lt;Application.dataPath&gt;/cdn/HOST/PATH (stubs/cdn/ copied to
    /// the output); anything missing is a 404 (null).
    /// </summary>
    public class Cdn
    {
        private static readonly string[] Hosts = { "cdn.videohost.example", "cdn.games.example" };

        public void Register()
        {
            foreach (string host in Hosts)
            {
                Host.Route(host, Serve);
            }
        }

        private static byte[] Serve(Uri uri, Dictionary<string, string> form)
        {
            string root = Path.GetFullPath(Path.Combine(Application.dataPath, "cdn", uri.Host));
            string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
            if (!path.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(path))
            {
                return null;
            }
            return File.ReadAllBytes(path);
        }
    }
}
