/*
 * Pairs a match mode with a wait time as plain data.
 */
using UnityEngine;

public class MatchModeInfo
{
    public MatchMode MatchMode;
    public int MatchWaitTime;
}
