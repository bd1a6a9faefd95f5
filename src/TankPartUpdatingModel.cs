/*
 * Holds small data models and a radar chart drawn over a hexagon sprite as one triangle child per
 * value. BuildTankPartProperty destroys any old children and creates one rotated prefab instance
 * per entry of TankSixChartInfo.propertyPercentList, each with a mesh whose edges lie on its own
 * axis and the next axis. FadeTankPartProperty reuses those meshes and animates them from the
 * previous values to the new ones over about one second, falling back to a rebuild when the entry
 * count changes. After a short delay each child's render queue is raised above the hexagon
 * sprite's draw call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain holders with no logic in this code.
/// </summary>
public class TankPartLevelModel
{
    public TankPartLevelModel()
    { }

    public int TankID { get; set; }

    public int MaxLevel { get; set; }
}

public class TankPartUpdatingModel
{
    public TankPartUpdatingModel()
    { }

    public int PartID { get; set; }

    public DateTime EndTime { get; set; }
}

public class TankPartPropertyInfo : MonoBehaviour
{
    /// <summary>
    /// Holds the values currently drawn, or the target of a running fade. It is null until the
    /// first build and refers to the caller's list rather than a copy.
    /// </summary>
    private List<float> _propertyPercentList = null;
    /// <summary>
    /// Child triangles in entry order; child i draws the wedge between value i and value i+1.
    /// </summary>
    private List<Transform> _renderList = new List<Transform>();

    private TankSixChartInfo _tankSixChartInfo = new TankSixChartInfo();

    /// <summary>
    /// Builds the meshes on the first call. Later calls reuse the existing meshes and animate them
    /// from the old percents to the new ones. If the number of entries changes, the meshes are
    /// rebuilt instead of faded.
    /// </summary>
    public void FadeTankPartProperty(TankSixChartInfo TankSixChartInfo)
    {
        // An empty list means nothing has been built yet; a different count needs new children,
        // since each child's rotation depends on the count.
        if (_renderList.Count == 0 || _renderList.Count != TankSixChartInfo.propertyPercentList.Count)
        {
            StopAllCoroutines();
            BuildTankPartProperty(TankSixChartInfo);
        }
        else
        {
            StopAllCoroutines();
            // The fade starts from the last target values, so interrupting a running fade jumps to
            // those values before animating.
            List<float> _fromPercentList = _propertyPercentList;
            _propertyPercentList = TankSixChartInfo.propertyPercentList;
            // Example: a screen width of 1920 gives fScale 1.5, and a sprite height of 200 then
            // gives a full-value length of 150.
            float fScale = Screen.width / 1280.0f;
            UISprite HexSpr = GetComponent<UISprite>();
            float fMaxLength = HexSpr.height * fScale / 2.0f;
            // The angle is rounded to one decimal, so 6 entries give 60.0 degrees and 7 give 51.4.
            float perDegree = (float)System.Math.Round((double)(360.0f / (float)_propertyPercentList.Count), 1);
            float degree = perDegree * Mathf.Deg2Rad;

            List<Mesh> meshList = new List<Mesh>();
            for (int i = 0; i < _renderList.Count; i++)
            {
                meshList.Add(_renderList[i].GetComponent<MeshFilter>().mesh);
            }

            StartCoroutine(beginFade(meshList, _fromPercentList, fMaxLength, degree));
        }
    }

    /// <summary>
    /// Rewrites every mesh each frame; Mathf.Lerp clamps its factor to 1, so once curTime passes
    /// totalTime the final shape equals the targets.
    /// </summary>
    private IEnumerator beginFade(List<Mesh> meshList, List<float> fromPercentList, float maxLength, float deg)
    {
        float totalTime = 1.0f;
        float curTime = 0.0f;
        float sinDeg = Mathf.Sin(deg);
        float cosDeg = Mathf.Cos(deg);
        while (curTime < totalTime)
        {
            curTime += Time.deltaTime;

            for (int i = 0; i < _propertyPercentList.Count; i++)
            {
                GameObject newRendererGO = _renderList[i].gameObject;
                float fromCurPercent = fromPercentList[i];
                float curPercent = _propertyPercentList[i];
                float fromNextPercent = 0.0f;
                float nextPercent = 0.0f;
                // The last wedge wraps round to entry 0, closing the polygon.
                if (i + 1 == _propertyPercentList.Count)
                {
                    nextPercent = _propertyPercentList[0];
                    fromNextPercent = fromPercentList[0];
                }
                else
                {
                    nextPercent = _propertyPercentList[i + 1];
                    fromNextPercent = fromPercentList[i + 1];
                }
                Mesh radarMesh = meshList[i];

                Vector3[] vertices = new Vector3[3];
                int[] trangles = new int[3];
                Vector2[] uv = new Vector2[3];
                Vector3[] normal = new Vector3[3];

                vertices[0] = new Vector3(0.0f, 0.0f, 0.0f);
                float h0 = maxLength * curPercent;
                // Vertex 1 lies on this child's own axis, at the current value's length.
                h0 = Mathf.Lerp(maxLength * fromPercentList[i], h0, curTime);
                vertices[1] = new Vector3(0.0f, h0, 0.0f);

                // Vertex 2 lies on the next axis, turned by the wedge angle toward +x. It is
                // interpolated by its coordinates, which move along that axis.
                float fromW = sinDeg * maxLength * fromNextPercent;
                float fromH = cosDeg * maxLength * fromNextPercent;
                float w = sinDeg * maxLength * nextPercent;
                float h = cosDeg * maxLength * nextPercent;
                w = Mathf.Lerp(fromW, w, curTime);
                h = Mathf.Lerp(fromH, h, curTime);
                vertices[2] = new Vector3(w, h, 0.0f);
                trangles[0] = 0;
                trangles[1] = 1;
                trangles[2] = 2;
                uv[0] = new Vector2(0.0f, 0.0f);
                uv[1] = new Vector2(1.0f, 0.0f);
                uv[2] = new Vector2(0.0f, 1.0f);
                normal[0] = Vector3.up;
                normal[1] = Vector3.up;
                normal[2] = Vector3.up;

                radarMesh.vertices = vertices;
                radarMesh.triangles = trangles;
                radarMesh.uv = uv;
                radarMesh.normals = normal;

                // Normals set above are replaced by RecalculateNormals; bounds are refreshed so
                // culling uses the new shape.
                radarMesh.Optimize();
                radarMesh.RecalculateNormals();
                radarMesh.RecalculateBounds();
            }

            // One update per frame until about one second has passed.
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Children are destroyed and the list cleared before the rebuild, so repeated calls do not
    /// stack triangles.
    /// </summary>
    public void BuildTankPartProperty(TankSixChartInfo TankSixChartInfo)
    {
        foreach (Transform t in _renderList)
        {
            if (t && t.gameObject)
            {
                UnityEngine.Object.Destroy(t.gameObject);
            }
        }
        _renderList.Clear();

        // The prefab comes from the part menu's "Hexagon" game parameter; every child is an
        // instance of it.
        UnityEngine.Object HexMaterial = GameSystem.Instance.UIController.LobbyController.MainMenuController
                                                      .TankPartMenuController
                                                      .transform.GetGameParam("Hexagon");
        _tankSixChartInfo = TankSixChartInfo;
        _propertyPercentList = _tankSixChartInfo.propertyPercentList;

        float fScale = Screen.width / 1280.0f;
        UISprite HexSpr = GetComponent<UISprite>();
        float fMaxLength = HexSpr.height * fScale / 2.0f;
        // Example: six entries give 60 degrees, so child 2 is turned by minus 120 degrees about z,
        // and its wedge spans to child 3's axis.
        float perDegree = 360.0f / (float)_propertyPercentList.Count;
        float degree = perDegree * Mathf.Deg2Rad;
        for (int i = 0; i < _propertyPercentList.Count; i++)
        {
            GameObject newRendererGO = UnityEngine.Object.Instantiate(HexMaterial) as GameObject;
            _renderList.Add(newRendererGO.transform);
            newRendererGO.transform.parent = transform;
            newRendererGO.layer = this.gameObject.layer;
            newRendererGO.transform.localPosition = _tankSixChartInfo.localPos;
            newRendererGO.transform.localScale = Vector3.one;
            newRendererGO.transform.localEulerAngles = new Vector3(0f, 0f, -perDegree * i);
            newRendererGO.transform.renderer.material.SetColor("_TextureColor", _tankSixChartInfo.sixChartColor); 
            // The render queue is set later by a coroutine, not here.
            StartCoroutine(SetMaterialRenderQueue(newRendererGO));
            float curPercent = _propertyPercentList[i];
            float nextPercent = 0.0f;
            if (i + 1 == _propertyPercentList.Count)
            {
                nextPercent = _propertyPercentList[0];
            }
            else
            {
                nextPercent = _propertyPercentList[i + 1];
            }
            MeshFilter meshFilter = newRendererGO.AddComponent<MeshFilter>();
            Mesh radarMesh = new Mesh();
            meshFilter.mesh = radarMesh;
            Vector3[] vertices = new Vector3[3];
            int[] trangles = new int[3];
            Vector2[] uv = new Vector2[3];
            Vector3[] normal = new Vector3[3];

            vertices[0] = new Vector3(0.0f, 0.0f, 0.0f);
            vertices[1] = new Vector3(0.0f, fMaxLength * curPercent, 0.0f);
            float w = Mathf.Sin(degree) * fMaxLength * nextPercent;
            float h = Mathf.Cos(degree) * fMaxLength * nextPercent;
            vertices[2] = new Vector3(w, h, 0.0f);
            trangles[0] = 0;
            trangles[1] = 1;
            trangles[2] = 2;
            uv[0] = new Vector2(0.0f, 0.0f);
            uv[1] = new Vector2(1.0f, 0.0f);
            uv[2] = new Vector2(0.0f, 1.0f);
            normal[0] = Vector3.up;
            normal[1] = Vector3.up;
            normal[2] = Vector3.up;

            radarMesh.vertices = vertices;
            radarMesh.triangles = trangles;
            radarMesh.uv = uv;
            radarMesh.normals = normal;

            radarMesh.Optimize();
            radarMesh.RecalculateNormals();
            radarMesh.RecalculateBounds();
        }
    }

    /// <summary>
    /// Waits 0.1 seconds, then puts the triangle one step above the sprite's draw call so it is
    /// drawn after the hexagon. If the sprite still has no draw call, the queue is left as it was.
    /// </summary>
    IEnumerator SetMaterialRenderQueue(GameObject _go)
    {
        yield return new WaitForSeconds(0.1f);
        UISprite sixChart = GetComponent<UISprite>();
        if (sixChart && sixChart.drawCall)
        {
            _go.transform.renderer.material.renderQueue = sixChart.drawCall.finalRenderQueue + 1;
        }
    }
}

/// <summary>
/// Input for one chart. Each percent is scaled by half the sprite's scaled height, localPos places
/// every child, and sixChartColor is written to "_TextureColor".
/// </summary>
public class TankSixChartInfo
{
    public int showTankID;
    public List<float> propertyPercentList;
    public Vector3 localPos;
    public Color sixChartColor;

    public TankSixChartInfo()
    { }
}
