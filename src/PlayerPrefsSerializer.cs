/*
 * Turns serializable objects into Base64 text of their BinaryFormatter bytes and back. Save and
 * Load pair through a Unity PlayerPrefs key, while Encode and Decode work on plain strings without
 * storage. One static formatter is shared by every call.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

public class PlayerPrefsSerializer {
		public static BinaryFormatter bf = new BinaryFormatter();

		public static void Save(string prefKey, object serializableObject)
		{
				MemoryStream memoryStream = new MemoryStream();
				bf.Serialize(memoryStream, serializableObject);
				string serialized = Convert.ToBase64String(memoryStream.ToArray());
			Debug.Log ("SaveLength>"+serialized.Length);
				PlayerPrefs.SetString(prefKey, serialized);
		}
		
		public static T Load<T>(string prefKey)
		{
				// A missing key returns default(T), which is null for reference types. A key
				// holding text that is not Base64, or bytes that do not deserialize, throws
				// instead.
				if(!PlayerPrefs.HasKey(prefKey)) {
						return default(T);
				}
				string serialized = PlayerPrefs.GetString(prefKey);
				MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(serialized));
				// The cast throws when the stored object is not a T.
				T deserialized = (T)bf.Deserialize(memoryStream);
				
				return deserialized;
		}

		public static string Encode(object serializableObject)
		{
				MemoryStream memoryStream = new MemoryStream();
				bf.Serialize(memoryStream, serializableObject);
				string serialized = Convert.ToBase64String(memoryStream.ToArray());
				return serialized;
		}
		
		public static T Decode<T>(string serialized)
		{
				MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(serialized));
				T deserialized = (T)bf.Deserialize(memoryStream);
				return deserialized;
		}




}
