/*
 * A notice's content is a format string. Its priority and receivedTime order it in the queue, and
 * ParmInfoList, created on first access, supplies the placeholder values, some of them translated.
 */
using System;
using System.Collections.Generic;

public class SystemNoticeInfo
{
    private List<ParmInfo> _parmInfoList;
    public string NoticeContent { get; set; }
    public int NoticePriority { get; set; }
    public List<ParmInfo> ParmInfoList 
    {
        get
        {
            if (_parmInfoList == null)
            {
                _parmInfoList = new List<ParmInfo>();
            }
            return _parmInfoList;
        }
    }

    public DateTime receivedTime { get; set; }
}

public class ParmInfo
{
    public bool isTranslate { get; set; }
    public string parmContent { get; set; }
}
