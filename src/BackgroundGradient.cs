/// <summary>
/// Saves and restores the "_Color1" and "_Color2" properties of the renderer's shared material,
/// alongside the base background fields, using the same "c1"/"c2" keys as the blob background.
/// </summary>
public class BackgroundGradient : BackgroundSaveable
{
    public const string idColor1 = "c1", idColor2 = "c2";

    public override System.Collections.Generic.Dictionary<string, object> GetSaveData()
    {
        System.Collections.Generic.Dictionary<string, object> jSon = base.GetSaveData();

        UnityEngine.Color color1 = renderer.sharedMaterial.GetColor("_Color1");
        UnityEngine.Color color2 = renderer.sharedMaterial.GetColor("_Color2");

        jSon.Add(idColor1, SerializeColor(color1));
        jSon.Add(idColor2, SerializeColor(color2));
        return jSon;
    }

    public override void SetData(System.Collections.Generic.Dictionary<string, object> h)
    {
        base.SetData(h);

        // Unlike the blob variant, this has no component guard, so both color keys are required
        // whenever SetData runs.
        UnityEngine.Color color1 = DeserializeColor(h[idColor1].ToString());
        UnityEngine.Color color2 = DeserializeColor(h[idColor2].ToString());

        // These writes go to sharedMaterial, so every renderer using this material changes color,
        // not only this object.
        renderer.sharedMaterial.SetColor("_Color1", color1);
        renderer.sharedMaterial.SetColor("_Color2", color2);
    }
}
