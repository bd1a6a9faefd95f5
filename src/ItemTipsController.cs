/*
 * Shows a tooltip for one of several item kinds. Awake caches the panel for each kind. A caller
 * fills data, calls InitData to show the single matching panel with its text, and then calls
 * SetTipsPosition to place the tooltip above a target widget. ItemTipsData carries the name,
 * level, description and kind, and clicking the tooltip hides it.
 */
using UnityEngine;




public class ItemTipsController : MonoBehaviour
{
    /// <summary>
    /// 当前物品的提示内容
    /// </summary>
    Transform transSkillPropDesc;
    UILabel lblSkillPropDescription;
    UILabel lblSkillPropName;
    /// <summary>
    /// 当前技能的提示内容
    /// </summary>
    Transform transTechDesc;
    UILabel lblTechDescription;
    UILabel lblTechName;
    UILabel lblTechLevel;
    
    /// <summary>
    /// 当前增幅的提示内容
    /// </summary>
    Transform tranZengfuDesc;
    UILabel lblZengfuDesc;
    /// <summary>
    /// 当前位置为合金装甲组件，提示框
    /// </summary>
    Transform transChipsDesc;
    UILabel lblChipDesc;
    UILabel lblChipName;
    UILabel lblChipLevel;
    
    /// <summary>
    /// Must be set before InitData is called; a null value leaves the panels as they were.
    /// </summary>
    public ItemTipsData data;




    /// <summary>
    /// The zengfu panel is not hidden here, but InitData hides all four panels before it shows one.
    /// </summary>
    void Awake()
    {
        transSkillPropDesc = transform.Find("SkillPropDesc");
        lblSkillPropDescription = transSkillPropDesc.Find("ItemDesc").GetComponent<UILabel>();
        lblSkillPropName = transSkillPropDesc.Find("ItemName").GetComponent<UILabel>();

        transTechDesc =transform.Find("TechDesc");
        lblTechDescription = transTechDesc.Find("ItemDesc").gameObject.GetComponent<UILabel>();
        lblTechName = transTechDesc.Find("ItemName").gameObject.GetComponent<UILabel>();
        lblTechLevel = transTechDesc.Find("ItemLevel").gameObject.GetComponent<UILabel>();

        tranZengfuDesc = transform.Find("ZengfuDesc");
        lblZengfuDesc = tranZengfuDesc.Find("lblDesc").gameObject.GetComponent<UILabel>();

        transChipsDesc =transform.Find("ChipDesc");
        lblChipDesc = transChipsDesc.Find("ItemDesc").gameObject.GetComponent<UILabel>();
        lblChipLevel = transChipsDesc.Find("ItemLevel").gameObject.GetComponent<UILabel>();
        lblChipName = transChipsDesc.Find("ItemName").gameObject.GetComponent<UILabel>();

        transSkillPropDesc.gameObject.SetActive(false);
        transTechDesc.gameObject.SetActive(false);
        transChipsDesc.gameObject.SetActive(false);
    }

    public void InitData()
    {
        //道具数据
        //查看tip
        if (data != null)
        {
            transSkillPropDesc.gameObject.SetActive(false);
            transTechDesc.gameObject.SetActive(false);
            tranZengfuDesc.gameObject.SetActive(false);
            transChipsDesc.gameObject.SetActive(false);
            // Skill and Prop share one panel. ZengFu shows only the description, while Tech and
            // Chip also show the level. A kind with no case leaves every panel hidden.
            switch (data.ItemTipsType)
            {
                case TipsType.Skill:
                    this.transSkillPropDesc.gameObject.SetActive(true);
                    lblSkillPropDescription.text = data.strDescription;
                    lblSkillPropName.text = data.strName;
                    break;
                case TipsType.Prop:
                    this.transSkillPropDesc.gameObject.SetActive(true);
                    lblSkillPropDescription.text = data.strDescription;
                    lblSkillPropName.text = data.strName;
                    break;
                case TipsType.Tech:
                    this.transTechDesc.gameObject.SetActive(true);
                    lblTechDescription.text = data.strDescription;
                    lblTechName.text = data.strName;
                    lblTechLevel.text = data.strLevel;
                    break;
                case TipsType.ZengFu:
                    this.tranZengfuDesc.gameObject.SetActive(true);
                    lblZengfuDesc.text = data.strDescription;
                    break;
                case TipsType.Chip:
                    this.transChipsDesc.gameObject.SetActive(true);
                    lblChipDesc.text = data.strDescription;
                    lblChipLevel.text = data.strLevel;
                    lblChipName.text = data.strName;
                    break;
            }
        }
    }   

    /// <summary>
    /// Parks the tooltip far off screen first, so it does not appear at its old place before the
    /// callback below sets the final position.
    /// </summary>
    public void SetTipsPosition(Transform target)
    {
		transform.localPosition = new Vector3(10000, 10000, 10000);
		GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            //得到对象绝对坐标
            UIWidget tagetWidget = target.GetComponent<UIWidget>();
            Vector3[] corners = tagetWidget.localCorners;
            // NGUI orders localCorners as bottom-left, top-left, top-right, bottom-right. The
            // midpoint of corners 1 and 2 is therefore the target's top centre, which stays in the
            // target's local space until TransformPoint.
            Vector3 worldCenter = Vector3.Lerp(corners[1], corners[2], 0.5f);
            Vector3 middleWorldPos =tagetWidget.cachedTransform.TransformPoint(worldCenter);
            Vector3 screenPos = UICamera.currentCamera.WorldToScreenPoint(middleWorldPos);
            //计算相对坐标（屏幕中心为原点)
            float cameraRatio =  1280/(float)UICamera.currentCamera.pixelWidth; // 这里1280是针对NGUI中定义的Ceng中相对Camera的大小，如果不是1280，应该进行相对应的修改
            // For example, on a camera 1920 pixels wide the ratio is 1280/1920, about 0.667. A
            // screen x of 1440 then becomes (1440 - 960) * 0.667 = 320 from the centre.
            Vector3 relateScreenPosition = new Vector3(screenPos.x - UICamera.currentCamera.pixelWidth / 2f, screenPos.y - UICamera.currentCamera.pixelHeight / 2f, 0);
            relateScreenPosition.x *= cameraRatio;
            relateScreenPosition.y *= cameraRatio;
            // The tooltip's own bounds are read inside the callback, after InitData has set its
            // text. Half of its height, scaled by the same ratio, lifts the tooltip above the
            // target point.
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform);
            relateScreenPosition.y += bounds.size.y / 2 * cameraRatio;

            transform.localPosition = relateScreenPosition;

		});
    }

    public void SetVisble(bool isVisble)
    {
        gameObject.SetActive(isVisble);
    }
    /// <summary>
    /// NGUI sends OnClick to this object when its collider is clicked, so clicking the tooltip
    /// hides it.
    /// </summary>
    void OnClick()
    {
        SetVisble(false);
    }
}
/// <summary>
/// Plain data for InitData; which fields are read depends on ItemTipsType.
/// </summary>
public class ItemTipsData
{
    public string strName;
    public string strLevel;
    public string strDescription;
    public TipsType ItemTipsType;
}
