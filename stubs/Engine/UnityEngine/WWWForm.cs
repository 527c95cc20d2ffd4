// Stand-in for UnityEngine.WWWForm: form fields sent URL-encoded, or as multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<(string name, byte[] data, string fileName, string mimeType)> fields = new List<(string, byte[], string, string)>();
        private readonly string boundary = "----StandInFormBoundary" + Guid.NewGuid().ToString("N");
        private bool multipart;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);

        public void AddField(string fieldName, string value, Encoding e) => fields.Add((fieldName, e.GetBytes(value ?? ""), null, null));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                if (!multipart)
                {
                    var parts = new List<string>();
                    foreach (var f in fields) parts.Add(Escape(f.name) + "=" + Escape(Encoding.UTF8.GetString(f.data)));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts));
                }
                using (var ms = new MemoryStream())
                {
                    void Write(string s)
                    {
                        var b = Encoding.UTF8.GetBytes(s);
                        ms.Write(b, 0, b.Length);
                    }
                    foreach (var f in fields)
                    {
                        Write("--" + boundary + "\r\n");
                        Write("Content-Disposition: form-data; name=\"" + f.name + "\"" + (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : "") + "\r\n");
                        Write("Content-Type: " + (f.mimeType ?? "text/plain; charset=\"utf-8\"") + "\r\n\r\n");
                        ms.Write(f.data, 0, f.data.Length);
                        Write("\r\n");
                    }
                    Write("--" + boundary + "--\r\n");
                    return ms.ToArray();
                }
            }
        }

        /// <summary>URL-encodes as forms do (spaces as '+').</summary>
        internal static string Escape(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
    }
}
