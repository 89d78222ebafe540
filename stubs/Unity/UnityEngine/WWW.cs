// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP GET (POST with a form, a file read for file://), finished in the background and yieldable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        byte[] data = new byte[0];
        AssetBundle bundle;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form) { Task.Run(() => Fetch(url, form)); }

        async Task Fetch(string url, WWWForm form)
        {
            try
            {
                var uri = new Uri(url);
                // a host that the settings name in "hosts" is this machine's server stand-in
                if (Application.Settings.TryGetValue("hosts", out var hosts) && Array.IndexOf(hosts.Split(' '), uri.Host) >= 0)
                    uri = new UriBuilder(uri) { Host = Application.Settings["serverIp"], Port = int.Parse(Application.Settings["httpPort"]) }.Uri;
                if (uri.IsFile) data = File.ReadAllBytes(uri.LocalPath);
                else
                    using (var r = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields)))
                    {
                        data = await r.Content.ReadAsByteArrayAsync();
                        if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        }

        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        /// <summary>Null on success, else the HTTP status or the exception's message.</summary>
        public string error { get; private set; }
        /// <summary>A new copy on each read, as Unity's is.</summary>
        public byte[] bytes { get { return (byte[])data.Clone(); } }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (ReferenceEquals(bundle, null) && done && error == null && data.Length > 0) bundle = AssetBundle.CreateFromMemoryImmediate(data);
                return bundle;
            }
        }

        public void Dispose() { }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }
}
