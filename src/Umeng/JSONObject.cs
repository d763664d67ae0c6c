/*
 * Implements a JSON object node that maps string keys to child nodes. Reading a missing key
 * returns a JSONLazyCreator that carries that key, and null values are stored as JSONNull. Integer
 * indexing and Remove(int) use ElementAt, which walks the dictionary in its enumeration order. Add
 * gives keyless items a fresh GUID key. Binary output writes tag 2, then the keys and values.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace Umeng
{
	public class JSONObject : JSONNode, IEnumerable
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
		
		public JSONObject()
		{
		}

		public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
		public override bool IsObject { get { return true; } }
		
		public override JSONNode this[string aKey] 
		{ 
			get 
			{
				// Returns the stored node if the key exists; otherwise a lazy creator that holds
				// the key.
				if(m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set 
			{
				if(value == null)
					value = new JSONNull();
				
				if(m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}
		
		public override JSONNode this[int aIndex]
		{
			get
			{
				// Unlike JSONArray, an out-of-range read returns null here, and an out-of-range
				// write below is silently ignored.
				if(aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				
				return m_Dict.ElementAt(aIndex).Value;
			}
			set
			{
				if(value == null)
					value = new JSONNull();
				
				if(aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}
		
		public override int Count
		{
			get { return m_Dict.Count; } 
		}
		
		public override void Add(string aKey, JSONNode aItem)
		{	
			if (aItem == null)
				aItem = new JSONNull();
			
			// A null or empty key gets a new GUID string as its key, so keyless items never
			// overwrite each other.
			if(!string.IsNullOrEmpty(aKey))
			{
				if(m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add(aKey, aItem);
			}
			else
				m_Dict.Add(System.Guid.NewGuid().ToString(), aItem);
		}
		
		public override JSONNode Remove(string aKey) 
		{
			if (!m_Dict.ContainsKey(aKey))
				return null;

			JSONNode tmp = m_Dict[aKey];

			m_Dict.Remove(aKey);

			return tmp;
		}
		
		public override JSONNode Remove(int aIndex) 
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			
			var item = m_Dict.ElementAt(aIndex);
			
			m_Dict.Remove(item.Key);
			
			return item.Value;
		}
		
		public override JSONNode Remove(JSONNode aNode) 
		{
			
			try
			{
				// Matches by reference and removes only the first match. First throws when nothing
				// matches, and the catch turns that into a null return.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				
				return aNode;
			}
			catch
			{
				return null;
			}
		}
		
		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}
		
		public IEnumerator GetEnumerator()
		{
			// The enumerator yields KeyValuePair entries, while Children yields only the values.
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}
		
		public override string ToString()
		{
			string tmp = "{";

			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// The text starts as "{" (1 character) and passes 2 only after the first pair, so
				// a comma goes before each later pair.
				if (tmp.Length > 2)
					tmp += ", ";
				
				// Keys are escaped and quoted; values write their own compact form.
				tmp += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString(); 
			}
			
			tmp +="}";

			return tmp;
		}
		
		internal override string ToString(string aIndent, string aPrefix)
		{
			string tmp = "{ ";
			
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				if (tmp.Length > 3)
					tmp += ", ";
				
				tmp += "\n" + aPrefix + aIndent + "\"" + JSONNode.Escape(N.Key) + "\" : ";
				tmp += N.Value.ToString(aIndent,  aPrefix + aIndent);
			}
			
			tmp += "\n" + aPrefix + "}";

			return tmp;
		}

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			// Binary layout: tag byte 2, the Int32 count, then for each key its string followed by
			// its value's serialization.
			aWriter.Write((byte)2);
			aWriter.Write(m_Dict.Count);
			foreach(string K in m_Dict.Keys)
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
	}

}
