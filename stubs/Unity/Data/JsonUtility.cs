// Stand-in for Unity (UnityEngine): JsonUtility, Unity's field serializer written as JSON.
using System;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		public static string ToJson(object obj) {
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint) {
			if (obj == null)
				return "";
			using (MemoryStream stream = new MemoryStream()) {
				JsonWriterOptions options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options)) {
					SerializedFields.WriteObject(writer, obj, 0);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json) {
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type) {
			if (string.IsNullOrEmpty(json))
				return null;
			if (typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object obj = SerializedFields.CreateInstance(type);
			Read(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite) {
			if (objectToOverwrite == null)
				throw new ArgumentNullException("objectToOverwrite");
			if (string.IsNullOrEmpty(json))
				return;
			Read(json, objectToOverwrite);
		}

		static void Read(string json, object obj) {
			using (JsonDocument doc = JsonDocument.Parse(json, readOptions)) {
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
					throw new ArgumentException("JSON must represent an object type.");
				SerializedFields.ReadObject(obj, doc.RootElement, null, 0);
			}
		}
	}
}
