// Stand-in for the third-party MemoryMappedCache library, which no package registry serves:
// only the members that the program calls. The entries of a cache live in a memory-mapped file
// named after it, "<name>.cache" in the temporary folder, so that other processes can read them:
// a 4-byte length, then UTF-8 text with one "key<TAB>value" line for each entry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;

namespace MemoryMappedCache
{
	public class Cache : IDisposable
	{
		private const int mCapacity = 65536;
		private MemoryMappedFile mFile;
		private MemoryMappedViewAccessor mView;

		public Cache(string name)
		{
			mFile = MemoryMappedFile.CreateFromFile(Path.Combine(Path.GetTempPath(),name + ".cache"),FileMode.OpenOrCreate,null,mCapacity);
			mView = mFile.CreateViewAccessor();
		}

		public void Assign(string key,object value)
		{
			var entries = Read();
			entries[key] = Convert.ToString(value,CultureInfo.InvariantCulture);
			Write(entries);
		}

		public void Remove(string key)
		{
			var entries = Read();
			entries.Remove(key);
			Write(entries);
		}

		private Dictionary<string,string> Read()
		{
			var entries = new Dictionary<string,string>();
			var bytes = new byte[mView.ReadInt32(0)];
			mView.ReadArray(4,bytes,0,bytes.Length);
			foreach(var line in Encoding.UTF8.GetString(bytes).Split(new[] { '\n' },StringSplitOptions.RemoveEmptyEntries))
			{
				var parts = line.Split('\t');
				entries[parts[0]] = parts[1];
			}
			return entries;
		}

		private void Write(Dictionary<string,string> entries)
		{
			var text = new StringBuilder();
			foreach(var entry in entries)
				text.Append(entry.Key).Append('\t').Append(entry.Value).Append('\n');
			var bytes = Encoding.UTF8.GetBytes(text.ToString());
			mView.WriteArray(4,bytes,0,bytes.Length);
			mView.Write(0,bytes.Length);
			mView.Flush();
		}

		public void Dispose()
		{
			mView.Dispose();
			mFile.Dispose();
		}
	}
}
