using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Common base of the UI root and the views, so that the open/close parameter type and its
/// delegate are one type, reachable as UGUIRoot.Parameter and as plain Parameter in a view.
/// </summary>
public class UGUIBehaviour : MonoBehaviour
{
	/// <summary>
	/// Named values handed to a scene or popup when it opens or closes.
	/// </summary>
	public class Parameter
	{
		public Dictionary<string, object> paramMap = new Dictionary<string, object>();

		/// <summary>
		/// Adds or overwrites the value and returns this parameter, for chaining.
		/// </summary>
		public Parameter Set(string key, object value)
		{
			paramMap[key] = value;
			return this;
		}

		/// <summary>
		/// Throws KeyNotFoundException for a missing key, like the dictionary.
		/// </summary>
		public object this[string key]
		{
			get { return paramMap[key]; }
		}

		public bool HasKey(string key)
		{
			return paramMap.ContainsKey(key);
		}
	}

	public delegate void UGUIParamDelegate(Parameter parameter);
}
