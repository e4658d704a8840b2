/// <summary>
/// Extends the level save record with the object's layer and local scale. Layer is required on
/// load, while scale is optional, so records written without scale still load.
/// </summary>
public class BackgroundSaveable : LevelSaveable
{
    public const string idLayer = "layer";
    public const string scaleX = "sX", scaleY = "sY", scaleZ = "sZ";

    public override System.Collections.Generic.Dictionary<string, object> GetSaveData()
    {
        System.Collections.Generic.Dictionary<string, object> jSon = base.GetSaveData();
        jSon.Add(idLayer, gameObject.layer);

        jSon.Add(scaleX, transform.localScale.x);
        jSon.Add(scaleY, transform.localScale.y);
        jSon.Add(scaleZ, transform.localScale.z);
        return jSon;
    }

    public override void SetData(System.Collections.Generic.Dictionary<string, object> h)
    {
        base.SetData(h);
        // Parsing the ToString form accepts the layer whatever numeric type the deserializer
        // produced, such as a long or double.
        gameObject.layer = int.Parse(h[idLayer].ToString());

        // Only "sX" is checked; once it exists, "sY" and "sZ" are read too. When it is absent, the
        // current scale stays unchanged.
        if (h.ContainsKey(scaleX))
        {
            UnityEngine.Vector3 scale = new UnityEngine.Vector3();
            scale.x = GetFloat(h, scaleX);
            scale.y = GetFloat(h, scaleY);
            scale.z = GetFloat(h, scaleZ);

            transform.localScale = scale;
        }
    }
}
