// Stand-in for the channel SDK's SFJSONObject (the JSON helper of the channel SDK's Unity
// plugin): a small working replacement on LitJson. Built from the SDK's JSON string, read with
// get (a nested object comes back as an SFJSONObject, any other value as its text), written with
// put, serialised with toString.
using LitJson;

public class SFJSONObject
{
    private readonly JsonData data;

    public SFJSONObject()
    {
        data = new JsonData();
        data.SetJsonType(JsonType.Object);
    }

    public SFJSONObject(string json)
    {
        data = JsonMapper.ToObject(json);
    }

    private SFJSONObject(JsonData data)
    {
        this.data = data;
    }

    public object get(string key)
    {
        if (!data.IsObject || !data.ContainsKey(key) || data[key] == null)
        {
            return null;
        }
        JsonData v = data[key];
        if (v.IsObject)
        {
            return new SFJSONObject(v);
        }
        return v.IsString ? (string)v : v.ToJson();
    }

    public void put(string key, object value)
    {
        data[key] = value == null ? null : new JsonData(value.ToString());
    }

    public string toString()
    {
        return data.ToJson();
    }
}
