/*
 * Reads typed values out of SimpleJson objects into the anti-cheat Obscured types, and writes
 * lists, dictionaries and IUserData objects back into JSON. Each reader takes a key and returns a
 * bool saying whether the key was found. The object readers pass nested JsonObjects to
 * IUserData.ReadFromFile, and the writers call WriteToFile, so an IUserData type can be written
 * and read back through these methods.
 */
using System;
using SimpleJson;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
	public class JsonUtility
	{
		public JsonUtility ()
		{
		}

		#region  TryGet

		public static bool TryGetInt (JsonObject obj, string key, out ObscuredInt result, int defaultValue = 0)
		{
			bool flag = false;
			// result starts at defaultValue and keeps it when the key is missing or its text is
			// not a whole int, e.g. 3.5. Parse errors are logged, not thrown.
			result = defaultValue;
			object temp;
			if (obj.TryGetValue (key, out temp)) {
				try {
					result = int.Parse (temp.ToString ());
					flag = true;
				} catch (Exception er) {
					Debug.Log ("Error to get int " + er.Message);
					flag = false;
				}
			} else {
				flag = false;
			}
			return flag;
		}

		public static bool TryGetString (JsonObject obj, string key, out ObscuredString result)
		{
			bool flag = false;
			result = string.Empty;
			object temp;
			if (obj.TryGetValue (key, out temp)) {
				try {
					result = temp.ToString ();
					flag = true;
				} catch (Exception er) {
					Debug.Log ("Error to get String, key:" + key + er.ToString ());
					flag = false;
				}
			} else {
				flag = false;
			}
			return flag;
		}

		public static bool TryGetBool (JsonObject obj, string key, out ObscuredBool result)
		{
			bool flag = false;
			result = false;
			object temp;
			if (obj.TryGetValue (key, out temp)) {
				try {
					// bool.Parse accepts true or false in any letter case, which matches how a
					// boolean value prints through ToString.
					result = bool.Parse (temp.ToString ());
					flag = true;
				} catch (Exception er) {
					Debug.Log ("Error to get Bool, key:" + key + er.ToString ());
					flag = false;
				}
			} else {
				flag = false;
			}
			return flag;
		}

		#endregion

		#region GetObject

		public static bool AnalysisStringList (JsonObject jsonobj, string key, List<ObscuredString> list)
		{
			bool result = false;
			object value = null;
			result = jsonobj.TryGetValue (key, out value);
			if (result) {
				// The direct cast throws when the value is not a list, while a null value returns
				// false. Items are appended, so entries already in list remain.
				List<object> listvalue = (List<object>)value;
				if (listvalue != null) {
					for (int index = 0; index < listvalue.Count; index++) {
						list.Add (listvalue [index].ToString ());
					}
					result = true;
				} else {
					result = false;
				}
			}
			return result;
		}

		public static bool AnalysisIntList (JsonObject jsonobj, string key, List<ObscuredInt> list)
		{
			bool result = false;
			object value = null;
			result = jsonobj.TryGetValue (key, out value);
			if (result) {
				List<object> listvalue = (List<object>)value;
				if (listvalue != null) {
					for (int index = 0; index < listvalue.Count; index++) {
						ObscuredInt num;
						// An element that does not parse as an int makes this method throw.
						num = int.Parse (listvalue [index].ToString ());
						list.Add (num);
					}
					result = true;
				} else {
					result = false;
				}
			}
			return result;
		}

		public static bool AnalysisIntDic (JsonObject jsonobj, string key, Dictionary<ObscuredInt, ObscuredInt> dic)
		{
			bool result = false;
			object value = null;
			result = jsonobj.TryGetValue (key, out value);
			if (result) {
				JsonObject jsonvalue = (JsonObject)value;
				if (jsonvalue != null) {
					var keylist = new List<string> (jsonvalue.Keys);
					for (int index = 0; index < keylist.Count; index++) {
						ObscuredInt num1;
						num1 = int.Parse (jsonvalue [keylist [index]].ToString ());
						// Both the JSON keys and values are parsed as ints, and keys already in
						// dic are overwritten.
						dic [int.Parse (keylist [index])] = num1;
					}
					result = true;
				} else {
					result = false;
				}
			}
			return result;
		}

		public static bool AnalysisT<T> (JsonObject jsonobj, string key, T t)where T:IUserData,new()
		{
			bool result = false;
			object value = null;
			result = jsonobj.TryGetValue (key, out value);
			if (result) {
				// Fills the caller's instance rather than creating a new one.
				t.ReadFromFile ((JsonObject)value);
			}
			return result;
		}

		public static bool AnalysisTList<T> (JsonObject jsonobj, string key, List<T> list)where T:IUserData,new()
		{
			bool result = false;
			object value = null;
			result = jsonobj.TryGetValue (key, out value);
			if (result) {
				List<object> listvalue = (List<object>)value;
				if (listvalue != null) {
					for (int index = 0; index < listvalue.Count; index++) {
						JsonObject jsonvalue = (JsonObject)listvalue [index];
						T t;
						// default(T) is non-null only for value types, so reference types get a
						// fresh instance for each element.
						if (default(T) != null) {
							t = default(T);
						} else {
							t = new T ();
						}
						t.ReadFromFile (jsonvalue);
						list.Add (t);
					}
				} else {
					result = false;
				}
			}
			return result;
		}

		public static JsonArray AddListToJsonArray (List<ObscuredInt> list)
		{
			JsonArray jsonarray = new JsonArray ();
			foreach (ObscuredInt value in list) {
				jsonarray.Add ((int)value);
			}
			return jsonarray;
		}

		public static JsonArray AddListToJsonArray (List<ObscuredString> list)
		{
			JsonArray jsonarray = new JsonArray ();
			foreach (ObscuredString value in list) {
				jsonarray.Add ((string)value);
			}
			return jsonarray;
		}

		public static JsonObject AddDicToJsonObject (Dictionary<ObscuredInt,ObscuredInt> dic)
		{
			JsonObject jsonobj = new JsonObject ();
			foreach (KeyValuePair<ObscuredInt, ObscuredInt> pair in dic) {
				// Keys and values are stored as strings, which AnalysisIntDic parses back into
				// ints.
				jsonobj.Add (pair.Key.ToString (), pair.Value.ToString ());
			}
			return jsonobj;
		}

		public static JsonArray AddTListToJsonArray<T> (List<T> list)where T:IUserData
		{
			JsonArray jsonarray = new JsonArray ();
			foreach (T value in list) {
				JsonObject jsonobj = new JsonObject ();
				value.WriteToFile (jsonobj);
				jsonarray.Add (jsonobj);
			}
			return jsonarray;
		}

		public static JsonObject AddTToJsonObject<T> (T t)where T:IUserData
		{
			JsonObject jsonobj = new JsonObject ();
			t.WriteToFile (jsonobj);
			return jsonobj;
		}

		#endregion
	}
}
