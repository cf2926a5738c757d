// Stand-in for Unity (UnityEngine): JsonUtility, Unity's field serializer read from JSON.
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json) {
			object obj = SerializedFields.CreateInstance(typeof(T));
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				SerializedFields.ReadObject(obj, doc.RootElement, null, 0);
			return (T)obj;
		}
	}
}
