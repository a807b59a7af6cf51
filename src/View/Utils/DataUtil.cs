using System.Collections.Generic;
using Com.Viperstudio.Utils;
using UnityEngine;

namespace Velterel.View.Utils
{
	public static class DataUtil
	{
		/// <summary>
		/// Reads a JSON text asset from Resources into a dictionary. A missing asset throws.
		/// </summary>
		public static Dictionary<string, object> LoadRawData(string path)
		{
			TextAsset res = (TextAsset)Resources.Load(path, typeof(TextAsset));
			System.IO.TextReader tr = new System.IO.StringReader(res.text);
			var dict = Json.Deserialize(tr) as Dictionary<string, object>;
			return dict;
		}
	}
}
