/// <summary>
/// Adds the two fill colors of an attached RageSpline to the background save record, stored as
/// serialized colors under "c1" and "c2". On load it writes them back into the spline and rebuilds
/// its mesh. When no RageSpline is attached, both methods handle only the base background fields.
/// </summary>
public class BackgroundBlob : BackgroundSaveable
{
    public const string idColor1 = "c1", idColor2 = "c2";

    public override System.Collections.Generic.Dictionary<string, object> GetSaveData()
    {
        System.Collections.Generic.Dictionary<string, object> jSon = base.GetSaveData();

        RageSpline rageSpline = GetComponent<RageSpline>();
        if (rageSpline == null) return jSon;

        UnityEngine.Color color1 = rageSpline.fillColor1;
        UnityEngine.Color color2 = rageSpline.fillColor2;

        jSon.Add(idColor1, SerializeColor(color1));
        jSon.Add(idColor2, SerializeColor(color2));
        return jSon;
    }

    public override void SetData(System.Collections.Generic.Dictionary<string, object> h)
    {
        base.SetData(h);

        RageSpline rageSpline = GetComponent<RageSpline>();
        if (rageSpline == null) return;

        // Both color keys must be present, because the dictionary indexer throws on a missing key;
        // older records without colors would fail here.
        UnityEngine.Color color1 = DeserializeColor(h[idColor1].ToString());
        UnityEngine.Color color2 = DeserializeColor(h[idColor2].ToString());

        rageSpline.fillColor1 = color1;
        rageSpline.fillColor2 = color2;
        // The spline is flagged dirty before RefreshMesh so that the new fill colors reach the
        // rendered mesh.
        rageSpline.isDirty = true;
        rageSpline.RefreshMesh(false, false, false);
    }
}
