/*
 * Visualises which armor face of the showcased tank each of a stack of horizontal probe lines
 * strikes. BeginTest builds the lines at rising heights and makes the tank's materials half
 * transparent. Each LateUpdate swings every line's outer end around the tank and casts a ray from
 * it back toward the tank to classify the hit as front, side, back or none. OnRenderObject then
 * draws each line in the color of its latest result. Init must run before drawing, and BeginTest
 * before LateUpdate, which reads the list that BeginTest creates.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装甲检测（获取攻击点受击部位）
/// </summary>
public class ArmorChecker : MonoBehaviour
{
    Material _lineMaterial;

    List<ArmorItemInfo> _armorItemInfoList;

    float _curY;

    int _lineLength = 50;

    public void Init()
    {
        // Builds an alpha-blended material with depth writes off from inline shader source, so GL
        // lines can be drawn with per-vertex color.
        _lineMaterial = new Material("Shader \"Lines/Colored Blended\" { SubShader { Pass { BindChannels { Bind \"Color\",color } Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Front Fog { Mode Off } } } }");
        _lineMaterial.hideFlags = HideFlags.HideAndDontSave;
        _lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
    }

    [ContextMenu("BeginTest")]
    public void BeginTest()
    {
        Debug.DrawLine(Vector3.zero, Vector3.one * 20);
        _armorItemInfoList = new List<ArmorItemInfo>();

        // One probe per height step of 0.2, starting at 0 and staying below 5; each starts as a
        // segment from the height point straight forward by _lineLength.
        for (float f = 0; f < 5; f += 0.2f)
        {
            ArmorItemInfo aii = new ArmorItemInfo();
            aii.CurY = f;
            aii.Lines = new List<Vector3>();
            aii.Lines.Add(Vector3.zero + Vector3.up * f);
            aii.Lines.Add(Vector3.forward * _lineLength + Vector3.up * f);
            aii.Init();

            _armorItemInfoList.Add(aii);
        }

        Transform tank = GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.transform.Find("TankContainer").GetChild(0);

        var renders = tank.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            foreach (var m in renders[i].materials)
            {
                m.SetFloat("_Alpha", 0.5f);
            }
        }
    }

    void LateUpdate()
    {
        for (int i = 0; i < _armorItemInfoList.Count; i++)
        {
            var item = _armorItemInfoList[i];
            item.OnLateUpdate(_lineLength);
        }
    }

    private Color getArmorColor(AttackPartMode attackPartMode)
    {
        var c = Color.gray;
        switch (attackPartMode)
        {
            case AttackPartMode.None:
                c = Color.gray;
                break;
            case AttackPartMode.Front:
                c = Color.red;
                break;
            case AttackPartMode.Side:
                c = Color.yellow;
                break;
            case AttackPartMode.Back:
                c = Color.blue;
                break;
            default:
                break;
        }

        return c;
    }

    void OnRenderObject()
    {
        // Draws only for a camera whose parent is the tank showcase itself; other cameras
        // rendering the scene show no lines.
        if (Camera.current.transform.parent && Camera.current.transform.parent == GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.transform)
        {
            _lineMaterial.SetPass(0);

            GL.PushMatrix();
            GL.MultMatrix(transform.localToWorldMatrix);
            GL.Begin(GL.LINES);
            GL.Color(Color.red);
            for (int i = 0; i < _armorItemInfoList.Count; i++)
            {
                GL.Begin(GL.LINES);
                // Gray for none, red for front, yellow for side, blue for back; a line keeps its
                // color until a later ray changes its mode.
                var color = getArmorColor(_armorItemInfoList[i].AttackPartMode);
                GL.Color(color);

                ArmorItemInfo info = _armorItemInfoList[i];
                for (int j = 0; j < info.Lines.Count; j++)
                {
                    GL.Vertex(info.Lines[j]);
                }
                GL.End();
            }
            GL.PopMatrix();
        }
    }

    class ArmorItemInfo
    {
        public float CurY;
        public List<Vector3> Lines = new List<Vector3>();
        public AttackPartMode AttackPartMode;
        Vector3 tankPos;
        public void Init()
        {
            // Captures the tank position once, at this line's height, as the fixed center the line
            // turns around and aims its ray at.
            Transform tank = GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.transform.Find("TankContainer").GetChild(0);
            tankPos = tank.transform.position;
            tankPos.y = CurY;
        }

        static Dictionary<string, int> _lines = new Dictionary<string, int>();

        public void OnLateUpdate(float lineLength)
        {
            // Yaw from the center toward the current outer end, advanced by at most 45 degrees per
            // second toward a quarter turn further; at 60 frames per second that is about 0.75
            // degrees a frame, so a full sweep takes eight seconds.
            var current = Quaternion.LookRotation(Lines[1] - tankPos);

            var look = Quaternion.RotateTowards(current, current * Quaternion.Euler(0, 90, 0), Time.deltaTime * 45);

            // The new end lies _lineLength from the world origin in the turned direction, set to
            // the line's own height.
            var lineRight = look * Vector3.forward * lineLength;
            lineRight.y = CurY;
            Lines[1] = lineRight;

            // The ray runs from the end toward the center for at most _lineLength; with no hits,
            // both the mode and the inner point keep their previous values.
            var raycas = Physics.RaycastAll(lineRight, tankPos - lineRight, lineLength);
            Vector3 hit = Vector3.zero;
            bool isHit = false;
            // The first named collider in the returned order sets the mode and the inner point and
            // ends the loop. An unnamed hit sets None and moves the inner point to the origin
            // column at this height, and a later named hit can still override that.
            for (int j = 0; j < raycas.Length; j++)
            {
                var r = raycas[j];
                switch (r.transform.name)
                {
                    case "FrontCollider":
                        hit = r.point;
                        isHit = true;
                        AttackPartMode = AttackPartMode.Front;
                        break;
                    case "SideCollider":
                        hit = r.point;
                        isHit = true;
                        AttackPartMode = AttackPartMode.Side;
                        break;
                    case "BackCollider":
                        hit = r.point;
                        isHit = true;
                        AttackPartMode = AttackPartMode.Back;
                        break;
                    default:
                        AttackPartMode = AttackPartMode.None;
                        break;
                }

                if (isHit)
                {
                    Lines[0] = hit;
                    break;
                }
                else
                {
                    hit.y = CurY;
                    Lines[0] = hit;
                }
            }
        }
    }
}
