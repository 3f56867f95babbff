// Stand-in for UnityEngine.WWW (Unity engine): file:// URLs are read from disk; there is no network.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {
	public class WWW {
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) {
			if(url.StartsWith("file://")) {
				try { bytes = File.ReadAllBytes(new Uri(url).LocalPath); }
				catch(IOException e) { error = e.Message; }
			} else {
				error = "no network";
			}
			isDone = true;
		}
	}
}
