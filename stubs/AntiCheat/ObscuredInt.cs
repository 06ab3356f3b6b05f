// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt keeps its value XOR-masked with a random key, reads and writes as a plain int in JSON.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable, JsonConverter(typeof(ObscuredIntConverter))]
	public struct ObscuredInt
	{
		[UnityEngine.SerializeField] int key, hidden;

		ObscuredInt(int value) { key = Random.Shared.Next(1, int.MaxValue); hidden = value ^ key; }

		public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
		public static implicit operator int(ObscuredInt value) => value.hidden ^ value.key;

		public override string ToString() => ((int)this).ToString();
	}

	class ObscuredIntConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType) => objectType == typeof(ObscuredInt);
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => (ObscuredInt)Convert.ToInt32(reader.Value ?? 0);
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue((int)(ObscuredInt)value);
	}
}
