/*
 * Implements an ordered JSON array node. Reads outside the range return a JSONLazyCreator bound to
 * this array instead of throwing, and writes outside the range append. Null values are stored as
 * JSONNull. String keys have no meaning here: reads return a lazy creator, and writes and Add
 * append while ignoring the key. Output can be compact text, indented text, or binary with tag 1.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace Umeng
{
	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();
		
		public JSONArray()
		{
		}
		
		public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
		public override bool IsArray { get { return true; } }
		
		public override JSONNode this[int aIndex] 
		{ 
			get 
			{	
				// Reading index 5 of a three-item array returns a lazy creator rather than
				// throwing.
				if(aIndex<0 || aIndex >= m_List.Count)
					return new JSONLazyCreator(this);
				
				return m_List[aIndex];
			}
			set 
			{
				if(value == null)
					value = new JSONNull();
				
				// A write at -1 or at Count or above appends at the end; it does not place the
				// value at that index.
				if(aIndex<0 || aIndex >= m_List.Count)
					m_List.Add(value);
				else
					m_List[aIndex] = value; 
				
			}
		}
		
		public override JSONNode this[string aKey] 
		{ 
			get 
			{ 
				return new JSONLazyCreator(this); 
			} 
			set 
			{
				if(value == null)
					value = new JSONNull();
				
				m_List.Add(value);
			} 
		}
		
		public override int Count 
		{ 
			get { return m_List.Count; } 
		}
		
		public override void Add(string aKey, JSONNode aItem)
		{	
			if (aItem == null)
				aItem = new JSONNull();
			
			m_List.Add(aItem);
		}
		
		public override JSONNode Remove(int aIndex) 
		{ 
			if(aIndex <0 || aIndex >= m_List.Count)
				return null;
			
			JSONNode tmp = m_List[aIndex];
			
			m_List.RemoveAt(aIndex);
			
			return tmp;
		}
		
		/// <summary>
		/// Returns aNode whether or not it was in the list.
		/// </summary>
		public override JSONNode Remove(JSONNode aNode) 
		{
			m_List.Remove(aNode);
			
			return aNode;
		}
		
		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach(JSONNode N in m_List)
					yield return N;
			}
		}
		
		public IEnumerator GetEnumerator()
		{
			foreach(JSONNode N in m_List)
				yield return N;
		}
		
		public override string ToString()
		{
			string tmp = "[ ";
			
			foreach(JSONNode N in m_List)
			{
				// The text starts as "[ " (2 characters), so a separator is added before every
				// element after the first.
				if(tmp.Length > 2)
					tmp += ", ";
				
				tmp += N.ToString();
			}
			
			tmp += " ]";
			
			return tmp;
		}
		
		internal override string ToString(string aIndent, string aPrefix)
		{
			string tmp = "[ ";
			
			foreach(JSONNode N in m_List)
			{
				if(tmp.Length > 3)
					tmp += ", ";
				
				// Each child is placed on its own line and indented one level deeper via aPrefix +
				// aIndent.
				tmp += "\n" + aPrefix + aIndent + N.ToString(aIndent, aPrefix + aIndent);
			}
			
			tmp += "\n" + aPrefix + "]";
			
			return tmp;
		}

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
      			// Binary layout: tag byte 1, the Int32 count, then each child's own serialization
      			// in list order.
      			aWriter.Write((byte)1);
			aWriter.Write(m_List.Count);

			for(int i = 0; i < m_List.Count; i++)
				m_List[i].Serialize(aWriter);
		}
	}
}
