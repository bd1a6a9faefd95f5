/*
 * When the component starts, it finds the UITable on the same GameObject and keeps that table's
 * children list. Update only checks the move flag, so nothing reads the movement style, timing or
 * position fields yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity adds a UITable whenever this component is added, so the lookup in LoadTableElements
/// normally finds one.
/// </summary>
[RequireComponent(typeof(UITable))]
public class UIShutter : MonoBehaviour
{

    public Action OnMoveComplate;

    public ElementMoveStyle CurrentMoveStyle = ElementMoveStyle.Target;

    private UITable _uitable;

    private List<Transform> _elementsList;

    private float _moveTotalTime = 2f;

    private int _target;

    private bool _isShrink;

    private List<Vector3> _positionList = new List<Vector3>();

    private List<Transform> _objectList = new List<Transform>();

    private bool _isMove;

    private float _currentTime;
     
    void Start()
    {
        LoadTableElements();
    }

    // Update is called once per frame
    void Update()
    {
        if (_isMove)
        {

        }
    }

    /// <summary>
    /// Stores the table and its children list. If no UITable is found, it logs an error and returns
    /// early, leaving _elementsList as it was.
    /// </summary>
    public void LoadTableElements()
    {
        _uitable = transform.GetComponent<UITable>();
        if (_uitable == null) { Logger.LogError("未找到UITable脚本！"); return; }
        _elementsList = _uitable.children;
    }

    public enum ElementMoveStyle
    {
        Left,
        Right,
        Target
    }
}
