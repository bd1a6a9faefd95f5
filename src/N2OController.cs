/*
 * Drives the N2O boost button: a counter label, a button sprite that depends on whether charges
 * remain, and a radial cooldown fill. Init reads the starting count, and SetN2OCount updates it.
 * UseN2O asks the drop controller to use the N2O item, and BegionCD starts a cooldown in
 * milliseconds that Update counts down each frame.
 */
using Net.Model;
using UnityEngine;

public class N2OController : MonoBehaviour
{
    public enum UseCondition
    {
        none = 0,
        tankLevel = 1,
        roleLevel = 2
    }

    private UILabel _lblAccelerationCount;
    private UISprite _spN2OCD;

    //加速次数
    private int _n2oCount;

    //N2O 冷却是否运行中
    bool _isN2OCD;

    //N2O剩余冷却时间
    float _curRemainCDMillisecconds;
    //N2O总冷却时间
    float _curNeedCDTimeMillisecconds;

    public void Init()
    {
        _lblAccelerationCount = transform.Find("LblAccelerationCount").GetComponent<UILabel>();
        _spN2OCD = transform.Find("Bg/SpN2OCD").GetComponent<UISprite>();

        _lblAccelerationCount.gameObject.SetActive(true);

        _n2oCount = GameSystem.Instance.ResourseManager.GetGameParamIntValue("N2O_num");

        // A fill of 1 shows the button as fully ready.
        if (_n2oCount > 0)
            _spN2OCD.fillAmount = 1.0f;

        SetN2OCount(_n2oCount);
    }

    /// <summary>
    /// 设置加速次数
    /// </summary>
    public void SetN2OCount(int count)
    {
        _lblAccelerationCount.text = count.ToString();
        this._n2oCount = count;
        // At zero charges the counter is hidden and the "BattleBntN2o1" sprite is used; otherwise
        // the fill is reset to full unless a cooldown is drawing it.
        if (count == 0)
        {
            _lblAccelerationCount.gameObject.SetActive(false);
            GetComponent<UIButton>().normalSprite = "BattleBntN2o1";
        }
        else
        {
            _lblAccelerationCount.gameObject.SetActive(true);
            GetComponent<UIButton>().normalSprite = "BattleBntN2o2";
            if (!_isN2OCD)
                _spN2OCD.fillAmount = 1;
        }
    }

    /// <summary>
    /// 使用N2O
    /// </summary>
    public void UseN2O()
    {
        // The item is the template whose property_type equals LimitCtrlType.N2O.
        t_item_templete n2oItemTemplete = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.property_type == (byte)LimitCtrlType.N2O);

        GameSystem.Instance.CurGameLevelInfo.DropController.UseDropProp(n2oItemTemplete.id, 0);
    }

    /// <summary>
    /// time is in milliseconds and also becomes the total used for the fill ratio.
    /// </summary>
    public void BegionCD(int time)
    {
        _curRemainCDMillisecconds = time;
        _curNeedCDTimeMillisecconds = time;
        _isN2OCD = true;
    }

    /// <summary>
    /// 冷却时间
    /// </summary>
    void Update()
    {
        if (_isN2OCD)
        {
            //冷却时间 - 时间*1000;
            _curRemainCDMillisecconds -= Time.deltaTime*1000;
            //计算百分比
            var cdPercent = _curRemainCDMillisecconds/_curNeedCDTimeMillisecconds;
            //设置控件冷却倒计时
            _spN2OCD.fillAmount = cdPercent;
            //判断冷却时间到了没有
            if (cdPercent <= 0)
            {
                // When the cooldown ends, the fill stays 0 with no charges left and returns to 1
                // otherwise.
                _spN2OCD.fillAmount = 0;
                _isN2OCD = false;
                if (_n2oCount > 0)
                    _spN2OCD.fillAmount = (float) 1.0;
            }
        }
    }

    /// <summary>
    /// Cancels any running cooldown on death, applying the same end-of-cooldown fill rule.
    /// </summary>
    public void OnCurrentUserDeath()
    {
        _spN2OCD.fillAmount = 0;
        _isN2OCD = false;
        if (_n2oCount > 0)
            _spN2OCD.fillAmount = (float) 1.0;
    }
}
