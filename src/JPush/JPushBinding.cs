/*
 * Plain event data types: EventListener pairs a name with a target GameObject and a function name,
 * and CustomEvent carries a type string and a Hashtable of arguments.
 */
using UnityEngine;

namespace JPush
{
	internal class EventListener
	{
		public string name;
		public GameObject listener;
		public string function;
	}

	public class CustomEvent
	{
		private string _type;
		/// <summary>
		/// Starts empty, so arguments can be added without creating a table.
		/// </summary>
		private System.Collections.Hashtable _arguments = new System.Collections.Hashtable();
		
		public CustomEvent (string eventType = "")
		{
			_type = eventType;
		}
		
		public string type {
			get { return _type; }
			set { _type = value; }
		}
		
		public System.Collections.Hashtable arguments {
			get { return _arguments; }
			set { _arguments = value; }
		}
	}
}
