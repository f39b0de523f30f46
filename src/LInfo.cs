using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Holds a list of HostInfo entries under the key s.
/// </summary>
public class LInfo : RequestDecoder<LInfo>
{
	public List<HostInfo> s;

	public static LInfo Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LInfo DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}

		LInfo _LInfo_ = new LInfo();
		JSONArray _JSONArray_s = source.GetArray("s");
		// An absent s leaves the list null, not empty. SerializeJson then omits the key, so the
		// difference survives a round trip.
		if (_JSONArray_s != null)
		{
			_LInfo_.s = new List<HostInfo>();
			foreach (JSONValue _JSONValue in _JSONArray_s)
			{
				HostInfo _HostInfo_ = HostInfo.DeserializeJson(_JSONValue.Obj);
				_LInfo_.s.Add(_HostInfo_);
			}
		}
		return _LInfo_;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject _JsonObject_ = new JsonObject();
		if (s != null)
		{
			JSONArray _JSONArray_s = new JSONArray();
			foreach (HostInfo _HostInfo_ in s)
			{
				_JSONArray_s.Add(_HostInfo_.SerializeJson());
			}
			_JsonObject_.Add("s", _JSONArray_s);
		}
		return _JsonObject_;
	}
}
